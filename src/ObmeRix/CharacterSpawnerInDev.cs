/*
 * Spawns one character at this object's position from the Monsters list and spawns a replacement
 * each time it dies. OnStart calls StartSpawn, which runs the ProcessSpawn coroutine. That
 * coroutine checks TrySpawn, waits SpawnDelayTime, plays the spawn-point effect, waits part of the
 * effect's duration, and then calls DoSpawn to instantiate the prefab. spawnedCharacter is the
 * state that decides whether a new spawn may start. The death callback clears it and restarts the
 * cycle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class CharacterSpawnerInDev : XBehaviour, ICharacterSpawner
    {
        public CharacterNames[] Monsters;

        /// <summary>
        /// When set, each pick draws a random index and overwrites SpawnIndex, which takes
        /// precedence over UseCircular wrapping. UseCircular still advances SpawnIndex after the
        /// pick.
        /// </summary>
        public bool UseRandom;
        public bool UseCircular;

        /// <summary>
        /// Index into Monsters for the next pick. When it is out of range and neither mode is on,
        /// the pick yields CharacterNames.None.
        /// </summary>
        public int SpawnIndex;

        public Vector2 RandomSpawnAreaSize;
        public float SpawnDelayTime;

        public bool UseCondition;
        public bool IsFlying;
        public bool UseDash;

        [SerializeField]
        private Character spawnedCharacter;
        public Character SpawnedCharacter => spawnedCharacter;

        private const string SpawnVFXName = "fx_monster_spawnpoint";
        private const float SpawnDelayRatioOnDurationVFX = 0.7f;

        protected override void OnStart()
        {
            base.OnStart();

            StartSpawn();
        }

        public void StartSpawn()
        {
            StartXCoroutine(ProcessSpawn());
        }

        private IEnumerator ProcessSpawn()
        {
            if (TrySpawn())
            {
                if (!Mathf.Approximately(0.0f, SpawnDelayTime))
                {
                    yield return new WaitForSeconds(SpawnDelayTime);
                }

                // The effect is spawned after the configured delay. The character appears only
                // once the returned fraction of the effect's duration has also passed.
                float vfxDelayTime = SpawnVFX();

                if (!Mathf.Approximately(0.0f, vfxDelayTime))
                {
                    yield return new WaitForSeconds(vfxDelayTime);
                }

                DoSpawn();
            }
        }

        /// <summary>
        /// Returns true only when Monsters has at least one entry and this spawner holds no
        /// character. A null or empty list, or an existing spawn, each return false.
        /// </summary>
        public bool TrySpawn()
        {
            if (Monsters == null)
            {
                return false;
            }

            if (Monsters.Length == 0)
            {
                return false;
            }

            if (spawnedCharacter != null)
            {
                return false;
            }

            return true;
        }

        public void DoSpawn()
        {
            CharacterNames spawnCharacterName = PickSpawnCharacterName();
            string spawnName = spawnCharacterName.ToString();
            // SpawnIndex advances after the pick, so the next call takes the following entry.
            // PickSpawnCharacterName wraps it back to 0 once it reaches Monsters.Length.
            if (UseCircular)
            {
                SpawnIndex++;
            }

            if (!string.IsNullOrEmpty(spawnName))
            {
                spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(spawnName, position);
                if (spawnedCharacter != null)
                {
                    bool isFacingRight = GetSpawnFacingRight();
                    SetSpawnPosition(spawnedCharacter);
                    spawnedCharacter.ForceSetFlip(isFacingRight);
                    // OnSpawnCharacter hooks the death callback and plays the spawn animation. It
                    // is deferred to the next frame through CoroutineNextFrame.
                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter();
                    });
                }
                else
                {
                    Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}",
                        LogStringEx.ToLogString(spawnCharacterName));

                    // With more than one candidate, a failed prefab load restarts the whole
                    // coroutine, delay and effect included, so a random or circular pick can try
                    // another entry. With a single candidate the spawner stops here.
                    if (Monsters.Length > 1)
                    {
                        StartSpawn();
                    }
                }
            }
            else
            {
                Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}",
                    LogStringEx.ToLogString(spawnCharacterName));

                if (Monsters.Length > 1)
                {
                    StartSpawn();
                }
            }
        }

        /// <summary>
        /// Example with three monsters and UseCircular on: SpawnIndex 3 wraps to 0 and Monsters[0]
        /// is returned. DoSpawn then raises SpawnIndex to 1.
        /// </summary>
        private CharacterNames PickSpawnCharacterName()
        {
            if (UseRandom)
            {
                SpawnIndex = RandomEx.Range(0, Monsters.Length);
            }
            else
            {
                if (UseCircular)
                {
                    if (SpawnIndex >= Monsters.Length)
                    {
                        SpawnIndex = 0;
                    }
                }
            }

            if (Monsters.Length > SpawnIndex)
            {
                return Monsters[SpawnIndex];
            }

            return CharacterNames.None;
        }

        private void SetSpawnPosition(Character spawnedCharacter)
        {
            if (VectorEx.IsZero(RandomSpawnAreaSize))
            {
                spawnedCharacter.position = position.GetSpawnPosition(spawnedCharacter.boxCollider2D);
                return;
            }

            spawnedCharacter.position = position.GetSpawnPosition(RandomSpawnAreaSize, spawnedCharacter.boxCollider2D);
        }

        private void OnSpawnCharacter()
        {
            RegisterDieCallback();
            PlaySpawnAnimation();
        }

        private void RegisterDieCallback()
        {
            if (spawnedCharacter != null)
            {
                spawnedCharacter.RegisterDieCallback(OnMonsterCharacterDied);
            }
        }

        private void PlaySpawnAnimation()
        {
            if (spawnedCharacter == null)
            {
                return;
            }

            if (spawnedCharacter.characterAnimator == null)
            {
                return;
            }

            spawnedCharacter.characterAnimator.AnimationSpawn();
            spawnedCharacter.characterAnimator.UpdateBattleReady(true);
        }

        /// <summary>
        /// Only the character this spawner holds counts. Clearing the field first lets TrySpawn
        /// pass, so StartSpawn produces a replacement after the same delay and effect.
        /// </summary>
        protected void OnMonsterCharacterDied(Character diedCharacter)
        {
            if (spawnedCharacter != null)
            {
                if (spawnedCharacter == diedCharacter)
                {
                    spawnedCharacter = null;

                    StartSpawn();
                }
            }
        }

        private bool GetSpawnFacingRight()
        {
            return localScale.x > 0.0f;
        }

        /// <summary>
        /// Returns the wait before spawning. It is 0 when the effect cannot be spawned or its
        /// Duration is not positive; otherwise it is 0.7 of Duration, so a 2-second effect gives
        /// 1.4 seconds.
        /// </summary>
        private float SpawnVFX()
        {
            if (string.IsNullOrEmpty(SpawnVFXName))
            {
                return 0.0f;
            }

            var vfxComponent = ResourcesManager.SpawnPrefab<AutoDespawn>(SpawnVFXName, position);
            if (vfxComponent == null)
            {
                return 0.0f;
            }

            if (vfxComponent.Duration <= 0.0f)
            {
                return 0.0f;
            }

            return SpawnDelayRatioOnDurationVFX * vfxComponent.Duration;
        }
    }
}
