/*
 * Sets the camera zoom to TargetCameraSize with Smoothness on activation, immediately or after
 * DelayTime. On Deactivate it either resets the zoom or zooms to a second size. Every zoom first
 * tells the manager whether the size is an orthographic size or a multiplier, then notifies it
 * through ExternEnteredRewardZoomTrigger.
 */
namespace ObmeRix {
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCameraZoom : XBehaviour, IEntity {
        public bool UseSizeAsOrthographic;
        public bool UseZoomOnStart;
        public float DelayTime;
        public float TargetCameraSize;
        public float TargetCameraSizeOnDeactive;
        public float SmoothnessOnDeactive;

        public float Smoothness = 1.0f;

        public override void AutoNaming() { }

        protected override void OnStart() {
            base.OnStart();

            if (UseZoomOnStart) {
                Activate();
            }
        }

        public void OnLoadData() { }

        public void Activate() {
            if (DelayTime.IsZero()) {
                Apply();
            } else {
                CoroutineNextTimer(DelayTime, Apply);
            }
        }

        public void Deactivate() {
            if (TargetCameraSizeOnDeactive.IsZero()) {
                XCameraManager.Instance.ResetZoom();
                XCameraManager.Instance.ExternEnteredRewardZoomTrigger();
            } else {
                // A zero SmoothnessOnDeactive falls back to Smoothness, and the fallback is
                // written into the field, so later deactivations reuse it.
                if (SmoothnessOnDeactive.IsZero()) {
                    SmoothnessOnDeactive = Smoothness;
                }
                Zoom(TargetCameraSizeOnDeactive, SmoothnessOnDeactive);
            }
        }

        public void Apply() {
            Zoom(TargetCameraSize, Smoothness);
        }

        public void Execute() {
            if (DelayTime.IsZero()) {
                Apply();
            } else {
                CoroutineNextTimer(DelayTime, Apply);
            }
        }

        public void Release() { }

        private void Zoom(float targetCameraSize, float smoothness) {
            // The flag is inverted: with UseSizeAsOrthographic false, true is passed here, so a
            // size such as 1.5 is handed to SetZoom as a multiplier.
            XCameraManager.Instance.SetZoomSizeAsMultiplier(!UseSizeAsOrthographic);
            XCameraManager.Instance.SetZoom(targetCameraSize, smoothness);
            XCameraManager.Instance.ExternEnteredRewardZoomTrigger();
        }
    }
}
