/*
 * Gates a passive's activation behind an ordered chain of checks and then runs its entity. It
 * subscribes to no global event, so its checks run only when a caller invokes TryExecute, with
 * Execute intended to follow only after TryExecute returns true.
 */
using ObmeRix.Data;

namespace ObmeRix.Passive {

    public class OnActivated : PassiveTriggerReceiver {

        public override bool TryExecute() {
            if (false == base.TryExecute()) {
                return false;
            }

            #region Check

            if (false == checker.CheckPassiveWeapon(passiveData.Weapon)) {
                return false;
            }

            if (false == checker.CheckConditionOwnerStack(owner)) {
                return false;
            }

            if (false == checker.CheckConditionOwnerBuff(owner)) {
                return false;
            }

            // Inverted test: a true result from the ignore-buff check blocks activation, unlike
            // the checks around it.
            if (checker.CheckIgnoreOwnerBuff(owner)) {
                return false;
            }

            if (false == checker.CheckConditional()) {
                return false;
            }

            if (false == entity.CheckCharge()) {
                return false;
            }

            #endregion

            return true;
        }

        public override void Execute() {
            if (null != entity) {
                entity.Execute();
            }
            // base.Execute runs even when entity is null.
            base.Execute();
        }

        public override void ReverseExecute() {
            if (null != entity) {
                entity.ReverseExecute();
            }
        }
    }
}
