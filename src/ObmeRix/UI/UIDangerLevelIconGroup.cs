/*
 * Keeps a row of risk level icons in step with the stage risk level: icons 1 through RiskLevel are
 * activated and the rest deactivated. Icons are numbered from 1 in the order
 * GetComponentsInChildren returns them. Stage start events only refresh the row. Risk level and
 * minimum-level changes refresh it and then punch the icon at the current level.
 */
namespace ObmeRix.UI {
    public class UIDangerLevelIconGroup : XBehaviour {
        public UIDangerLevelIcon[] Icons;

        public override void AutoGetComponents() {
            Icons = GetComponentsInChildren<UIDangerLevelIcon>();
        }

        public override void AutoSetting() {
            if (Icons != null) {
                for (int i = 0; i < Icons.Length; i++) {
                    // Numbering starts at 1, so the icon at index i stands for level i + 1.
                    Icons[i].SetNumber(i + 1);
                }

                // Shows level 1 as the initial state until a stage event supplies the real risk
                // level.
                RefreshIcons(1);
            }
        }

        #region GlobalEvent

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.STAGE_FIRST_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_UP, OnRiskLevelChanged);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnRiskLevelChanged);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_MIN_LEVEL_UP, OnRiskLevelChanged);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_MIN_LEVEL_DOWN, OnRiskLevelChanged);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.STAGE_FIRST_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_UP, OnRiskLevelChanged);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnRiskLevelChanged);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_MIN_LEVEL_UP, OnRiskLevelChanged);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_MIN_LEVEL_DOWN, OnRiskLevelChanged);
        }

        private void OnStageStarted() {
            RefreshIcons(GameApp.data.stage.RiskLevel);
        }

        private void OnRiskLevelChanged() {
            RefreshIcons(GameApp.data.stage.RiskLevel);
            StartBlinkRiskLevelIcon(GameApp.data.stage.RiskLevel);
        }

        private void StartBlinkRiskLevelIcon(int riskLevel) {
            // Example: RiskLevel 3 with 5 icons punches Icons[2]. A level of 0, or one above the
            // icon count, is skipped. A change to the minimum level also punches the icon at the
            // current level.
            if (riskLevel > 0 && Icons.Length >= riskLevel) {
                if (Icons[riskLevel - 1] != null) {
                    Icons[riskLevel - 1].StartIconEffect();
                }
            }
        }

        #endregion GlobalEvent

        /// <summary>
        /// Example: dangerLevel 2 with 4 icons activates indices 0 and 1 and deactivates 2 and 3; a
        /// dangerLevel of 0 deactivates all of them. An activated icon can still show as locked,
        /// depending on RiskMinLevel.
        /// </summary>
        public void RefreshIcons(int dangerLevel) {
            for (int i = 0; i < Icons.Length; i++) {
                if (i < dangerLevel) {
                    Icons[i].Activate();
                }
                else {
                    Icons[i].Deactivate();
                }
            }
        }
    }
} // end namespace ObmeRix.UI
