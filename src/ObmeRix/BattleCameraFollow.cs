/*
 * Points the main camera at Target, or back at the player when Target is unset, using
 * FollowSmoothness, and can undo that after a set time. Activate applies the follow now or after
 * DelayTime, and with UseAutoDeactivate it also starts a separate timer that calls Deactivate.
 * Deactivate then removes the target or hands following back to the player, and fires
 * OnDeactivatedCallback.
 */
namespace ObmeRix {
    using System.Collections;
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCameraFollow : XBehaviour, IEntity {
        public Vector2 FollowSmoothness;
        public float DelayTime;
        public Transform Target;
        public bool UseFollowOnStart;
        public bool UseOneTarget;
        public bool UseAutoDeactivate;
        public bool UseRemoveDeactive;
        public float FollowDuration;
        public XEvent OnDeactivatedCallback;

        public override void AutoNaming() {
            if (Target != null) { }
        }

        public void OnLoadData() { }

        protected override void OnStart() {
            base.OnStart();

            if (UseFollowOnStart) {
                Activate();
            }
        }

        public void Activate() {
            if (DelayTime > 0.0f) {
                StartXCoroutine(ProcessApplyWithDelayTime());
            } else {
                Apply();
            }

            // The auto-deactivate timer starts here, alongside any delayed Apply, so both are
            // measured from Activate: DelayTime 1 and FollowDuration 3 give a follow from 1s to
            // 3s.
            if (UseAutoDeactivate) {
                StartXCoroutine(ProcessAutoDeactivate());
            }
        }

        public void Deactivate() {
            if (XMainCamera.Instance != null) {
                if (UseRemoveDeactive) {
                    XMainCamera.Instance.RemoveFollowTarget(Target);
                } else {
                    XMainCamera.Instance.PlayerFollowTarget();
                }

                // Smoothness is reset only when a non-zero value was configured, because Apply
                // always passes FollowSmoothness to the camera.
                if (!FollowSmoothness.IsZero()) {
                    XMainCamera.Instance.ResetFollowSmoothness();
                }
            }

            if (UseAutoDeactivate && OnDeactivatedCallback != null) {
                OnDeactivatedCallback.Invoke();
            }
        }

        public void Apply() {
            if (XMainCamera.Instance != null) {
                if (Target != null) {
                    // UseOneTarget drops every existing follow target first, so Target becomes the
                    // only one.
                    if (UseOneTarget) {
                        XMainCamera.Instance.ClearFollowTarget();
                    }
                    XMainCamera.Instance.AddFollowTarget(Target);
                } else {
                    XMainCamera.Instance.PlayerFollowTarget();
                }
                XMainCamera.Instance.SetFollowSmoothness(FollowSmoothness);
            }
        }

        public void Execute() { }

        public void Release() { }

        private IEnumerator ProcessAutoDeactivate() {
            // When FollowDuration is zero or below, Deactivate runs on the coroutine's first step
            // without waiting.
            if (FollowDuration > 0.0f) {
                yield return new WaitForSeconds(FollowDuration);
            }
            Deactivate();
        }

        private IEnumerator ProcessApplyWithDelayTime() {
            yield return new WaitForSeconds(DelayTime);
            Apply();
        }
    }
}
