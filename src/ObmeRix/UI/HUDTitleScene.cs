/*
 * Handles title-screen menu input. Up, down and decide go to a toggle group, and the menu entries
 * call the public methods here to open the save-slot or settings dialog, cycle the language,
 * change scene, quit or open an external page. LateUpdate reads input only while it is not blocked
 * and no choice is decided. Opening a dialog blocks input, and that dialog's close callback
 * unblocks it. Closing the save-slot dialog also changes the scene.
 */
using UnityEngine;

namespace ObmeRix.UI {
    public class HUDTitleScene : XInputUIModule {

        public GameTitleScene Scene;
        public UIToggleGroup ToggleGroup;

        public override void AutoGetComponents() {
            // Scene is the first GameTitleScene found among the loaded objects, not necessarily a
            // parent of this one.
            Scene = FindObjectOfType<GameTitleScene>();
            ToggleGroup = GetComponentInChildren<UIToggleGroup>();
        }

        public override void Activate() {
            base.Activate();

            // ❗게임 시작후(Play나 Continue를 선택한 이력이 있는 경우) 다른씬을 다녀온 다음
            // 타이틀씬으로 돌아온 경우 커서를 마지막 위치(선택한 위치)로 이동시킨다.

            if (ToggleGroup != null) {
                // _selectedIndex comes from the base class and puts the cursor back on the last
                // chosen entry.
                ToggleGroup.Select(_selectedIndex);
            }
        }

        protected void LateUpdate() {
            // Once ChangeSceneWithDelay sets _isDecided, input is no longer read, so a second
            // decide cannot start another scene change.
            if (InputBlock || _isDecided) {
                return;
            }

            UpdateInput();
        }

        protected override void MoveUp() {
            ToggleGroup.MoveUp();
        }

        protected override void MoveDown() {
            ToggleGroup.MoveDown();
        }

        protected override void Decide() {
            base.Decide();
            ToggleGroup.Decide();
        }

        public void OpenDialogSelectSaveSlot() {
            // Does nothing while any dialog is open, so a second open request is ignored.
            if (DialogManager.Instance.OpenedDialog == null) {
                XDialog dialog = DialogManager.Instance.Get(DialogNames.SelectSaveSlot);

                if (dialog != null) {
                    // The dialog is opened before Setup gets its empty argument list. Earlier
                    // close callbacks are cleared first, so only this one stays attached.
                    object[] arguments = new object[] { };
                    dialog.Open();
                    dialog.Setup(arguments);
                    dialog.ResetClosedCallback();
                    dialog.SetClosedCallback(OnClosedDialogSelectSaveSlot);
                    SetInputBlock(true);
                }
            }
        }

        private void OnClosedDialogSelectSaveSlot() {
            // Cancels the toggle group's choice and then leaves at once. This scene change uses no
            // delay and does not set _isDecided.
            ToggleGroup.Cancel();
            ChangeScene();
            SetInputBlock(false);
        }

        public void OpenDialogSetting() {
            if (DialogManager.Instance.OpenedDialog == null) {
                XDialog dialog = DialogManager.Instance.Get(DialogNames.Setting);

                if (dialog != null) {
                    object[] arguments = new object[] { };
                    dialog.Open();
                    dialog.Setup(arguments);
                    dialog.ResetClosedCallback();
                    dialog.SetClosedCallback(OnClosedDialogSetting);
                    SetInputBlock(true);
                }
            }
        }

        private void OnClosedDialogSetting() {
            ToggleGroup.Cancel();
            SetInputBlock(false);
        }

        public void ChangeLanguage() {
            GameApp.data.setting.NextLanguage();
        }

        public void ChangeScene() {
            Scene.ChangeSceneWithDelay(0.0f);
        }

        /// <summary>
        /// _isDecided is set first, so LateUpdate reads no input during the delay.
        /// </summary>
        public void ChangeSceneWithDelay(float delay) {
            _isDecided = true;
            Scene.ChangeSceneWithDelay(delay);
        }

        public void GameQuit() {
            Scene.GameQuit();
        }

        /// <summary>
        /// Each of these opens a fixed external page through Application.OpenURL.
        /// </summary>
        public void GoToSteam() {
            Application.OpenURL("https://store.example/app/game");
        }
        public void GoToKickStarter() {
            Application.OpenURL("https://crowdfunding.example/projects/game");
        }
        public void GoToFeedback() {
            Application.OpenURL("https://forms.example/feedback");
        }
    }
}
