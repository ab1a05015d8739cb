/*
 * Fires a passive when the player character's dash animation ends, on
 * PLAYER_CHARACTER_DASH_ANIMATION_END. Each event calls TryExecute, and the six checks after its
 * base gate must all pass, in order, for Execute to run the entity and the base Execute. If any
 * check fails, ReverseExecute asks the entity to reverse only when passiveData.UseReverseExecute
 * is set.
 */
using ObmeRix.Data;

namespace ObmeRix.Passive {

    public class OnPlayerCharacterDashAnimationEnd : PassiveTriggerReceiver {

        public override void Register() {
            base.Register();

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END, OnGlobalEvent);
        }

        public override void Unregister() {
            base.Unregister();

            // Paired with the Register call; the two use the same event type and handler.
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END, OnGlobalEvent);
        }

        private void OnGlobalEvent() {
            if (TryExecute()) {
                Execute();
            } else {
                if (passiveData.UseReverseExecute) {
                    ReverseExecute();
                }
            }
        }

        public override bool TryExecute() {
            if (false == base.TryExecute()) {
                return false;
            }

            if (false == checker.CheckPassiveWeapon(passiveData.Weapon)) {
                return false;
            }

            if (false == checker.CheckConditionOwnerStack(owner)) {
                return false;
            }

            if (false == checker.CheckConditionOwnerBuff(owner)) {
                return false;
            }

            // True rejects here.
            if (checker.CheckIgnoreOwnerBuff(owner)) {
                return false;
            }

            if (false == checker.CheckConditional()) {
                return false;
            }

            // Only checked once all earlier conditions hold.
            if (false == entity.CheckCharge()) {
                return false;
            }

            return true;
        }

        public override void Execute() {
            if (null != entity) {
                entity.Execute();
            }
            base.Execute();
        }

        public override void ReverseExecute() {
            if (null != entity) {
                entity.ReverseExecute();
            }
        }
    }
}
