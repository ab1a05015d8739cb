/*
 * One wave group of stage spawners under a MonsterSpawnerGroups parent. Spawn starts every child
 * spawner with the same delay and hooks RefreshCompleted to their death events. Each death
 * re-checks all spawners, and once every one reports completed, the parent is asked to re-check
 * too. Complete forces every spawner to completion and then runs the same check.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class MonsterSpawnerGroup : XBehaviour
    {
        public CharacterSpawnerInStage[] Spawners;
        public MonsterSpawnerGroups Groups;

        public override void AutoGetComponents()
        {
            Groups = this.FindFirstParentCompnent<MonsterSpawnerGroups>();
            Spawners = GetComponentsInChildren<CharacterSpawnerInStage>();
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Looked up again at init as well as in AutoGetComponents, so the references match the
            // hierarchy at runtime.
            Groups = this.FindFirstParentCompnent<MonsterSpawnerGroups>();
            Spawners = GetComponentsInChildren<CharacterSpawnerInStage>();
        }

        public void Complete()
        {
            for (int i = 0; i < Spawners.Length; i++)
            {
                Spawners[i].Complete();
            }

            RefreshCompleted();
        }

        public void Spawn(float delayTime)
        {
            if (Spawners != null)
            {
                for (int i = 0; i < Spawners.Length; i++)
                {
                    if (Spawners[i] != null)
                    {
                        Spawners[i].SpawnDelayTime = delayTime;
                        Spawners[i].StartSpawn();
                        // Hooked up after StartSpawn, once for each spawner, so each death can
                        // trigger a completion check.
                        Spawners[i].RegisterOnDieCharacterEvent(RefreshCompleted);
                    }
                }
            }
        }

        /// <summary>
        /// 생성된 모든 몬스터가 죽었는지 확인합니다.
        /// </summary>
        public bool CheckAllSpawnedCharacterDied()
        {
            if (Spawners != null)
            {
                for (int i = 0; i < Spawners.Length; i++)
                {
                    if (!Spawners[i].CheckCompleted())
                    {
                        return false;
                    }
                }
            }

            // A null or empty spawner list counts as all dead.
            return true;
        }

        public void RefreshCompleted()
        {
            if (CheckAllSpawnedCharacterDied())
            {
                if (Groups != null)
                {
                    Groups.RefreshCompleted();
                }
            }
        }
    }
}
