/*
 * Shows the current stage's name when a stage starts. On STAGE_STARTED it looks up the stage asset
 * and stops if that asset's data turns the name off. Otherwise it sets the name text and plays the
 * Enable animation.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI {
    public class UIStageName : XBehaviour {

        public XAnimator Animator;
        public UCBaseText StageNameText;

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        private void OnStageStarted() {
            StageNames stageName = GameApp.data.stage.CurrentStageName;
            StageAsset asset = AssetManager.GetStageAsset(stageName);

            // A missing asset does not block the name; only an asset whose ShowStageName is false
            // does.
            if (asset != null) {
                // 만약 스테이지 이름을 표시하지 않아야 하는 설정이라면
                if (!asset.Data.ShowStageName) {
                    return;
                }
            }

            string stageNameString = StringGetter.GetStageName(stageName);

            // A null or empty name leaves the previous text in place and plays no animation.
            if (!string.IsNullOrEmpty(stageNameString)) {
                if (StageNameText != null) {
                    StageNameText.SetText(stageNameString);
                }

                if (Animator != null) {
                    Animator.Play("Enable");
                }
            }
        }
    }
}
