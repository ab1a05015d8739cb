/*
 * Top of the spawner hierarchy for a stage. It owns every MonsterSpawnerGroups beneath it and
 * decides what happens once all of them are cleared. Setup deactivates the hierarchy if progress
 * shows the battle as ready, started, rewarded or ended; otherwise it sends the kill-all mission
 * start one frame later. When every set is cleared, it unlocks the stage port and sends mission
 * success a frame later. Without a port, it invokes the configured callback instead.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class MonsterSpawnerManager : XBehaviour
    {
        public MonsterSpawnerGroups[] SpawnerGroups;
        public XEvent DespawnCharacterInAllGroupCallback;

        /// <summary>
        /// Once true, RefreshCompleted ignores further clears, so a despawned manager does not
        /// unlock the port or fire the callback.
        /// </summary>
        bool _isDespawned = false;

        public override void AutoGetComponents()
        {
            SpawnerGroups = GetComponentsInChildren<MonsterSpawnerGroups>();
        }

        protected override void OnInit()
        {
            base.OnInit();
            SpawnerGroups = GetComponentsInChildren<MonsterSpawnerGroups>();
        }

        public void Setup()
        {
            if (GameApp.data.progress.IsBattleReady)
            {
                Despawn();
                return;
            }

            if (GameApp.data.progress.IsBattleStart)
            {
                Despawn();
                return;
            }

            if (GameApp.data.progress.IsGetReward)
            {
                Despawn();
                return;
            }

            if (GameApp.data.progress.IsBattleEnd)
            {
                Despawn();
                return;
            }

            if (_isDespawned == false)
            {
                CoroutineNextFrame(SendMissionOnSetup);
            }
        }

        public void Despawn()
        {
            _isDespawned = true;
            SetActive(false);
        }

        public bool CheckAllSpawnedCharacterDied()
        {
            for (int i = 0; i < SpawnerGroups.Length; i++)
            {
                if (SpawnerGroups[i] == null)
                {
                    // Null sets are skipped and count as cleared, and an empty array counts as all
                    // cleared.
                    continue;
                }
                if (!SpawnerGroups[i].CheckAllSpawnedCharacterDied())
                {
                    return false;
                }
            }

            return true;
        }

        public void RefreshCompleted()
        {
            if (_isDespawned)
            {
                return;
            }

            if (CheckAllSpawnedCharacterDied())
            {
                OnCompletedGroups();
            }
        }

        private void OnCompletedGroups()
        {
            // The port path and the callback path exclude each other: when a port exists, the
            // callback is never invoked.
            if (GameApp.port != null)
            {
                GameApp.port.Unlock();

                CoroutineNextFrame(SendMissionOnComplete);
            }
            else
            {
                if (DespawnCharacterInAllGroupCallback != null)
                {
                    DespawnCharacterInAllGroupCallback.Invoke();
                }
                else
                {
                    // Reached only when neither a port nor a callback is set. The message says
                    // that all spawners needed for the wave are cleared but no stage port or
                    // follow-up callback is configured.
                    Log.Error("웨이브 준비에 필요한 모든 몬스터 스포너들의 생성 몬스터가 섬멸되었습니다. 스테이지 포트와 이후 콜백이 설정되지 않았습니다.");
                }
            }
        }

        private void SendMissionOnSetup()
        {
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_START, BattleMissions.KillAllMonsters);
        }

        private void SendMissionOnComplete()
        {
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.KillAllMonsters);
        }
    }
}
