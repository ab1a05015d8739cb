/*
 * Starts a camera offset transition from FromOffset to ToOffset over Duration when activated, and
 * restores the manager's default offset on Deactivate. Execute and Release do nothing, so only
 * Activate starts the transition.
 */
namespace ObmeRix {
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCameraOffset : XBehaviour, IEntity {
        public Vector2 FromOffset;
        public Vector2 ToOffset;
        public float Duration;

        public void OnLoadData() { }

        public void Activate() {
            Apply();
        }

        public void Deactivate() {
            if (XCameraManager.Instance != null) {
                XCameraManager.Instance.ApplyDefaultOffset();
            }
        }

        public void Apply() {
            if (XCameraManager.Instance != null) {

                XCameraManager.Instance.StartApplyOffset(FromOffset, ToOffset, Duration);
            }
        }

        public void Execute() { }

        public void Release() { }
    }
}
