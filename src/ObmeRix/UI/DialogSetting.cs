/*
 * Settings menu with a vertical toggle group and four sub-panels: settings, input, language and
 * display. While the dialog's own input is unblocked, it drives the toggle group. An Activate*
 * method blocks the dialog's input and shows one panel, and from then on LateUpdate forwards input
 * to the first panel, in a fixed order, whose InputBlock is false. Open restores the toggle
 * selection and hides every panel.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObmeRix.UI
{
    public class DialogSetting : XDialog
    {
        public UIToggleGroup ToggleGroup;
        public UCSettingControl SettingControl;
        public UCInputControl InputControl;
        public UCLanguageControl LanguageControl;
        public UCDisplayControl DisplayControl;
        private bool m_isQuit;

        public override DialogNames DialogName => DialogNames.Setting;

        public override void AutoGetComponents()
        {
            ToggleGroup = GetComponentInChildren<UIToggleGroup>();
            SettingControl = GetComponentInChildren<UCSettingControl>();
            InputControl = GetComponentInChildren<UCInputControl>();
            LanguageControl = GetComponentInChildren<UCLanguageControl>();
            DisplayControl = GetComponentInChildren<UCDisplayControl>();
        }

        public override void Open()
        {
            base.Open();

            if (ToggleGroup != null)
            {
                // Reselects the remembered toggle so reopening shows the last chosen entry.
                ToggleGroup.Select(_selectedIndex);
            }

            // Every panel starts hidden; one appears only after a toggle entry activates it.
            if (SettingControl != null)
            {
                SettingControl.Deactivate();
            }
            if (InputControl != null)
            {
                InputControl.Deactivate();
            }
            if (LanguageControl != null)
            {
                LanguageControl.Deactivate();
            }
            if (DisplayControl != null)
            {
                DisplayControl.Deactivate();
            }
        }

        protected void LateUpdate()
        {
            // The panels are tried in the order settings, input, language, display. Only the first
            // with InputBlock false gets input, so at most one panel reacts per frame.
            if (!InputBlock)
            {
                UpdateInput();
            }
            else if (!SettingControl.InputBlock)
            {
                SettingControl.UpdateInput();
            }
            else if (!InputControl.InputBlock)
            {
                InputControl.UpdateInput();
            }
            else if (!LanguageControl.InputBlock)
            {
                LanguageControl.UpdateInput();
            }
            else if (!DisplayControl.InputBlock)
            {
                DisplayControl.UpdateInput();
            }
        }

        protected override void MoveUp()
        {
            // Up and down move the toggle group instead of changing _selectedIndex directly.
            ToggleGroup.MoveUp();
        }

        protected override void MoveDown()
        {
            ToggleGroup.MoveDown();
        }

        /// <summary>
        /// Left empty so the base move handling does not run; the toggle group handles its own
        /// highlighting.
        /// </summary>
        protected override void OnMove()
        {

        }

        protected override void Decide()
        {
            base.Decide();

            // The toggle group decides first, and only then is the selection handler run.
            ToggleGroup.Decide();
            OnSeclet();
        }

        public override void CancelToggleGroup()
        {
            ToggleGroup.Cancel();
        }

        public void ActivateSettingControl()
        {
            // Blocking the dialog's own input is what makes LateUpdate hand input to the panels.
            // Each Activate* method shows exactly one panel and hides the other three.
            SetInputBlock(true);
            SettingControl.Activate();
            InputControl.Deactivate();
            LanguageControl.Deactivate();
            DisplayControl.Deactivate();
        }

        public void ActivateInputControl()
        {
            SetInputBlock(true);
            SettingControl.Deactivate();
            InputControl.Activate();
            LanguageControl.Deactivate();
            DisplayControl.Deactivate();
        }

        public void ActivateLanguage()
        {
            SetInputBlock(true);
            SettingControl.Deactivate();
            InputControl.Deactivate();
            LanguageControl.Activate();
            DisplayControl.Deactivate();
        }

        public void ActivateDisplay()
        {
            SetInputBlock(true);
            SettingControl.Deactivate();
            InputControl.Deactivate();
            LanguageControl.Deactivate();
            DisplayControl.Activate();
        }

        public void GameQuit()
        {
            // Closes before the title-scene command is broadcast.
            Close();
            GlobalEvent.Send(GlobalEventType.COMMAND_GO_TO_TITLE_SCENE);
        }
    }
}
