/*
 * Pushes one set of camera boundaries, Info, to the camera manager, either at once or after
 * DelayTime seconds. Activate and Execute follow the same zero-or-delay rule, while Deactivate and
 * Release leave the boundaries as they are.
 */
namespace ObmeRix {
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCameraBoundary : XBehaviour, IEntity {
        public float DelayTime;
        public CameraBoundaryInfo Info;

        public override void AutoNaming() { }

        public void OnLoadData() { }

        public void Activate() {
            if (DelayTime.IsZero()) {
                Apply();
            } else {
                CoroutineNextTimer(DelayTime, Apply);
            }
        }

        public void Deactivate() { }

        public void Apply() {
            if (XCameraManager.Instance != null) {
                XCameraManager.Instance.SetBoundaries(Info);
            }
        }

        public void Execute() {
            if (DelayTime.IsZero()) {
                Apply();
            } else {
                CoroutineEx.NextTimer(DelayTime, Apply);
            }
        }

        public void Release() { }
    }
}
