using System;

namespace ObmeRix
{
    /// <summary>
    /// 대시 능력 정보입니다.
    /// 대시 애니메이션 이벤트에서 강제 이동(DashFV)과 대시 버프(DashBuff)를 적용하고, 롤백 이벤트에서 되돌립니다.
    /// </summary>
    [Serializable]
    public class XDash
    {
        /// <summary>
        /// Leave as None to make DoDash and DoDashRollback do nothing.
        /// </summary>
        public FVNames DashFV = FVNames.None;          // 대시로 적용할 강제 이동
        public BuffNames DashBuff = BuffNames.None;    // 대시 중 적용할 버프

        private Character _owner;

        public void SetOwner(Character owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// 대시 이동 (강제 이동)
        /// </summary>
        public void DoDash()
        {
            // A new mover is built on every call, so each dash starts a fresh forced movement for
            // the owner.
            if (_owner == null || DashFV == FVNames.None)
            {
                return;
            }

            var forceVelocity = new ForceVelocityMover();
            forceVelocity.SetOwner(_owner);
            forceVelocity.SetCaster(_owner);
            forceVelocity.SetUp(DashFV);
            _owner.SetForceVelocity(forceVelocity);
        }

        /// <summary>
        /// 대시 상태 적용 (버프)
        /// </summary>
        public void ApplyDash()
        {
            if (_owner == null || _owner.buffSystem == null || DashBuff == BuffNames.None)
            {
                return;
            }

            _owner.buffSystem.Insert(DashBuff);
        }

        /// <summary>
        /// 대시 이동을 멈춥니다.
        /// </summary>
        public void DoDashRollback()
        {
            if (_owner == null || DashFV == FVNames.None)
            {
                return;
            }

            // Rollback goes by the FV name rather than the mover instance, so it can stop the dash
            // from any call.
            _owner.ResetForceVelocity(DashFV);
        }

        /// <summary>
        /// 대시 상태를 해제합니다.
        /// </summary>
        public void ApplyDashRollback()
        {
            if (_owner == null || _owner.buffSystem == null || DashBuff == BuffNames.None)
            {
                return;
            }

            // Removal only runs when the buff is present, so calling rollback twice or before
            // ApplyDash is harmless.
            if (_owner.buffSystem.ContainsKey(DashBuff))
            {
                _owner.buffSystem.Remove(DashBuff);
            }
        }
    }
}
