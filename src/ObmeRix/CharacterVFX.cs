/*
 * CharacterVFX holds a list of ConditionVFX entries. On each spawn request it either configures
 * and spawns every entry once, or starts a coroutine that repeats an entry RepeatCount times at
 * RepeatInterval. A ConditionVFX keeps per-spawn state that its setters fill in: prefab index,
 * offset index, parent, facing and grounded. SpawnVFXs reads that state, so it must follow the
 * setters. Each entry filters its prefabs by index or random pick and by a ground/air condition.
 * With NoDuplicate, a still-living effect of the same index has its despawn timer restarted
 * instead of getting a new effect. Positions come from an offset group or from the parent
 * transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace ObmeRix
{
    public class CharacterVFX : CharacterFX
    {
        public ConditionVFX[] VFX;

        public void SpawnVFX()
        {
            // Facing comes from the sign of the world x scale. Grounded is passed as false, so
            // IsGround entries are skipped and IsAir entries spawn.
            bool isFacing = lossyScale.x > 0.0f;
            SpawnVFX(isFacing, false, 0);
        }

        public void SpawnVFX(bool facingRight, bool isGround, int index)
        {
            if (VFX == null)
            {
                return;
            }

            if (VFX.Length == 0)
            {
                return;
            }

            for (int i = 0; i < VFX.Length; i++)
            {
                if (VFX[i] != null)
                {
                    // Repeating entries run in their own coroutine, so the loop moves straight on
                    // to the next entry.
                    if (VFX[i].UseRepeat)
                    {
                        StartXCoroutine(ProcessContinuousSpawn(VFX[i], facingRight, isGround, index));
                    }
                    else
                    {
                        VFX[i].SetPrefabIndex(index);
                        // One-shot spawns always use offset 0; repeated spawns use the iteration
                        // number instead.
                        VFX[i].SetOffsetIndex(0);
                        VFX[i].SetParent(transform);
                        VFX[i].SetFacingRight(facingRight);
                        VFX[i].SetGrounded(isGround);
                        VFX[i].ShuffleOffsetPositionGroup();
                        VFX[i].SpawnVFXs();
                    }
                }
            }
        }

        public void DespawnFX()
        {
            // Each entry only acts when its UseCustomDespawn flag is set.
            for (int i = 0; i < VFX.Length; i++)
            {
                VFX[i].DespawnVFX();
            }
        }

        public void AnimationHit()
        {
            for (int i = 0; i < VFX.Length; i++)
            {
                // Forwards the hit to each entry's currently tracked effect.
                VFX[i].AnimationHit();
            }
        }

        private IEnumerator ProcessContinuousSpawn(ConditionVFX vfx, bool facingRight, bool isGround, int index)
        {
            // One WaitForSeconds is reused for all passes. The setters run on every pass, so
            // shared entry state changed by another spawn in between is overwritten. For example,
            // RepeatCount 3 spawns at offsets 0, 1 and 2, with a wait after each pass, the last
            // included.
            WaitForSeconds waitInterval = new WaitForSeconds(vfx.RepeatInterval);
            for (int i = 0; i < vfx.RepeatCount; i++)
            {
                vfx.SetPrefabIndex(index);
                vfx.SetOffsetIndex(i);
                vfx.SetParent(transform);
                vfx.SetFacingRight(facingRight);
                vfx.SetGrounded(isGround);
                vfx.ShuffleOffsetPositionGroup();
                vfx.SpawnVFXs();
                yield return waitInterval;
            }
        }
    }

    [System.Serializable]
    public class ConditionVFX
    {
        /// <summary>
        /// Ground/air filter; any other value always passes CheckCondition.
        /// </summary>
        public VFXConditions Condition;
        public GameObject[] Prefabs;
        public PositionGroup OffsetPositionGroup;
        public bool UseRepeat;
        public int RepeatCount;
        public float RepeatInterval;
        public bool UseRandom;
        public bool UseIndex;
        public bool UseReservedOffset;
        public bool UseCustomDespawn;

        /// <summary>
        /// When set, one spawned effect is tracked at a time. A later spawn with the same index
        /// extends that effect instead of adding another.
        /// </summary>
        public bool NoDuplicate;
        public XVisualEffect SpawnedEffect;
        /// <summary>
        /// Prefab index of SpawnedEffect; CheckSpwned compares new spawns against it.
        /// </summary>
        public int SpawnedIndex;

        protected ParticleEffects2D m_particle;
        protected int prefabIndex;
        protected int offsetIndex;

        private Transform parentTransform;
        private bool facingRight;
        private bool isGround;


        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        public bool CheckCondition(bool isGrounded)
        {
            switch (Condition)
            {
                case VFXConditions.IsGround:
                    return isGrounded;

                case VFXConditions.IsAir:
                    return !isGrounded;
            }

            return true;
        }

        // 중복 소환 체크 및 소환된 이펙트 종료 예약
        public bool CheckSpwned(int index)
        {
            // Same index: the living effect's despawn is restarted, and false blocks the new
            // spawn. Different index: the old effect is force-despawned and the spawn proceeds.
            // SpawnedEffect is cleared by OnDespawnVFX when its despawn callback fires.
            if (NoDuplicate && SpawnedEffect != null)
            {
                if (SpawnedIndex == index)
                {
                    SpawnedEffect.StopDespawn();
                    SpawnedEffect.StartDespawnWithDuration();
                    return false;
                }
                else
                {
                    // 다른 종류의 이펙트면 지우고 새로 소환
                    ForceDespawnVFX();
                }
            }

            return true;
        }

        public void SetPrefabIndex(int index)
        {
            if (UseRandom)
            {
                // A random pick replaces the passed index.
                prefabIndex = RandomEx.Range(0, Prefabs.Length);
            }
            else
            {
                // The caller's index is used as is. It only narrows the prefabs when UseIndex is
                // set.
                prefabIndex = index;
            }
        }

        public void SetOffsetIndex(int index)
        {
            offsetIndex = index;
        }

        public void SetParent(Transform parent)
        {
            parentTransform = parent;
        }

        public void SetFacingRight(bool facingRight)
        {
            this.facingRight = facingRight;
        }

        public void SetGrounded(bool isGround)
        {
            this.isGround = isGround;
        }

        public void ShuffleOffsetPositionGroup()
        {
            if (OffsetPositionGroup != null)
            {
                if (OffsetPositionGroup.UseShuffle)
                {
                    OffsetPositionGroup.Shuffle();
                }
            }
        }

        public void SpawnVFXs()
        {
            for (int i = 0; i < Prefabs.Length; i++)
            {
                if (Prefabs[i] == null)
                {
                    continue;
                }

                // With neither UseIndex nor UseRandom, every non-null prefab spawns. Otherwise
                // only the one at prefabIndex does; for example, UseIndex with index 2 spawns only
                // Prefabs[2].
                if (i != prefabIndex && (UseIndex || UseRandom))
                {
                    continue;
                }

                if (!CheckCondition(isGround))
                {
                    continue;
                }

                if (!CheckSpwned(prefabIndex))
                {
                    continue;
                }

                // The effect is spawned at the origin first; position or parent is applied below.
                SpawnedEffect = ResourcesManager.SpawnVFX(Prefabs[i], Vector3.zero, facingRight);
                if (SpawnedEffect == null)
                {
                    continue;
                }

                SpawnedIndex = prefabIndex;
                // Reserved offsets set the position and skip parenting. A shuffling group picks a
                // position, otherwise the offset index selects one.
                if (UseReservedOffset)
                {
                    if (OffsetPositionGroup != null)
                    {
                        if (OffsetPositionGroup.UseShuffle)
                        {
                            SpawnedEffect.position = OffsetPositionGroup.PickPosition();
                        }
                        else
                        {
                            SpawnedEffect.position = OffsetPositionGroup.FindPositionAt(offsetIndex);
                        }
                    }
                }
                else
                {
                    // Otherwise the effect is parented to the stored transform if it asks for
                    // that. If it does not, it is placed once at that transform's position.
                    if (SpawnedEffect.UseParent)
                    {
                        SpawnedEffect.SetParent(parentTransform);
                    }
                    else
                    {
                        if (parentTransform != null)
                        {
                            SpawnedEffect.position = parentTransform.position;
                        }
                    }
                }

                // The callback clears SpawnedEffect on despawn so CheckSpwned does not see an
                // effect that is gone.
                if (NoDuplicate)
                {
                    SpawnedEffect.RegisterCallbackDespawn(OnDespawnVFX);
                }
            }
        }

        public void DespawnVFX()
        {
            // Without UseCustomDespawn this does nothing, and the effect ends on its own schedule.
            if (UseCustomDespawn)
            {
                if (SpawnedEffect != null)
                {
                    SpawnedEffect.ForceDespawn();
                }
            }
        }

        public void ForceDespawnVFX()
        {
            // 강제로 VFX 지우기
            if (SpawnedEffect != null)
            {
                SpawnedEffect.ForceDespawn();
            }
        }

        private void OnDespawnVFX()
        {
            // Unregisters before clearing, while the reference is still available.
            SpawnedEffect.UnregisterCallbackDespawn(OnDespawnVFX);
            SpawnedEffect = null;
        }

        public void AnimationHit()
        {
            if (SpawnedEffect != null)
            {
                // Effects with an animator receive the hit through it; others get a rewinding
                // scale punch.
                if (SpawnedEffect.Animator != null)
                {
                    SpawnedEffect.Animator.AnimationHit();
                }
                else
                {
                    SpawnedEffect.PunchScale1Rewind();
                }
            }
        }
    }
}
