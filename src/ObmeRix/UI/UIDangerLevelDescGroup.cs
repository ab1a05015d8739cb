/*
 * Shows or hides the list of risk trait description rows. LateUpdate polls the UI command each
 * frame, and a dangerTrait command flips isShow through Switch. While any dialog is open, the rows
 * are hidden every frame. While the list is shown, risk level up and down events refresh each row.
 * After each show, the grid layout runs for one frame and is then switched off.
 */
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class UIDangerLevelDescGroup : XBehaviour {
        public UIDangerLevelDesc[] Descs;
        public GridLayoutGroup LayoutGroup;

        private UICommandInfo command;
        private bool isShow = false;

        public override void AutoGetComponents() {
            Descs = this.FindComponentsInChildren<UIDangerLevelDesc>("#Descriptions");
            LayoutGroup = GetComponentInChildren<GridLayoutGroup>();
        }

        /// <summary>
        /// Rows are numbered by index starting at 0, in the order FindComponentsInChildren returns
        /// them.
        /// </summary>
        public override void AutoSetting() {
            if (Descs != null) {
                for (int i = 0; i < Descs.Length; i++) {
                    Descs[i].SetNumber(i);
                    Descs[i].SetRedNumber();
                }
            }
        }

        /// <summary>
        /// The list always starts hidden, which matches the initial isShow value of false.
        /// </summary>
        protected override void OnStart() {
            base.OnStart();
            HideDescriptions();
        }

        #region GlobalEvent

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_UP, OnRiskLevelUp);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnRiskLevelDown);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_UP, OnRiskLevelUp);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnRiskLevelDown);
        }

        private void OnRiskLevelUp() {
            if (isShow) {
                ShowDescriptions();
            }
        }

        private void OnRiskLevelDown() {
            if (isShow) {
                ShowDescriptions();
            }
        }

        #endregion GlobalEvent

        private void LateUpdate() {
            // isShow is not changed here. After the dialog closes, the rows stay hidden until a
            // risk level event refreshes them or Switch runs.
            if (DialogManager.Instance.OpenedDialog != null) {
                HideDescriptions();
                return;
            }

            command = InputManager.GetUICommand();
            if (command.dangerTrait) {
                Switch();
                InputManager.ResetUICommand();
            }
        }

        /// <summary>
        /// Acts on the old state and then flips it: the first call shows the list and sets isShow
        /// to true.
        /// </summary>
        public void Switch() {
            if (isShow) {
                HideDescriptions();
            }
            else {
                ShowDescriptions();
            }

            isShow = !isShow;
        }

        public void ShowDescriptions() {
            if (Descs != null) {
                for (int i = 0; i < Descs.Length; i++) {
                    Descs[i].Refresh();
                }

                FlickerLayoutGroup();
            }
        }

        public void HideDescriptions() {
            if (Descs != null) {
                for (int i = 0; i < Descs.Length; i++) {
                    Descs[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Turns the GridLayoutGroup on so it arranges the rows that are now active, then turns it
        /// off on the next frame, which holds the positions fixed until the next show.
        /// </summary>
        private void FlickerLayoutGroup() {
            if (LayoutGroup != null) {
                LayoutGroup.enabled = true;
                CoroutineNextFrame(() => {
                    LayoutGroup.enabled = false;
                });
            }
        }
    }
} // end namespace ObmeRix.UI
