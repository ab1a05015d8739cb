/*
 * Runs the pause menu: a toggle group of choices plus three sub-panels for input, settings and
 * display. Open resets the selection to the first toggle and hides all three panels. While the
 * dialog itself is unblocked, LateUpdate lets it read input, and up, down and decide go to the
 * toggle group. Each Activate method blocks the dialog and activates exactly one panel, so
 * LateUpdate then forwards input to the first unblocked panel. A panel returns control by
 * unblocking the dialog and calling CancelToggleGroup. GameGiveUp and GameQuit close the dialog
 * and send a global scene command.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogPause : XDialog
    {
        public override DialogNames DialogName { get { return DialogNames.Pause; } }

        public UIToggleGroup ToggleGroup;
        public UCInputControl InputControl;
        public UCSettingControl SettingControl;
        public UCDisplayControl DisplayControl;

        private bool m_isQuit;

        public override void Activate()
        {
            base.Activate();
        }

        public override void Open()
        {
            base.Open();

            // Every opening starts on the first toggle, whatever was chosen last time.
            _selectedIndex = 0;

            if (ToggleGroup != null)
            {
                ToggleGroup.Select(_selectedIndex);
            }

            if (InputControl != null)
            {
                InputControl.Deactivate();
            }

            if (SettingControl != null)
            {
                SettingControl.Deactivate();
            }

            if (DisplayControl != null)
            {
                DisplayControl.Deactivate();
            }
        }

        protected void LateUpdate()
        {
            if (InputBlock)
            {
                // Panels are checked in a fixed order: input, then settings, then display.
                if (InputControl.InputBlock == false)
                {
                    InputControl.UpdateInput();
                    return;
                }

                if (SettingControl.InputBlock == false)
                {
                    SettingControl.UpdateInput();
                    return;
                }

                if (DisplayControl.InputBlock == false)
                {
                    DisplayControl.UpdateInput();
                }

                // If every panel is blocked, nothing reads input this frame and the dialog stays
                // blocked.
                return;
            }

            UpdateInput();
        }

        protected override void MoveUp()
        {
            // Movement is handled by the toggle group; _selectedIndex is not changed here.
            ToggleGroup.MoveUp();
        }

        protected override void MoveDown()
        {
            ToggleGroup.MoveDown();
        }

        protected override void OnMove()
        {
        }

        protected override void Decide()
        {
            base.Decide();

            ToggleGroup.Decide();
        }

        /// <summary>
        /// Called from a sub-panel as it returns control, for example
        /// UCDisplayControl.DeactivateDialog.
        /// </summary>
        public override void CancelToggleGroup()
        {
            ToggleGroup.Cancel();
        }

        public void ChangeLanguage()
        {
            GameApp.data.setting.NextLanguage();
        }

        public void ActivateInputControl()
        {
            // The dialog is blocked before the panel is activated, so LateUpdate sends the next
            // input to that panel.
            SetInputBlock(true);
            if (InputControl != null)
            {
                InputControl.Activate();
            }
            if (SettingControl != null)
            {
                SettingControl.Deactivate();
            }
            if (DisplayControl != null)
            {
                DisplayControl.Deactivate();
            }
        }

        public void ActivateSettingControl()
        {
            SetInputBlock(true);
            if (InputControl != null)
            {
                InputControl.Deactivate();
            }
            if (SettingControl != null)
            {
                SettingControl.Activate();
            }
            if (DisplayControl != null)
            {
                DisplayControl.Deactivate();
            }
        }

        public void ActivateDisplayControl()
        {
            SetInputBlock(true);
            if (InputControl != null)
            {
                InputControl.Deactivate();
            }
            if (SettingControl != null)
            {
                SettingControl.Deactivate();
            }
            if (DisplayControl != null)
            {
                DisplayControl.Activate();
            }
        }

        public void GameGiveUp()
        {
            this.Close();

            if (CharacterManager.playerCharacter != null)
            {
                // Sets both maximum and current health to 0 before the in-game data is removed.
                CharacterManager.playerCharacter.MyVital.health.SetMaxAndCurrentValue(0);
            }

            // Give-up clears the in-game data and restarts the scene; GameQuit keeps the data and
            // goes to the title scene.
            GameApp.data.RemoveIngameData();
            SendsEventGoingToMainScene();
        }

        public void GameQuit()
        {
            this.Close();

            SendsEventGoingToTitleScene();
        }

        private void SendsEventGoingToMainScene()
        {
            GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
        }

        private void SendsEventGoingToTitleScene()
        {
            GlobalEvent.Send(GlobalEventType.COMMAND_GO_TO_TITLE_SCENE);
        }
    }
}
