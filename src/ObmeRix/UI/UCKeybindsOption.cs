/*
 * Option row that toggles jump-on-direction-up in the input data. Decide flips the stored
 * UseJumpOnDirectionUp setting. Cancel and Execute each show or hide the Decided mark and write
 * the new value with SetDirectionalJump.
 */
using UnityEngine;
using ObmeRix.Data;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UCKeybindsOption : UCInputControlItem
    {
        public UCBaseImage Focus;
        public UCBaseImage Decided;

        public UCInputControl InputControl;
        public UCBaseText CommandText;

        public Color DecidedColor;

        public override Types Type
        {
            get { return Types.Option; }
        }

        /// <summary>
        /// Syncs the mark with the stored setting, and also writes the same value back through
        /// Cancel or Execute.
        /// </summary>
        public override void Setup(CommandNames commandName, InputDevices inputDevice)
        {
            CommandName = commandName;

            if (!GameApp.data.input.UseJumpOnDirectionUp)
            {
                Cancel();
            }
            else
            {
                Execute();
            }
        }

        public override void Refresh()
        {
        }

        public override void Select()
        {
            if (Focus != null)
            {
                Focus.SetActive(true);
            }

            if (CommandText != null)
            {
                CommandText.RefreshSelectColor(TextStates.Selected);
            }
        }

        public override void Deselect()
        {
            if (Focus != null)
            {
                Focus.SetActive(false);
            }

            if (CommandText != null)
            {
                CommandText.RefreshSelectColor(TextStates.Enabled);
            }
        }

        /// <summary>
        /// Turning the option off returns false and turning it on returns true; the list starts no
        /// key capture for this Option-type row either way.
        /// </summary>
        public override bool Decide()
        {
            if (GameApp.data.input.UseJumpOnDirectionUp)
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

        /// <summary>
        /// Hides the mark and turns directional jump off; Execute does the reverse.
        /// </summary>
        public override void Cancel()
        {
            if (Decided != null)
            {
                Decided.SetActive(false);
            }

            GameApp.data.input.SetDirectionalJump(false);
        }

        public override void Execute()
        {
            if (Decided != null)
            {
                Decided.SetActive(true);
            }

            GameApp.data.input.SetDirectionalJump(true);
        }
    }
}
