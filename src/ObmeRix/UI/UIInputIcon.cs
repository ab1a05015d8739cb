/*
 * Shows the icon for the input bound to a command on the current device, and reloads it when the
 * device or the key bindings change. A per-device custom sprite comes first. Otherwise the binding
 * is read from the device control map and turned into a mouse, stick, analog or button sprite
 * name, checked in that order. Down-jump and charge show the icons of jump and attack. Loading is
 * skipped while the object is inactive and is tried again on enable.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIInputIcon : UCBaseImage
    {
        #region Constants
        private const string UI_INPUT_ICON_FORMAT = "ui_input_icon_{0}";
        #endregion

        #region Variables
        public CommandNames CommandName;
        public string CommandNameString;
        public Sprite[] CustomSprites;

        /// <summary>
        /// This map is refreshed on every LoadInputIcon and read by GetButtonName and
        /// GetAnalogName, so it must be loaded before either of them is called.
        /// </summary>
        private Dictionary<CommandNames, XInputButton> inputDeviceControl;
        #endregion

        #region Methods
        public override void AutoSetting()
        {
            this.LoadIcon();

            if (rectTransform != null)
            {
                // The doubled scale is applied on top of the native size that each successful
                // sprite load sets.
                rectTransform.localScale = Vector3.one * 2f;
            }

            if (this.CommandName != CommandNames.None)
            {
                // The string copy changes only when a command is chosen; None leaves the old
                // string as it is.
                this.CommandNameString = this.CommandName.ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            LoadIcon();
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();

            LoadIcon();
        }
        #endregion

        #region EventMethods
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // A device change or a binding reset reloads the icon unconditionally, while a single
            // binding change is filtered by command.
            GlobalEvent.Register(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
            GlobalEvent.Register(GlobalEventType.INPUT_KEYBINDS_INITIALIZED, OnInputKeybindsInitialized);
            GlobalEvent<CommandNames>.Register(GlobalEventType.INPUT_KEYBINDS_CHANGED, OnInputKeybindsChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
            GlobalEvent.Unregister(GlobalEventType.INPUT_KEYBINDS_INITIALIZED, OnInputKeybindsInitialized);
            GlobalEvent<CommandNames>.Unregister(GlobalEventType.INPUT_KEYBINDS_CHANGED, OnInputKeybindsChanged);
        }
        #endregion

        private void OnInputDeviceChanged()
        {
            LoadIcon();
        }

        private void OnInputKeybindsInitialized()
        {
            LoadIcon();
        }

        private void OnInputKeybindsChanged(CommandNames commandName)
        {
            // The icon reloads when the changed command is this one, or when jump changes and this
            // icon shows down-jump, since down-jump draws its icon from the jump binding. Example:
            // when attack changes while this icon shows jump, it returns without reloading.
            if (this.CommandName != commandName)
            {
                if (commandName == CommandNames.Jump)
                {
                    if (this.CommandName != CommandNames.DownJump)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            LoadIcon();
        }

        public void LoadIcon()
        {
            // An inactive icon skips loading, and OnEnabled loads it again when the object becomes
            // active.
            if (!this.ActiveInHierarchy || !this.ActiveSelf)
            {
                return;
            }

            if (GameApp.data == null)
            {
                return;
            }

            if (LoadCustomInputIcon(GameApp.data.input.InputDevice))
            {
                return;
            }

            LoadInputIcon(GameApp.data.input.InputDevice);
        }

        public bool LoadCustomInputIcon(InputDevices inputDevice)
        {
            if (this.CustomSprites == null)
            {
                return false;
            }

            // The custom sprite index is the device enum's int value, so the device valued 1 uses
            // CustomSprites[1]. A shorter array or a null entry falls back to the binding icon.
            int inputDeviceIndex = inputDevice.Enum32ToInt();
            if (this.CustomSprites.Length > inputDeviceIndex)
            {
                Sprite sprite = this.CustomSprites[inputDeviceIndex];
                if (sprite != null)
                {
                    SetSprite(sprite);
                    SetNativeSize();
                    return true;
                }
            }
            return false;
        }

        public void LoadInputIcon(InputDevices inputDevice)
        {
            if (GameApp.data == null)
            {
                return;
            }

            this.inputDeviceControl = GameApp.data.input.GetInputDeviceControl(inputDevice);

            CommandNames convertedCommandName = this.CommandName;
            // Down-jump and charge have no binding of their own here, so the jump and attack
            // bindings supply their names.
            if (convertedCommandName == CommandNames.DownJump)
            {
                convertedCommandName = CommandNames.Jump;
            }
            if (convertedCommandName == CommandNames.Charge)
            {
                convertedCommandName = CommandNames.Attack;
            }

            string textureName = GameOption.GetInputTextureName(inputDevice);
            // For a keyboard the button name is the KeyCode name and the axis name is null. For a
            // pad, a binding without an axis gives "Button N" and a binding with an axis gives an
            // analog name. So at most one of the two names is non-null, and both are null when the
            // command is unbound.
            string buttonName = GetButtonName(convertedCommandName, inputDevice);
            string axisName = GetAnalogName(convertedCommandName, inputDevice);

            // The order matters. Mouse names are checked first, then stick axes, then other analog
            // axes, and only after that is the keyboard-style name converted and looked up in the
            // device texture.
            if (CheckMouse(buttonName))
            {
                SetMouseIcon(buttonName);
                return;
            }

            if (CheckAnalogStick(axisName))
            {
                SetAnalogStickIcon(axisName);
                return;
            }

            if (CheckAnalog(axisName))
            {
                // Trigger, analog and d-pad axis names are looked up in the device texture itself,
                // while stick names use the separate arrow texture.
                SetInputIcon(textureName, axisName);
                return;
            }

            buttonName = ConvertSpriteName(buttonName);
            SetInputIcon(textureName, buttonName);
        }

        private bool CheckMouse(string spriteName)
        {
            if (!string.IsNullOrEmpty(spriteName))
            {
                if (spriteName.Contains("Mouse"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckAnalogStick(string axisName)
        {
            if (!string.IsNullOrEmpty(axisName))
            {
                if (axisName.Contains("Stick"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckAnalog(string axisName)
        {
            if (!string.IsNullOrEmpty(axisName))
            {
                if (axisName.Contains("Analog"))
                {
                    return true;
                }

                if (axisName.Contains("Trigger"))
                {
                    return true;
                }

                if (axisName.Contains("DPad"))
                {
                    return true;
                }
            }
            return false;
        }

        private string ConvertSpriteName(string buttonName)
        {
            if (!string.IsNullOrEmpty(buttonName))
            {
                if (buttonName.Contains("Keypad"))
                {
                    // Example: "Keypad5" becomes "Alpha5", so keypad digits and top-row digits
                    // share a sprite, and any name containing Shift maps to the single "Shift"
                    // sprite.
                    return buttonName.Replace("Keypad", "Alpha");
                }

                if (buttonName.Contains("Shift"))
                {
                    return "Shift";
                }
            }
            return buttonName;
        }

        private string GetButtonName(CommandNames convertedCommandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(convertedCommandName))
            {
                XInputButton inputButton = this.inputDeviceControl[convertedCommandName];
                switch (inputDevice)
                {
                    case InputDevices.KeyBoard:
                        // The stored key int is converted to Unity's KeyCode, and its enum name is
                        // used as the sprite name.
                        KeyCode key = inputButton.Key.IntToEnum32<KeyCode>();
                        return key.ToString();
                    case InputDevices.XBoxPad:
                        if (inputButton.AxisValue == 0)
                        {
                            return string.Format("Button {0}", inputButton.ButtonID);
                        }
                        break;
                    case InputDevices.DualShock:
                        if (inputButton.AxisValue == 0)
                        {
                            return string.Format("Button {0}", inputButton.ButtonID);
                        }
                        break;
                }
            }
            return null;
        }

        private string GetAnalogName(CommandNames convertedCommandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(convertedCommandName))
            {
                XInputButton inputButton = this.inputDeviceControl[convertedCommandName];
                switch (inputDevice)
                {
                    case InputDevices.XBoxPad:
                        if (inputButton.AxisValue != 0)
                        {
                            return XBoxPadProfile.GetAnalogName(inputButton.AnalogID, inputButton.AxisValue);
                        }
                        break;
                    case InputDevices.DualShock:
                        if (inputButton.AxisValue != 0)
                        {
                            return DualShockProfile.GetAnalogName(inputButton.AnalogID, inputButton.AxisValue);
                        }
                        break;
                }
            }
            return null;
        }

        private void SetMouseIcon(string spriteName)
        {
            var sprite = ResourcesManager.LoadSpriteInTexture(PathManager.FindImagePath("ui_mouse_input_button"), spriteName);
            if (sprite != null)
            {
                SetSprite(sprite);
                SetNativeSize();
                SetEnabled(true);
                return;
            }
            // When the sprite is missing, the icon is hidden so that a stale sprite is not left
            // showing.
            SetEnabled(false);
        }

        private void SetAnalogStickIcon(string spriteName)
        {
            var sprite = ResourcesManager.LoadSpriteInTexture(PathManager.FindImagePath("ui_analog_arrow_input_button"), spriteName);
            if (sprite != null)
            {
                SetSprite(sprite);
                SetNativeSize();
                SetEnabled(true);
                return;
            }
            SetEnabled(false);
        }

        private void SetInputIcon(string textureName, string spriteName)
        {
            var sprite = ResourcesManager.LoadSpriteInTexture(PathManager.FindImagePath(textureName), spriteName);
            if (sprite != null)
            {
                SetSprite(sprite);
                SetNativeSize();
                SetEnabled(true);
                return;
            }

            // Only the device-texture path logs a missing sprite, with the hierarchy path to
            // locate the icon; the mouse and stick lookups just hide it. An unbound command
            // reaches this point with a null sprite name.
            Log.Error("{0}, {1}, {2}", textureName.ToSelectString(), spriteName.ToSelectString(), GetHierarchyPath());
            SetEnabled(false);
        }
    }
}
