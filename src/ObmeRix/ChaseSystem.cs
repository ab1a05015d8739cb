using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 추격 시스템
    /// 
    /// 소유자가 타겟(TargetVital)을 향해 땅 위로 추격합니다. 타겟과 충분히 가까워지거나 추격 시간이 지나면 멈춥니다.
    /// </summary>
    public class ChaseSystem : XBehaviour
    {
        public Character Owner;
        public float ChaseDistance = 1f;        // 이 거리 안으로 들어오면 추격 완료
        public float ChaseMaxTime = 3f;         // 추격을 포기하는 시간 (0: 제한 없음)

        private float _chaseTime;
        private bool _isChasing;

        public bool IsChasing
        {
            get { return _isChasing; }
        }

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        public void ResetValues()
        {
            _chaseTime = 0f;
            _isChasing = false;
        }

        /// <summary>
        /// 추격을 계속할지 확인하고, 계속한다면 이번 프레임의 가로 방향 입력(-1, 1)을 반환합니다. 추격이 끝나면 0을 반환합니다.
        /// </summary>
        public float UpdateChase(float deltaTime)
        {
            // A missing owner, a missing target or a dead target ends the chase and clears the
            // timer, so the next chase starts again from zero.
            if (Owner == null || Owner.TargetVital == null || Owner.TargetVital.CheckDied())
            {
                ResetValues();
                return 0f;
            }

            float distanceX = Owner.TargetVital.position.x - Owner.position.x;
            if (Mathf.Abs(distanceX) <= ChaseDistance)
            {
                ResetValues();
                return 0f;
            }

            // A ChaseMaxTime of 0 or less means no time limit. The timer is checked before it
            // advances, so the frame that reaches the limit still returns a direction.
            if (ChaseMaxTime > 0f && _chaseTime >= ChaseMaxTime)
            {
                ResetValues();
                return 0f;
            }

            _isChasing = true;
            _chaseTime += deltaTime;
            return Mathf.Sign(distanceX);
        }
    }
}
