/*
 * Drives the input-settings panel: a vertical list of keybind rows, an optional jump-on-up option
 * row and a reset row, moved through with a wrapping cursor. Initialize fills the rows for a
 * device, gives each row an Index and sets MaxIndex, and OnMove highlights the row whose Index
 * equals _selectedIndex. Deciding a keybind row sets _isDecidedKeybinds. UpdateInput then polls
 * ChangeKeybinds on every update instead of navigating, until a key, button or axis is accepted or
 * Cancel clears the flag. An INPUT_DEVICE_CHANGED event rebuilds the rows for the current device.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCInputControl : XInputUIModule
    {
        /// <summary>
        /// Root of the visible panel; Activate shows it and Deactivate hides it.
        /// </summary>
        public GameObject Rect;
        public XDialog DialogParent;
        /// <summary>
        /// Every UCInputControlItem under this object. The MaxIndex arithmetic in InitializeItems
        /// assumes it holds all keybind rows plus the option and reset rows.
        /// </summary>
        public UCInputControlItem[] Items;

        public UCKeybindsItem[] KeybindsItems;
        public UCKeybindsOption KeybindsOption;
        public UCKeybindsInitializer KeybindsInitializer;

        /// <summary>
        /// Commands in row order; the i-th command goes to KeybindsItems[i].
        /// </summary>
        public CommandNames[] KeyboardCommands;
        public CommandNames[] JoystickCommands;

        public InputDevices DevInputDevice;

        public GridLayoutGroup LayoutGroup;

        /// <summary>
        /// True while a keybind row waits for new input; it switches UpdateInput and Cancel to
        /// capture behavior.
        /// </summary>
        private bool _isDecidedKeybinds = false;

        public override void AutoGetComponents()
        {
            Items = GetComponentsInChildren<UCInputControlItem>();
            KeybindsItems = GetComponentsInChildren<UCKeybindsItem>();
            KeybindsOption = GetComponentInChildren<UCKeybindsOption>();
            KeybindsInitializer = GetComponentInChildren<UCKeybindsInitializer>();
            LayoutGroup = GetComponentInChildren<GridLayoutGroup>();

            Rect = transform.Find("Rect").gameObject;
            DialogParent = this.FindFirstParentCompnent<XDialog>();
        }

        /// <summary>
        /// Builds the rows for DevInputDevice, not for the device stored in game data.
        /// </summary>
        public override void AutoSetting()
        {
            Initialize(DevInputDevice);
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
        }

        private void OnInputDeviceChanged()
        {
            Initialize();
        }

        /// <summary>
        /// While capturing, navigation and decide input are not processed; each update only tries
        /// to read a new binding.
        /// </summary>
        public override void UpdateInput()
        {
            if (_isDecidedKeybinds)
            {
                ChangeKeybinds();
            }
            else
            {
                base.UpdateInput();
            }
        }

        /// <summary>
        /// During capture, Cancel only leaves capture mode and keeps the panel open. Otherwise it
        /// closes the panel and hands input back to the parent dialog.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (!_isDecidedKeybinds)
            {
                Deactivate();
                DeactivateDialog();
            }
            else
            {
                _isDecidedKeybinds = false;
            }
        }

        public override void Activate()
        {
            Rect.SetActive(true);
            base.Activate();
            Initialize();
        }

        /// <summary>
        /// Blocks this module's own input after hiding it, so it stops reacting while closed.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            Rect.SetActive(false);
            SetInputBlock(true);
        }

        /// <summary>
        /// Unblocks the parent dialog and cancels its toggle group, so the dialog takes over
        /// navigation again.
        /// </summary>
        public void DeactivateDialog()
        {
            if (DialogParent != null)
            {
                DialogParent.SetInputBlock(false);
                DialogParent.CancelToggleGroup();
            }
        }

        public void Initialize()
        {
            Initialize(GameApp.data.input.InputDevice);
        }

        /// <summary>
        /// Any other device value leaves the rows as they were, but the reset-row index, the clamp
        /// and the highlight below still run.
        /// </summary>
        public void Initialize(InputDevices inputDevice)
        {
            switch (inputDevice)
            {
                case InputDevices.KeyBoard: InitializeItems(KeyboardCommands, inputDevice); break;
                case InputDevices.XBoxPad:
                case InputDevices.DualShock: InitializeItems(JoystickCommands, inputDevice); break;
                default: break;
            }

            if (LayoutGroup != null)
            {
                // Re-enables the grid layout after rows were shown or hidden.
                LayoutGroup.enabled = true;
            }

            if (KeybindsInitializer != null)
            {
                // The reset row always takes the last index, after the keybind rows and the
                // option.
                KeybindsInitializer.Index = MaxIndex;
            }

            // Clamps the cursor when the new device has fewer rows; for example, cursor 9 on
            // keyboard becomes 6 on a pad whose MaxIndex is 6.
            _selectedIndex = Mathf.Min(_selectedIndex, MaxIndex);
            OnMove();
        }

        /// <summary>
        /// Shows one KeybindsItem per command, hides the rest and counts the hidden ones. With 12
        /// Items (10 keybind rows, option, reset) and 8 keyboard commands, 2 rows are hidden and
        /// MaxIndex = 12 - 2 - 1 = 9: keybinds 0..7, option 8, reset 9. With 6 pad commands, 4 rows
        /// plus the option are hidden and MaxIndex = 12 - 5 - 1 = 6: keybinds 0..5, reset 6.
        /// </summary>
        private void InitializeItems(CommandNames[] commandNames, InputDevices inputDevice)
        {
            int unusableCounter = 0;
            for (int i = 0; i < KeybindsItems.Length; i++)
            {
                if (commandNames.Length > i)
                {
                    KeybindsItems[i].SetActive(true);
                    KeybindsItems[i].Setup(commandNames[i], inputDevice);
                    // Keybind rows use their array position as Index, so they occupy indices 0 to
                    // commandNames.Length - 1.
                    KeybindsItems[i].Index = i;
                }
                else
                {
                    KeybindsItems[i].SetActive(false);
                    ++unusableCounter;
                }
            }

            // MaxIndex is only recomputed inside this block, so without a KeybindsOption it keeps
            // its previous value.
            if (KeybindsOption != null)
            {
                if (inputDevice == InputDevices.KeyBoard)
                {
                    KeybindsOption.SetActive(true);
                    MaxIndex = Items.Length - unusableCounter - 1;
                    // The option sits just before the reset row.
                    KeybindsOption.Index = MaxIndex - 1;
                    KeybindsOption.Setup(CommandNames.DirectionUp, inputDevice);
                }
                else
                {
                    KeybindsOption.SetActive(false);
                    ++unusableCounter;

                    MaxIndex = Items.Length - unusableCounter - 1;
                }
            }
        }

        /// <summary>
        /// Wraps: up from 0 goes to MaxIndex, and down from MaxIndex goes to 0.
        /// </summary>
        protected override void MoveUp()
        {
            if (_selectedIndex > 0)
            {
                _selectedIndex--;
            }
            else
            {
                _selectedIndex = MaxIndex;
            }
            _isMove = true;
        }

        protected override void MoveDown()
        {
            if (_selectedIndex < MaxIndex)
            {
                _selectedIndex++;
            }
            else
            {
                _selectedIndex = 0;
            }
            _isMove = true;
        }

        protected override void OnMove()
        {
            base.OnMove();

            // Matches rows by Index rather than by array position; hidden rows are skipped and
            // keep whatever highlight they had.
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf)
                {
                    if (Items[i].Index == _selectedIndex)
                    {
                        Items[i].Select();
                    }
                    else
                    {
                        Items[i].Deselect();
                    }
                }
            }
        }

        /// <summary>
        /// Only a KeyBinds row whose Decide returns true starts capture; the option and reset rows
        /// act inside their own Decide.
        /// </summary>
        protected override void Decide()
        {
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf && Items[i].Index == _selectedIndex)
                {
                    if (Items[i].Decide())
                    {
                        switch (Items[i].Type)
                        {
                            case UCInputControlItem.Types.KeyBinds:
                                _isDecidedKeybinds = true;
                                // Tells GameOption which command is being rebound while capture
                                // lasts.
                                GameOption.SetChangingCommandInput(true, Items[i].CommandName);
                                OnSeclet();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries to bind the input InputManager currently reports to the command of the selected
        /// row, and stops after the first accepted binding.
        /// </summary>
        protected void ChangeKeybinds()
        {
            for (int i = 0; i < KeybindsItems.Length; i++)
            {
                if (KeybindsItems[i].ActiveSelf && KeybindsItems[i].Index == _selectedIndex)
                {
                    if (ChangeKeybinds(KeybindsItems[i].CommandName))
                    {
                        OnChangeKeybinds(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// JoystickID 0 selects the keyboard path. Returns false while nothing usable has been read
        /// (KeyCode.None, no analog deflection and a negative button id), so capture tries again on
        /// the next update. On a pad, a nonzero AnalogValue takes precedence over a button.
        /// </summary>
        protected bool ChangeKeybinds(CommandNames commandName)
        {
            if (InputManager.JoystickID == 0)
            {
                KeyCode keycode = InputManager.KeyCode;

                if (keycode != KeyCode.None)
                {
                    // The input data decides whether the key is accepted; false keeps capturing.
                    return GameApp.data.input.ChangeInputKey(commandName, keycode);
                }
            }
            else
            {
                int buttonID = InputManager.ButtonID;
                int analogID = InputManager.AnalogID;
                int analogValue = InputManager.AnalogValue;

                if (Mathf.Abs(analogValue) > 0)
                {
                    return GameApp.data.input.ChangeInputAnalog(commandName, analogID, analogValue);
                }
                else if (buttonID >= 0)
                {
                    return GameApp.data.input.ChangeInputButton(commandName, buttonID);
                }
            }
            return false;
        }

        /// <summary>
        /// Ends capture after a successful rebind. It redraws the row with its new binding, puts
        /// the icon back in place of the question mark, clears the flag and GameOption's rebinding
        /// state, and resets InputManager's change-input state.
        /// </summary>
        protected void OnChangeKeybinds(int index)
        {
            KeybindsItems[index].Refresh();
            KeybindsItems[index].Cancel();
            OnSeclet();

            _isDecidedKeybinds = false;
            GameOption.SetChangingCommandInput(false, CommandNames.None);
            InputManager.ResetChangeInput();
        }
    }
}
