/*
 * One rebindable command row. Setup stores the command and device, works out whether the row is
 * locked, writes the command name and points the input icon at the command; Refresh then draws the
 * icon and text. Decide swaps the input icon for a question mark while the list captures new
 * input, and Cancel swaps it back. Locked rows show a gray icon and locked text and refuse Decide.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCKeybindsItem : UCInputControlItem
    {
        public InputDevices InputDevice;

        public UCBaseImage Focus;
        public UCBaseImage Question;

        public UCBaseText CommandText;
        public UIInputIcon InputIcon;

        /// <summary>
        /// When set, the row is locked for any device other than the keyboard.
        /// </summary>
        public bool IsLockedWithJoystick;

        /// <summary>
        /// isLocked is computed in Setup; isSelected drives the text state in RefreshCommandText.
        /// </summary>
        protected bool isLocked;
        protected bool isSelected;
        protected bool isDecided;

        public override void AutoGetComponents()
        {
            Focus = this.FindComponent<UCBaseImage>("Focus");
            CommandText = this.FindComponent<UCBaseText>("#Content/#Text Group/Command Text");
            Question = this.FindComponent<UCBaseImage>("#Content/#Command Group/Question");
            InputIcon = GetComponentInChildren<UIInputIcon>();
        }

        public override void AutoNaming()
        {
        }

        /// <summary>
        /// RefreshLocked runs before Refresh, so the icon color and text state already reflect the
        /// lock for the new device.
        /// </summary>
        public override void Setup(CommandNames commandName, InputDevices inputDevice)
        {
            CommandName = commandName;
            InputDevice = inputDevice;

            RefreshLocked();
            SetActiveQuestion(false);
            SetCommandText();
            SetInputIconCommand();
            Refresh();
        }

        public override void Refresh()
        {
            RefreshInputIcon();
            RefreshCommandText();
        }

        public override void Select()
        {
            isSelected = true;

            RefreshFocus(true);
            RefreshCommandText();
        }

        public override void Deselect()
        {
            isSelected = false;

            RefreshFocus(false);
            RefreshCommandText();
        }

        /// <summary>
        /// Returning false tells the list not to start capture, and a locked row never enters it.
        /// Returning true after Execute starts capture.
        /// </summary>
        public override bool Decide()
        {
            if (isLocked)
            {
                return false;
            }

            if (isDecided)
            {
                Cancel();
                return false;
            }
            else
            {
                Execute();
                return true;
            }
        }

        public override void Cancel()
        {
            SetActiveInputIcon(true);
            SetActiveQuestion(false);
        }

        /// <summary>
        /// Hides the current binding icon and shows the question mark while input is awaited.
        /// </summary>
        public override void Execute()
        {
            SetActiveInputIcon(false);
            SetActiveQuestion(true);
        }

        private void SetActiveInputIcon(bool value)
        {
            if (InputIcon != null)
            {
                InputIcon.SetActive(value);
            }
        }

        private void SetActiveQuestion(bool value)
        {
            if (Question != null)
            {
                Question.SetActive(value);
            }
        }

        private void SetCommandText()
        {
            if (CommandText != null)
            {
                string commandNameText = StringGetter.GetCommandName(CommandName);
                CommandText.SetText(commandNameText);
            }
        }

        private void SetInputIconCommand()
        {
            if (InputIcon != null)
            {
                InputIcon.CommandName = CommandName;
            }
        }

        /// <summary>
        /// Locked only when the device is not the keyboard and IsLockedWithJoystick is set; a
        /// keyboard setup always unlocks the row.
        /// </summary>
        private void RefreshLocked()
        {
            if (InputDevice != InputDevices.KeyBoard)
            {
                if (IsLockedWithJoystick)
                {
                    isLocked = true;
                }
                else
                {
                    isLocked = false;
                }
            }
            else
            {
                isLocked = false;
            }
        }

        private void RefreshFocus(bool value)
        {
            if (Focus != null)
            {
                Focus.SetActive(value);
            }
        }

        /// <summary>
        /// Reloads the icon for the stored device, so it shows that device's binding; gray marks a
        /// locked row.
        /// </summary>
        private void RefreshInputIcon()
        {
            if (InputIcon != null)
            {
                InputIcon.LoadInputIcon(InputDevice);

                if (isLocked)
                {
                    InputIcon.SetColor(Color.gray);
                }
                else
                {
                    InputIcon.SetColor(Color.white);
                }
            }
        }

        /// <summary>
        /// Priority is locked, then selected, then enabled, so a locked row keeps its locked look
        /// even while the cursor is on it.
        /// </summary>
        private void RefreshCommandText()
        {
            if (CommandText != null)
            {
                if (isLocked)
                {
                    CommandText.RefreshSelectColor(TextStates.Locked);
                }
                else if (isSelected)
                {
                    CommandText.RefreshSelectColor(TextStates.Selected);
                }
                else
                {
                    CommandText.RefreshSelectColor(TextStates.Enabled);
                }
            }
        }

        public override Types Type
        {
            get { return Types.KeyBinds; }
        }
    }
}
