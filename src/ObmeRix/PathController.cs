/*
 * Moves the owning Character along an array of waypoint transforms from a coroutine, writing its
 * position directly each frame, or jumping straight to each point when teleport is set or the
 * speed is not positive. StartMove cancels any running move. It then either calls the completion
 * callback at once, when there is no owner or no points, or stores the callback and starts the
 * coroutine. IsMoving is true while the coroutine handle is held. At the end the coroutine clears
 * its own state before invoking the callback, and StopMove drops the callback without calling it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// 경로 이동
    /// 
    /// 소유자의 위치를 경로 점(Waypoints)을 따라 직접 옮깁니다. (물리 이동이 아닌 위치 갱신, UseTeleport이면 순간이동)
    /// </summary>
    public class PathController : XBehaviour
    {
        public Character Owner;
        public Transform[] Waypoints;
        public float MoveSpeed = 5f;
        public bool UseTeleport;                    // 경로 점으로 바로 이동

        private const float ARRIVE_DISTANCE = 0.01f;

        private Coroutine _moveCoroutine;
        private UnityAction _onCompleted;

        public bool IsMoving
        {
            get { return _moveCoroutine != null; }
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

        /// <summary>
        /// 경로 이동을 시작합니다. 마지막 점에 도착하면 onCompleted를 호출합니다.
        /// </summary>
        public void StartMove(UnityAction onCompleted)
        {
            // Stopping first discards any previous callback, so a restarted move never fires the
            // old one.
            StopMove();

            if (Owner == null || Waypoints == null || Waypoints.Length == 0)
            {
                // With nothing to walk, the callback fires synchronously and IsMoving stays false,
                // which callers can check right after StartMove returns.
                if (onCompleted != null)
                {
                    onCompleted.Invoke();
                }
                return;
            }

            _onCompleted = onCompleted;
            _moveCoroutine = StartXCoroutine(ProcessMove());
        }

        public void StopMove()
        {
            StopXCoroutine(ref _moveCoroutine);
            _onCompleted = null;
        }

        private IEnumerator ProcessMove()
        {
            // Waiting one frame means no waypoint is applied and no callback runs inside
            // StartMove, so IsMoving reads true on return even if every waypoint is null.
            yield return null;

            for (int i = 0; i < Waypoints.Length; i++)
            {
                // Null entries are passed over without spending a frame.
                if (Waypoints[i] == null)
                {
                    continue;
                }

                Vector3 target = Waypoints[i].position;
                if (UseTeleport || MoveSpeed <= 0f)
                {
                    Owner.position = target;
                    yield return null;
                    continue;
                }

                while (true)
                {
                    Vector3 offset = target - Owner.position;
                    float distance = offset.magnitude;
                    float step = MoveSpeed * Time.deltaTime;
                    // Snapping when this frame's step reaches the target avoids overshooting. For
                    // example, speed 5 and deltaTime 0.02 give a step of 0.1; at a distance of
                    // 0.08 the owner lands on the point and the loop breaks without yielding, so
                    // the next waypoint starts in the same frame.
                    if (distance <= ARRIVE_DISTANCE || distance <= step)
                    {
                        Owner.position = target;
                        break;
                    }

                    // Scaling the offset by step/distance moves exactly step units toward the
                    // target.
                    Owner.position = Owner.position + offset * (step / distance);
                    yield return null;
                }
            }

            // Fields are cleared before the callback runs, so the callback may call StartMove
            // again without its new state being wiped afterwards.
            UnityAction onCompleted = _onCompleted;
            _moveCoroutine = null;
            _onCompleted = null;

            if (onCompleted != null)
            {
                onCompleted.Invoke();
            }
        }
    }
}
