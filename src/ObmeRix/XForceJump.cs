using System;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 강제 점프 능력 정보입니다.
    /// 점프 명령 시 TryForceJump가 성공하면 Index 번째 점프 애니메이션이 재생되고,
    /// 강제 점프 애니메이션 이벤트에서 강제 이동(ForceJumpFV)으로 뛰어오릅니다.
    /// </summary>
    [Serializable]
    public class XForceJump
    {
        /// <summary>
        /// Index is passed to the animator, so it must match a jump state there.
        /// </summary>
        public int Index;                                   // 애니메이터 AttackOrder 파라미터 (점프 종류)
        public FVNames ForceJumpFV = FVNames.None;         // 강제 점프로 적용할 강제 이동
        public float CooldownTime;                          // 다시 사용하기까지의 시간

        private Character _owner;
        /// <summary>
        /// Starts at 0, so the first jump is available right away.
        /// </summary>
        private float _readyTime;

        public void SetOwner(Character owner)
        {
            _owner = owner;
        }

        public void ResetCooldown()
        {
            _readyTime = 0f;
        }

        public bool TryForceJump()
        {
            if (_owner == null || ForceJumpFV == FVNames.None)
            {
                return false;
            }

            // TryForceJump only checks. The cooldown starts in DoForceJump, when the jump actually
            // happens.
            if (Time.time < _readyTime)
            {
                return false;
            }

            return true;
        }

        public void DoForceJump()
        {
            if (_owner == null || ForceJumpFV == FVNames.None)
            {
                return;
            }

            var forceVelocity = new ForceVelocityMover();
            forceVelocity.SetOwner(_owner);
            forceVelocity.SetCaster(_owner);
            forceVelocity.SetUp(ForceJumpFV);
            _owner.SetForceVelocity(forceVelocity);

            // For example, CooldownTime 2 and a jump at 10s means TryForceJump fails until 12s.
            _readyTime = Time.time + CooldownTime;
        }
    }
}
