/*
 * Reset row of the input-settings list: deciding it re-initializes the input data, rebuilds the
 * owning list through InputControl.Initialize and broadcasts INPUT_KEYBINDS_INITIALIZED. The
 * owning list sets its Index to MaxIndex, so Setup and Refresh have nothing to do.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCKeybindsInitializer : UCInputControlItem
    {
        public UCBaseImage Focus;

        public UCBaseText Text;

        /// <summary>
        /// Must be assigned; Execute calls it without a null check.
        /// </summary>
        public UCInputControl InputControl;

        public override Types Type
        {
            get { return Types.Initializer; }
        }

        public override void Setup(CommandNames commandName, InputDevices inputDevice)
        {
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

            if (Text != null)
            {
                Text.RefreshSelectColor(TextStates.Selected);
            }
        }

        public override void Deselect()
        {
            if (Focus != null)
            {
                Focus.SetActive(false);
            }

            if (Text != null)
            {
                Text.RefreshSelectColor(TextStates.Enabled);
            }
        }

        /// <summary>
        /// Always returns true; its Initializer type keeps the list from entering key capture.
        /// </summary>
        public override bool Decide()
        {
            Execute();
            return true;
        }

        public override void Cancel()
        {
        }

        public override void Execute()
        {
            GameApp.data.input.Initialize();
            InputControl.Initialize();

            GlobalEvent.Send(GlobalEventType.INPUT_KEYBINDS_INITIALIZED);
        }
    }
}
