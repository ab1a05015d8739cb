/*
 * Passive trigger driven by the global event for the start of the player's air attack animation.
 * Register and Unregister call the base and then add or remove OnGlobalEvent. On each event a
 * passing TryExecute leads to Execute. A failing one leads to ReverseExecute, but only when
 * passiveData.UseReverseExecute allows it.
 */
namespace ObmeRix.Passive
{
    public class OnPlayerCharacterAirAttackAnimationStart : PassiveTriggerReceiver
    {
        public override void Register()
        {
            base.Register();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START, OnGlobalEvent);
        }

        void OnGlobalEvent()
        {
            if (TryExecute())
            {
                Execute();
                // Returning here keeps a successful run from also reversing.
                return;
            }

            if (passiveData.UseReverseExecute)
            {
                ReverseExecute();
            }
        }

        public override bool TryExecute()
        {
            // Checks short-circuit in order, from the base check through the weapon, stack, buff,
            // ignore-buff and conditional checks. entity.CheckCharge is evaluated last.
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

            if (checker.CheckIgnoreOwnerBuff(owner))
            {
                return false;
            }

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
                entity.Execute();
            }
            // The entity runs before the base Execute, while ReverseExecute touches only the
            // entity.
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
