/*
 * Runs a passive when a player or monster character is healed, subscribing to the events chosen by
 * TriggerTargetLayer. Heal events carry no data, so TryExecute checks only the owner's weapon,
 * stacks and buffs plus the general condition. Execute then runs the entity with no target. When
 * the checks fail, ReverseExecute runs if the passive data enables it.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnCharacterHealed : PassiveTriggerReceiver
    {
        public override void Register()
        {
            base.Register();

            // Only Player or Monster subscribes. Any other layer logs an error and subscribes to
            // nothing.
            if (passiveData.TriggerTargetLayer == GameMasks.Player)
            {
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_HEALED, OnGlobalEvent);
            }
            else if (passiveData.TriggerTargetLayer == GameMasks.Monster)
            {
                GlobalEvent.Register(GlobalEventType.MONSTER_CHARACTER_HEALED, OnGlobalEvent);
                GlobalEvent.Register(GlobalEventType.ELITE_MONSTER_CHARACTER_HEALED, OnGlobalEvent);
                GlobalEvent.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_HEALED, OnGlobalEvent);
            }
            else
            {
                Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
            }
        }

        public override void Unregister()
        {
            base.Unregister();

            // This layer test must match Register's, so TriggerTargetLayer should not change while
            // the receiver is registered.
            if (passiveData.TriggerTargetLayer == GameMasks.Player)
            {
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_HEALED, OnGlobalEvent);
            }
            else if (passiveData.TriggerTargetLayer == GameMasks.Monster)
            {
                GlobalEvent.Unregister(GlobalEventType.MONSTER_CHARACTER_HEALED, OnGlobalEvent);
                GlobalEvent.Unregister(GlobalEventType.ELITE_MONSTER_CHARACTER_HEALED, OnGlobalEvent);
                GlobalEvent.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_HEALED, OnGlobalEvent);
            }
            else
            {
                Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
            }
        }

        /// <summary>
        /// The event does not say which character was healed. On the monster layer, any normal,
        /// elite or boss heal is therefore checked against the owner alone.
        /// </summary>
        private void OnGlobalEvent()
        {
            if (TryExecute())
            {
                Execute();
            }
            else
            {
                if (passiveData.UseReverseExecute)
                {
                    ReverseExecute();
                }
            }
        }

        public override bool TryExecute()
        {
            if (!base.TryExecute())
            {
                return false;
            }

            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerStack(owner))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerBuff(owner))
            {
                return false;
            }

            if (checker.CheckIgnoreOwnerBuff(owner)) //@TAG_IGNORE_OWNER_BUFF
            {
                return false;
            }

            // Null is passed because a heal event provides no target vital to test.
            if (!checker.CheckConditional(null))
            {
                return false;
            }

            if (!entity.CheckCharge())
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            if (entity != null)
            {
                // The entity runs without a target, and base.Execute runs whether or not the
                // entity exists.
                entity.Execute();
            }

            base.Execute();
        }

        public override void ReverseExecute()
        {
            if (entity != null)
            {
                entity.ReverseExecute();
            }
        }
    }
}
