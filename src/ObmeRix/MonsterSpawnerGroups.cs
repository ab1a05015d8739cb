/*
 * A set of spawner groups behind one trigger area, forming one encounter in a stage section. The
 * area calls StartSpawn, which delays each group by IntervalTime times its index and puts the
 * section into battle. Deaths flow up from each group into RefreshCompleted. Once every group is
 * cleared, it marks this set completed, tells the manager, and completes the section if all of the
 * section's sets are done. Subsidiary sets are also forced to completion on battle or stage end,
 * and on start when progress reports the battle as ready.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class MonsterSpawnerGroups : XBehaviour
    {
        public MonsterSpawnerManager Manager;
        public MonsterSpawnerGroup[] SpawnerGroups;
        public MonsterSpawnerArea Area;
		public StageSection Section;
		public float IntervalTime;
        /// <summary>
        /// Only subsidiary sets register for the end events and read progress on start.
        /// </summary>
        public bool IsSubsidiary = false;
        bool _isCompleted = false;

        public override void AutoGetComponents()
        {
            Manager = this.FindFirstParentCompnent<MonsterSpawnerManager>();
            Area = GetComponentInChildren<MonsterSpawnerArea>();

            SpawnerGroups = GetComponentsInChildren<MonsterSpawnerGroup>();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (IsSubsidiary)
            {
                _isCompleted = GameApp.data.progress.IsBattleReady;
                if (_isCompleted)
                {
                    CompleteSpawnerGroups();
                }
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (IsSubsidiary)
            {
                // IsSubsidiary is read again when unregistering, so it has to keep the same value
                // while the handlers are registered.
                GlobalEvent.Register(GlobalEventType.BATTLE_ENDED, CompleteSpawnerGroups);
                GlobalEvent.Register(GlobalEventType.STAGE_ENDED, CompleteSpawnerGroups);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (IsSubsidiary)
            {
                GlobalEvent.Unregister(GlobalEventType.BATTLE_ENDED, CompleteSpawnerGroups);
                GlobalEvent.Unregister(GlobalEventType.STAGE_ENDED, CompleteSpawnerGroups);
            }
        }

        public bool TrySpawn()
        {
            if (_isCompleted)
            {
                return false;
            }
            return true;
        }

        public void StartSpawn()
        {
            if (SpawnerGroups != null)
            {
                for (int i = 0; i < SpawnerGroups.Length; i++)
                {
                    Spawn(i);
                }
            }

            if (Section != null)
            {
                Section.SetState(StageSection.SectionStates.InBattle);
            }
        }

        private void Spawn(int groupIndex)
        {
            if (SpawnerGroups != null && SpawnerGroups.Length > groupIndex)
            {
                // Example: with IntervalTime 2, groups 0, 1 and 2 get delays of 0, 2 and 4
                // seconds. The length check makes an out-of-range index do nothing.
                float delayTime = IntervalTime * groupIndex;
                SpawnerGroups[groupIndex].Spawn(delayTime);
            }
        }

        /// <summary>
        /// 모든 그룹에서 생성된 모든 몬스터가 적합한 상태인지 확인합니다.
        /// </summary>
        public bool CheckAllSpawnedCharacterDied()
        {
            if (SpawnerGroups != null)
            {
                for (int i = 0; i < SpawnerGroups.Length; i++)
                {
                    if (!SpawnerGroups[i].CheckAllSpawnedCharacterDied())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void RefreshCompleted()
        {
            if (CheckAllSpawnedCharacterDied())
            {
                // Set before the manager and section are notified, so a later TrySpawn reports the
                // set as done.
                _isCompleted = true;

                if (Manager != null)
                {
                    Manager.RefreshCompleted();
                }

                if (Section != null && Section.CheckAllMonsterSpawnerGroupsAreComplete())
                {
                    Section.CompleteSection();
                }
            }
        }

        public void CompleteSpawnerGroups()
        {
            // Each group's Complete re-runs its own completion check, which can call back into
            // RefreshCompleted here.
            for (int i = 0; i < SpawnerGroups.Length; i++)
            {
                SpawnerGroups[i].Complete();
            }

            if (Area != null)
            {
                Area.Lock();
            }
        }
    }
}
