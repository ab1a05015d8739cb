/*
 * Tracks how many air jumps and air attacks a character has left, and holds its dash and
 * force-jump parts. Callers pair a Try check with the matching Do call: the Try methods only read
 * the counters, and each Do spends one use. FixedUpdate refills the counters once the owner is on
 * the ground and not rising, and so does a dive attack that lands. Initialize, run at spawn,
 * passes the owner to the dash and the force jump and clears all counters.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 캐릭터의 이동 능력: 공중 점프, 공중 공격, 다이브 공격, 강제 점프, 대시
    /// 공중 점프와 공중 공격은 땅에 닿기 전까지 정해진 횟수만 사용할 수 있습니다.
    /// </summary>
    public class AbilitySystem : XBehaviour
    {
        public Character Owner;

        [Header("== Air ==")]
        public int AirJumpMaxCount = 1;         // 땅에 닿기 전까지 공중 점프 횟수
        public int AirAttackMaxCount = 1;       // 땅에 닿기 전까지 공중 공격 횟수

        [Header("== Dive ==")]
        public float DiveSpeed = 30f;           // 다이브 공격의 낙하 속도

        [Header("== Dash / Force Jump ==")]
        public XDash Dash;
        public XForceJump ForceJump;

        private int _airJumpCount;
        private int _airAttackCount;
        private bool _isDiveAttack;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // This repeats the lookup for the case where AutoGetComponents did not fill Owner.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        private void FixedUpdate()
        {
            // If there is no owner or collision controller, the counters are never refilled here.
            if (Owner == null || Owner.collisionController == null)
            {
                return;
            }

            // 땅에 닿으면 공중 능력의 횟수를 되돌립니다.
            if (Owner.collisionController.IsGrounded && Owner.physicsController != null && Owner.physicsController.Velocity.y <= 0f)
            {
                // The counters refill only while grounded with vertical speed at or below zero. If
                // the character still touches the ground but is moving up (y > 0), the counters
                // are kept. Without a physicsController, no refill happens.
                _airJumpCount = 0;
                _airAttackCount = 0;
            }
        }

        /// <summary>
        /// 대시, 강제 점프의 강제 이동 데이터를 확인합니다. 데이터가 없는 능력은 사용하지 않습니다.
        /// </summary>
        public override void LoadData()
        {
            // The force-velocity data is looked up by the enum's int value. On a miss, the error
            // is logged and DashFV is set to None, so later LoadData calls skip this check.
            if (Dash != null && Dash.DashFV != FVNames.None)
            {
                if (Data.JsonDataManager.FindForceVelocityDataClone(BitConvert.Enum32ToInt(Dash.DashFV)) == null)
                {
                    Log.Error("대시의 강제 이동 데이터를 찾을 수 없습니다. {0}, {1}", Dash.DashFV, this.GetHierarchyPath());
                    Dash.DashFV = FVNames.None;
                }
            }

            if (ForceJump != null && ForceJump.ForceJumpFV != FVNames.None)
            {
                if (Data.JsonDataManager.FindForceVelocityDataClone(BitConvert.Enum32ToInt(ForceJump.ForceJumpFV)) == null)
                {
                    Log.Error("강제 점프의 강제 이동 데이터를 찾을 수 없습니다. {0}, {1}", ForceJump.ForceJumpFV, this.GetHierarchyPath());
                    ForceJump.ForceJumpFV = FVNames.None;
                }
            }
        }

        /// <summary>
        /// 캐릭터가 스폰될 때
        /// </summary>
        public void Initialize()
        {
            // This looks up the owner again, so spawning still binds an owner if OnInit has not
            // run yet.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (Dash != null)
            {
                Dash.SetOwner(Owner);
            }

            if (ForceJump != null)
            {
                ForceJump.SetOwner(Owner);
                // Only the force jump has its cooldown reset at spawn. The dash is given its owner
                // and nothing else.
                ForceJump.ResetCooldown();
            }

            ResetValues();
        }

        public void ResetValues()
        {
            _airJumpCount = 0;
            _airAttackCount = 0;
            _isDiveAttack = false;
        }

        #region Air Jump

        public bool TryAirJump()
        {
            // A flying owner can never air jump, whatever the counter says.
            if (Owner != null && Owner.IsFlying)
            {
                return false;
            }
            // For example, with AirJumpMaxCount 1, a count of 0 gives true. After DoAirJump the
            // count is 1, and this returns false until a refill. A max of 0 or less never allows
            // an air jump.
            return _airJumpCount < AirJumpMaxCount;
        }

        public void DoAirJump()
        {
            ++_airJumpCount;
        }

        #endregion Air Jump

        #region Air Attack

        public bool TryAirAttack()
        {
            // This uses the same rule as the air jump but has no flying check.
            return _airAttackCount < AirAttackMaxCount;
        }

        public void DoAirAttack()
        {
            ++_airAttackCount;
        }

        #endregion Air Attack

        #region Dive Attack

        /// <summary>
        /// 다이브 공격 시작 동작이 끝나면 아래로 빠르게 떨어집니다.
        /// </summary>
        public void DoDiveAttack()
        {
            _isDiveAttack = true;

            if (Owner != null && Owner.physicsController != null)
            {
                // Horizontal speed is dropped. With a DiveSpeed of 30, the velocity becomes (0,
                // -30, 0).
                Owner.physicsController.Velocity = new Vector3(0f, -DiveSpeed, 0f);
            }
        }

        /// <summary>
        /// 다이브 공격이 땅에 닿았을 때. 낙하를 멈추고 착지한 것으로 처리합니다.
        /// </summary>
        public void EffectDiveAttack()
        {
            // This does nothing unless DoDiveAttack set the flag. The flag stays true afterwards
            // and is cleared only by ResetDiveAttack or ResetValues.
            if (_isDiveAttack == false)
            {
                return;
            }

            if (Owner != null && Owner.physicsController != null)
            {
                Owner.physicsController.ResetVelocity();
            }

            // A landed dive refills both counters at once, without waiting for FixedUpdate's
            // ground check.
            _airJumpCount = 0;
            _airAttackCount = 0;
        }

        public void ResetDiveAttack()
        {
            _isDiveAttack = false;
        }

        #endregion Dive Attack

        #region Force Jump

        public bool TryForceJump()
        {
            if (ForceJump == null)
            {
                return false;
            }
            // With no ForceJump this returns false. Otherwise the answer comes from ForceJump,
            // whose cooldown Initialize resets.
            return ForceJump.TryForceJump();
        }

        #endregion Force Jump
    }
}
