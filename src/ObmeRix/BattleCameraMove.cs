/*
 * Moves the main camera vertically to TargetCameraPosition.y over Duration, optionally after
 * DelayTime, and puts it back with ResetPosition on Deactivate.
 */
namespace ObmeRix {
    using System.Collections;
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCameraMove : XBehaviour, IEntity {
        public Vector3 TargetCameraPosition;
        public float Duration;
        public float DelayTime;

        public void OnLoadData() { }

        public void Activate() {
            Apply();
        }

        public void Deactivate() {
            XMainCamera.Instance.ResetPosition();
        }

        public void Apply() {
            if (DelayTime > 0) {
                StartXCoroutine(ProcessMove());
            } else {
                Move();
            }
        }

        public void Execute() {
            Apply();
        }

        public void Release() {
            // None
        }

        /// <summary>
        /// Only the y component of TargetCameraPosition is used; x and z are ignored.
        /// </summary>
        private void Move() {
            XMainCamera.Instance.MoveY(TargetCameraPosition.y, Duration);
        }

        private IEnumerator ProcessMove() {
            // Repeats the DelayTime check from Apply, so the coroutine also moves at once if it is
            // started with no delay.
            if (DelayTime > 0) {
                yield return new WaitForSeconds(DelayTime);
            }
            Move();
        }
    }
}
