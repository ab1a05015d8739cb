/*
 * Fires a passive whenever the PLAYER_CHARACTER_BUFF_REMOVED event reports a buff id. Its checks
 * differ from the animation triggers: the conditional is evaluated against the owner's vital, and
 * there is no owner stack check. On success the owner is passed to the entity as the target; on
 * failure ReverseExecute runs if passiveData.UseReverseExecute is set.
 */
using ObmeRix.Data;

namespace ObmeRix.Passive {

    public class OnPlayerCharacterBuffRemoved : PassiveTriggerReceiver {

        public override void Register() {
            base.Register();
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        public override void Unregister() {
            base.Unregister();
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        private void OnGlobalEvent(int buffTID) {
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

            // Evaluated first, so a failing owner-vital condition stops before the weapon and buff
            // checks.
            if (false == checker.CheckConditional(owner.MyVital)) {
                return false;
            }

            if (false == checker.CheckPassiveWeapon(passiveData.Weapon)) {
                return false;
            }

            if (false == checker.CheckConditionOwnerBuff(owner)) {
                return false;
            }

            if (checker.CheckIgnoreOwnerBuff(owner)) {
                return false;
            }

            if (false == entity.CheckCharge()) {
                return false;
            }

            return true;
        }

        public override void Execute() {
            if (null != entity) {
                // The owner itself is handed to the entity as the target.
                entity.Execute(owner);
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
