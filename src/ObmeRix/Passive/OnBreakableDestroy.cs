/*
 * Fires a passive at a destroyed breakable, using the Transform that the BREAKABLE_DESTROY event
 * supplies. The handler stores the Transform in targetTransform before TryExecute runs the
 * owner-side checks; none of those checks read the Transform. On success Execute resets the
 * entity's custom reference value and passes it the Transform's world position.
 */
using UnityEngine;

namespace ObmeRix.Passive {

    public class OnBreakableDestroy : PassiveTriggerReceiver {

        #region 변수

        /// <summary>
        /// Last Transform received; kept across events and read only by Execute.
        /// </summary>
        private Transform targetTransform;

        #endregion

        public override void Register() {
            base.Register();
            GlobalEvent<Transform>.Register(GlobalEventType.BREAKABLE_DESTROY, OnGlobalEvent);
        }

        public override void Unregister() {
            base.Unregister();
            GlobalEvent<Transform>.Unregister(GlobalEventType.BREAKABLE_DESTROY, OnGlobalEvent);
        }

        private void OnGlobalEvent(Transform targetTransform) {
            this.targetTransform = targetTransform;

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

            if (checker.CheckIgnoreOwnerBuff(owner)) {
                return false;
            }

            if (false == checker.CheckConditional()) {
                return false;
            }

            if (false == entity.CheckCharge()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 액션 실행
        /// </summary>
        public override void Execute() {
            if (null != entity) {
                // The reset happens even when targetTransform is null and no position is sent.
                entity.SetCustomReferenceValue(0);

                // Unity's overloaded equality treats a destroyed object as null, so a Transform
                // destroyed since the event arrived skips the call.
                if (null != targetTransform) {
                    entity.Execute(targetTransform.position);
                }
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
