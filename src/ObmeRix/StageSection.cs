/*
 * A trigger-driven piece of a stage that shows or hides its covers, locks or unlocks its blocking
 * map objects, toggles its lights and manages the gacha object's price interaction, all through
 * one state value. Player trigger enter and exit call SetState with Entered or Exited, unless
 * detection has been turned off. InBattle and Completed both turn detection off, so later trigger
 * events are ignored until ActivateDetect runs. CompleteSection runs its work once: it moves the
 * section to Completed and records its SID as a used object in progress data, which
 * StageSectionGroup reads when the next stage start comes. SetState holds every transition, and
 * each Activate/Deactivate helper applies one side effect.
 */
using UnityEngine;

namespace ObmeRix
{
    public class StageSection : Entity
    {
        public enum SectionStates
        {
            None,
            Entered,
            Exited,
            InBattle,
            Completed,
        }

        /// <summary>
        /// Holds the last value passed to SetState. It is assigned before the switch, so it changes
        /// even for None or values with no case.
        /// </summary>
        public SectionStates State;

        /// <summary>
        /// Filled by AutoGetComponents from the nearest parent that has this component.
        /// </summary>
        public StageSectionGroup Group;
        /// <summary>
        /// Written by StageSectionGroup.AutoSetting as this section's position in the group's
        /// Sections array. Index 0 is the one set to Entered when the stage starts.
        /// </summary>
        public int Index;

        public Collider2D DetectCollider;
        /// <summary>
        /// AutoGetComponents does not gather this or SectionCollisions, so both come from
        /// serialized assignment.
        /// </summary>
        public MonsterSpawnerGroups[] MonsterSpawnerGroups;
        public MapObject[] SectionCollisions;
        public StageSectionCover[] SectionCovers;
        public UnityEngine.Experimental.Rendering.Universal.Light2D[] Lights;
        public MapObjectGacha Gacha;

        /// <summary>
        /// Set only by DeactivateDetect and cleared only by ActivateDetect. Both trigger handlers
        /// check it in addition to the collider being disabled.
        /// </summary>
        private bool _isUndetect;
        private bool _isDeactive;
        /// <summary>
        /// Makes CompleteSection idempotent, so the SID is added to used objects at most once per
        /// instance.
        /// </summary>
        private bool _isCompleted;

        #region Base

        /// <summary>
        /// Gathers the group, the collider, covers, lights and the first MapObjectGacha from the
        /// hierarchy. SectionCollisions and MonsterSpawnerGroups are left as assigned.
        /// </summary>
        public override void AutoGetComponents()
        {
            Group = this.FindFirstParentCompnent<StageSectionGroup>();
            DetectCollider = GetComponent<Collider2D>();
            SectionCovers = GetComponentsInChildren<StageSectionCover>();
            Lights = GetComponentsInChildren<UnityEngine.Experimental.Rendering.Universal.Light2D>();
            Gacha = GetComponentInChildren<MapObjectGacha>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            Generate();
        }

        #endregion

        #region Detector

        /// <summary>
        /// Only colliders that CharacterManager resolves to a character of type Player cause a
        /// change; anything else, or an unknown collider, is ignored.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (_isUndetect)
            {
                return;
            }

            var character = CharacterManager.Instance.Find(collision);
            if (character != null)
            {
                if (character.Type == CharacterTypes.Player)
                {
                    SetState(SectionStates.Entered);
                }
            }
        }

        /// <summary>
        /// Mirrors OnTriggerEnter2D, so a player leaving the trigger while detection is on puts the
        /// section back to Exited.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (_isUndetect)
            {
                return;
            }

            var character = CharacterManager.Instance.Find(collision);
            if (character != null)
            {
                if (character.Type == CharacterTypes.Player)
                {
                    SetState(SectionStates.Exited);
                }
            }
        }

        #endregion

        #region Cover

        /// <summary>
        /// Makes each cover fully opaque at once. Any running fade is stopped first so it cannot
        /// pull the alpha back down after it is set to 1.
        /// </summary>
        public void ActivateCover()
        {
            if (SectionCovers != null)
            {
                for (int i = 0; i < SectionCovers.Length; i++)
                {
                    SectionCovers[i].StopFadeOut();

                    if (SectionCovers[i].CheckAlpha(1f) == false)
                    {
                        SectionCovers[i].SetAlpha(1f);
                    }
                }
            }
        }

        /// <summary>
        /// Starts FadeOut(1f) on each cover only when it is not already at alpha 0, so a cover that
        /// is already hidden does not restart a fade.
        /// </summary>
        public void DeactivateCover()
        {
            if (SectionCovers != null)
            {
                for (int i = 0; i < SectionCovers.Length; i++)
                {
                    SectionCovers[i].StopFadeOut();

                    if (SectionCovers[i].CheckAlpha(0f) == false)
                    {
                        SectionCovers[i].FadeOut(1f);
                    }
                }
            }
        }

        #endregion

        #region Detect

        /// <summary>
        /// The flag and the collider are changed together, so trigger callbacks both stop arriving
        /// and are ignored if one is still delivered.
        /// </summary>
        public void ActivateDetect()
        {
            _isUndetect = false;
            if (DetectCollider != null)
            {
                DetectCollider.enabled = true;
            }
        }

        public void DeactivateDetect()
        {
            _isUndetect = true;
            if (DetectCollider != null)
            {
                DetectCollider.enabled = false;
            }
        }
        #endregion

        #region Collision

        /// <summary>
        /// InBattle is the only state that locks these map objects. Entered, Exited and Completed
        /// all unlock them.
        /// </summary>
        public void ActivateCollision()
        {
            if (SectionCollisions != null)
            {
                for (int i = 0; i < SectionCollisions.Length; i++)
                {
                    SectionCollisions[i].Lock();
                }
            }
        }

        public void DeactivateCollision()
        {
            if (SectionCollisions != null)
            {
                for (int i = 0; i < SectionCollisions.Length; i++)
                {
                    SectionCollisions[i].Unlock();
                }
            }
        }

        #endregion

        #region Light 

        /// <summary>
        /// Lights are switched through their GameObjects' active state, not the Light2D component's
        /// enabled flag.
        /// </summary>
        private void ActivateLights()
        {
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Length; i++)
                {
                    Lights[i].gameObject.SetActive(true);
                }
            }
        }

        private void DeactivateLights()
        {
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Length; i++)
                {
                    Lights[i].gameObject.SetActive(false);
                }
            }
        }

        #endregion

        #region GearBox Price Interaction

        /// <summary>
        /// The price interaction is spawned only when the gacha has a spawned object whose
        /// IsOperated is true. The deactivate path despawns it whatever IsOperated is.
        /// </summary>
        private void ActivateGearBoxPriceInteraction()
        {
            if (Gacha != null)
            {
                var spawnedMapObject = Gacha.GetSpawnedMapObject();
                if (spawnedMapObject != null &&
                    spawnedMapObject.IsOperated)
                {
                    spawnedMapObject.SpawnSensorPriceInteraction();
                }
            }
        }

        private void DeactivateGearBoxPriceInteraction()
        {
            if (Gacha != null)
            {
                var spawnedMapObject = Gacha.GetSpawnedMapObject();
                if (spawnedMapObject != null)
                {
                    spawnedMapObject.DespawnSensorInteractions();
                }
            }
        }

        #endregion

        #region MonsterSpawnerGroup

        /// <summary>
        /// Calls TrySpawn on every group with no early exit and counts the false results. It
        /// returns true only when every group returned false, or when the array is null or empty.
        /// For example, with 3 groups and 2 false results, overCount 2 &lt; 3 gives false.
        /// </summary>
        public bool CheckAllMonsterSpawnerGroupsAreComplete()
        {
            if (MonsterSpawnerGroups != null)
            {
                int overCount = 0;
                for (int i = 0; i < MonsterSpawnerGroups.Length; i++)
                {
                    if (MonsterSpawnerGroups[i].TrySpawn() == false)
                    {
                        overCount++;
                    }
                }

                if (overCount < MonsterSpawnerGroups.Length)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called only from the Completed case of SetState.
        /// </summary>
        private void CompleteMonsterSpawnerGroups()
        {
            for (int i = 0; i < MonsterSpawnerGroups.Length; i++)
            {
                MonsterSpawnerGroups[i].CompleteSpawnerGroups();
            }
        }

        #endregion

        /// <summary>
        /// Order matters: the flag is set before SetState, so a repeated call returns before it
        /// records the SID again.
        /// </summary>
        public void CompleteSection()
        {
            if (_isCompleted)
            {
                return;
            }
            _isCompleted = true;
            SetState(SectionStates.Completed);
            GameApp.data.progress.AddUsedObject(SID);
        }

        /// <summary>
        /// Each case fully sets covers, collisions and lights, so the result does not depend on the
        /// previous state.
        /// </summary>
        public void SetState(SectionStates state)
        {
            State = state;
            switch (State)
            {
                case SectionStates.None:
                    {
                    }
                    break;
                case SectionStates.Entered:
                    {
                        // Covers fade out and collisions unlock so the player can see and move
                        // through the section they just entered.
                        DeactivateCover();
                        DeactivateCollision();
                        ActivateLights();
                        ActivateGearBoxPriceInteraction();
                    }
                    break;
                case SectionStates.Exited:
                    {
                        // Covers snap back to opaque, not faded, and the price interaction is
                        // despawned while the player is outside.
                        ActivateCover();
                        DeactivateCollision();
                        DeactivateLights();
                        DeactivateGearBoxPriceInteraction();
                    }
                    break;
                case SectionStates.InBattle:
                    {
                        DeactivateCover();
                        // Collisions lock to hold the player in during battle. Detection is turned
                        // off so leaving the trigger cannot flip the state to Exited mid-battle.
                        ActivateCollision();
                        DeactivateDetect();
                        ActivateLights();
                        ActivateGearBoxPriceInteraction();
                    }
                    break;
                case SectionStates.Completed:
                    {
                        DeactivateCover();
                        DeactivateCollision();
                        ActivateLights();
                        // Detection is turned off so a finished section stays Completed instead of
                        // going back to Entered or Exited on trigger events.
                        DeactivateDetect();
                        CompleteMonsterSpawnerGroups();
                        ActivateGearBoxPriceInteraction();
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }
    }
}
