/*
 * Character for summoned units: on init it moves its whole object tree to layer 26 and sets
 * TargetLayer to 4096. On reset it clears the animator, chase, behaviour tree and vital state, and
 * it drops its target when a monster with the same SID dies.
 */
using UnityEngine;

namespace ObmeRix
{
    public class SummonCharacter : Character
    {
        public override int Level => 1; // SummonCharacter의 Level은 1이다.

        #region Unity Event

        protected override void OnInit()
        {
            base.OnInit();

            GameLayer.SetLayerRecursively(gameObject, 26);

            TargetLayer = 4096;
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // Paired with the unregistration below so the handler does not stay attached to the
            // global event.
            GlobalEvent<MonsterCharacter>.Register(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<MonsterCharacter>.Unregister(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        #endregion

        protected override void ResetValues()
        {
            base.ResetValues();

            if (characterAnimator != null)
            {
                // A fresh CommandInfo pushes default values into the animator parameters.
                characterAnimator.UpdateAnimatorParameters(new CommandInfo());
            }

            if (chaseSystem != null)
            {
                chaseSystem.ResetValues();
            }

            if (behaviourTree != null)
            {
                behaviourTree.RestartBehaviour();
            }

            if (MyVital != null)
            {
                MyVital.ResetValue();

                if (MyVital.health.UseSpawnedProgressBarAtStart)
                {
                    // The bar is spawned only when TrySpawnProgressBar allows it, but it is
                    // refreshed either way.
                    if (MyVital.health.TrySpawnProgressBar())
                    {
                        MyVital.health.SpawnProgressBar();
                    }
                    MyVital.health.RefreshProgressBar();
                }
            }
        }

        // 소환 캐릭터의 스폰 애니메이션 처리
        public override void OnSpawnAnimation()
        {
            base.OnSpawnAnimation();

            // Zira 전용으로 임시 구현함.
            if (Name == CharacterNames.Zira || Name == CharacterNames.Zira2)
            {
                // Added on every spawn animation of either Zira name.
                GameApp.data.achievements.Add(GameAchievements.Summon_Zira);
            }
        }

        protected override void OnDie(XDamage damageInfo)
        {
            base.OnDie(damageInfo);
            // Sends this summon's SID so listeners can tell which one died.
            GlobalEvent<SID>.Send(GlobalEventType.SUMMON_CHARACTER_DIED, SID);
        }

        public override void SetTargetVital(Vital newTargetVital)
        {
            base.SetTargetVital(newTargetVital);
        }

        private void OnMonsterCharacterDied(MonsterCharacter monster)
        {
            // Targets are matched by SID, not by reference.
            if (TargetVital != null && TargetVital.SID == monster.SID)
            {
                ResetTargetVital();
            }
        }
    }
}
