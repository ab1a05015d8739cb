/*
 * Drives a plant-thicket map object tied to a boss fight. Spawn plays the thicket and flower-bud
 * spawn animations. Operate starts the child character spawners and closes the buds. Each flower
 * death asks every spawner to spawn again, and the buds reopen when all of them succeed. A global
 * boss-death event sets a died flag that turns Spawn, Operate and the flower-death handler into
 * no-ops, plays the thicket despawn, closes the buds and activates the linked StageNova.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    // 맵 오브젝트: 식물 덤불
    public class PlantosThicket : MapObject
    {
        public Animator ThicketAnimator;
        public Animator FlowerBudAnimator1;
        public Animator FlowerBudAnimator2;

        /// <summary>
        /// Activated once the boss dies. It may be left empty, in which case only the animations
        /// change.
        /// </summary>
        public StageNova Nova;

        // 자식 오브젝트 스포너
        private CharacterSpawnerInCharacter[] spawners;

        /// <summary>
        /// True while the bud animators were last sent "Spawn". It lets OnDiedFlowers replay the
        /// bud spawn only when the buds are closed.
        /// </summary>
        private bool m_isSpawnedFlowerBuds;
        /// <summary>
        /// Set by the boss-death handler and never cleared here, so after a boss dies this object
        /// stops reacting to Spawn, Operate and flower deaths.
        /// </summary>
        private bool m_isDiedPlantos;

        //----------------------------------------------------------------------------------------------------------------------
        #region UnityEvents
        protected override void OnInit()
        {
            base.OnInit();

            // Collects spawners from this object and all its children once at init. SpawnFlowers
            // and OnDiedFlowers both iterate this array.
            spawners = GetComponentsInChildren<CharacterSpawnerInCharacter>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // Paired with the Unregister in UnregisterGlobalEvent, so the handler is only live
            // while the base class keeps this object registered.
            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        #endregion UnityEvents
        //----------------------------------------------------------------------------------------------------------------------

        public override void Spawn()
        {
            if (m_isDiedPlantos)
            {
                return;
            }

            base.Spawn();

            AnimationSpawnThicket();
            AnimationSpawnFlowerBuds();
        }

        public override void Operate()
        {
            if (m_isDiedPlantos)
            {
                return;
            }

            base.Operate();

            SpawnFlowers();
            DisableFlowerBuds();
        }

        //----------------------------------------------------------------------------------------------------------------------

        public void OnBossCharacterDied(SID bossSID)
        {
            // The SID is not checked, so any boss death reaches this point.
            m_isDiedPlantos = true;

            AnimationDespawnThicket();
            DisableFlowerBuds();

            if (Nova != null)
            {
                Nova.Activate();
            }
        }

        // 자식 스포너를 통한 꽃 유닛을 소환하는 함수
        private void SpawnFlowers()
        {
            if (spawners != null)
            {
                for (int i = 0; i < spawners.Length; ++i)
                {
                    spawners[i].StartSpawn();
                    // Hooks the flower-death callback on each spawner, so a killed flower triggers
                    // a respawn attempt across all spawners.
                    spawners[i].RegisterOnDieCharacterEvent(OnDiedFlowers);
                }
            }
        }

        private void AnimationSpawnThicket()
        {
            if (ThicketAnimator != null)
            {
                ThicketAnimator.UpdateAnimatorTriggerIfExists("Spawn");
            }
        }

        private void AnimationDespawnThicket()
        {
            if (ThicketAnimator != null)
            {
                ThicketAnimator.UpdateAnimatorTriggerIfExists("Despawn");
            }
        }

        private void AnimationSpawnFlowerBuds()
        {
            m_isSpawnedFlowerBuds = true;

            if (FlowerBudAnimator1 != null)
            {
                FlowerBudAnimator1.Play("Spawn");
            }

            if (FlowerBudAnimator2 != null)
            {
                FlowerBudAnimator2.Play("Spawn");
            }
        }

        private void DisableFlowerBuds()
        {
            m_isSpawnedFlowerBuds = false;

            if (FlowerBudAnimator1 != null)
            {
                FlowerBudAnimator1.Play("Disable");
            }

            if (FlowerBudAnimator2 != null)
            {
                FlowerBudAnimator2.Play("Disable");
            }
        }

        private void OnDiedFlowers()
        {
            if (m_isDiedPlantos)
            {
                return;
            }

            if (spawners != null)
            {
                for (int i = 0; i < spawners.Length; ++i)
                {
                    // Stops at the first spawner that refuses. Spawners before it have already
                    // spawned, and the buds stay closed.
                    if (!spawners[i].TrySpawn())
                    {
                        return;
                    }
                }
            }

            if (!m_isSpawnedFlowerBuds)
            {
                AnimationSpawnFlowerBuds();
            }
        }
    }
}
