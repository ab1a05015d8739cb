/*
 * Base component for one input device. It keeps a binding map from command names to XInputButton
 * entries and fills a CommandInfo for gameplay and a UICommandInfo for menus when a subclass's
 * RefreshForCharacter or RefreshForUI runs. Its change flags let a coordinator tell which device
 * produced input this frame. The map is loaded from GameApp.data.input for DeviceType, and
 * reloaded on the keybind-changed and keybind-initialized global events and on Setup once
 * attached. Every protected query helper reads that map, while the base refresh, attach and
 * missing-input hooks do nothing until a subclass overrides them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObmeRix
{
	public class InputDeviceSource : XBehaviour
	{
		/// <summary>
		/// Joystick slot this device answers to; the coordinator polls devices whose slot matches
		/// the active device's registered slot before the others.
		/// </summary>
		public int JoystickID;

		protected bool isAttached;
		protected CommandInfo characterCommand = new CommandInfo();
		protected UICommandInfo uiCommand = new UICommandInfo();

		/// <summary>
		/// Reassigned from GetInputDeviceControl whenever bindings are reloaded, and every lookup
		/// goes through this field, so queries see the latest assignment.
		/// </summary>
		protected Dictionary<CommandNames, XInputButton> inputDeviceControl = new Dictionary<CommandNames, XInputButton>();

		/// <summary>
		/// Seconds the attack command has been held on this device; subclasses add the frame time
		/// while held and zero it on release, and ResetCharacterHoldValue also zeroes it.
		/// </summary>
		protected float chargeHold;

		public bool IsAttached
		{
			get
			{
				return isAttached;
			}
		}

		/// <summary>
		/// Reads the command's own isChanged flag; the coordinator uses it to pick which device
		/// supplies this frame's character command.
		/// </summary>
		public bool IsCharacterCommandChanged
		{
			get
			{
				return characterCommand.isChanged;
			}
		}

		/// <summary>
		/// Hands out Clone() of the command that each refresh rebuilds.
		/// </summary>
		public CommandInfo CharacterCommand
		{
			get
			{
				return characterCommand.Clone();
			}
		}

		public bool IsUICommandChanged
		{
			get
			{
				return uiCommand.isChanged;
			}
		}

		public bool IsUICommandDirectionalChanged
		{
			get
			{
				return uiCommand.isChangedDirectional;
			}
		}

		public UICommandInfo UICommand
		{
			get
			{
				return uiCommand.Clone();
			}
		}

		public virtual InputDevices DeviceType
		{
			get
			{
				return InputDevices.KeyBoard;
			}
		}

		public virtual string Name
		{
			get
			{
				return "Null";
			}
		}

		public virtual bool IsNotJoystick
		{
			get
			{
				return false;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			// AddMissingInput runs once here, after the base start logic, so a subclass can
			// complete its stored bindings before polling.
			AddMissingInput();
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			GlobalEvent<CommandNames>.Register(GlobalEventType.INPUT_KEYBINDS_CHANGED, OnInputKeybindsChanged);
			GlobalEvent.Register(GlobalEventType.INPUT_KEYBINDS_INITIALIZED, OnInputKeybindsInitialized);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			GlobalEvent<CommandNames>.Unregister(GlobalEventType.INPUT_KEYBINDS_CHANGED, OnInputKeybindsChanged);
			GlobalEvent.Unregister(GlobalEventType.INPUT_KEYBINDS_INITIALIZED, OnInputKeybindsInitialized);
		}

		public virtual void RefreshForCharacter()
		{
		}

		public virtual void RefreshForUI()
		{
		}

		/// <summary>
		/// Clears the command's hold state and the attack hold time; the coordinator calls this on
		/// every device except the one that just produced input.
		/// </summary>
		public virtual void ResetCharacterHoldValue()
		{
			characterCommand.ResetHold();
			chargeHold = 0f;
		}

		public virtual void ResetUIHoldValue()
		{
			uiCommand.ResetHold();
		}

		/// <summary>
		/// Reloads bindings only for an attached device; the coordinator calls this after each
		/// Attach pass.
		/// </summary>
		public virtual void Setup()
		{
			if (isAttached)
			{
				inputDeviceControl = GameApp.data.input.GetInputDeviceControl(DeviceType);
			}
		}

		public virtual void Attach(string[] deviceNames)
		{
		}

		/// <summary>
		/// Any single rebind reloads the whole map for this device type.
		/// </summary>
		private void OnInputKeybindsChanged(CommandNames commandName)
		{
			inputDeviceControl = GameApp.data.input.GetInputDeviceControl(DeviceType);
		}

		private void OnInputKeybindsInitialized()
		{
			inputDeviceControl = GameApp.data.input.GetInputDeviceControl(DeviceType);
		}

		protected virtual void AddMissingInput()
		{
		}

		/// <summary>
		/// The base answer is false, so axis readings keep their sign unless a subclass overrides
		/// this.
		/// </summary>
		protected virtual bool CheckInvertAnalog(int analogID)
		{
			return false;
		}

		/// <summary>
		/// Returns the binding, or logs an error naming the device and command and returns null
		/// when the map has no entry; the GetControl* helpers then report false.
		/// </summary>
		protected XInputButton GetControl(CommandNames commandName)
		{
			if (inputDeviceControl.ContainsKey(commandName))
			{
				return inputDeviceControl[commandName];
			}

			Log.Error("Control 값을 찾을 수 없습니다. {0}, {1}", DeviceType, commandName);
			return null;
		}

		/// <summary>
		/// Uses the axis path when the binding has a nonzero AxisValue and a non-negative AnalogID,
		/// otherwise the button path when ButtonID is non-negative; a binding with neither reads as
		/// false. GetControlDown and GetControlUp make the same choice for press and release edges.
		/// </summary>
		protected bool GetControlValue(CommandNames commandName)
		{
			XInputButton button = GetControl(commandName);
			if (button != null)
			{
				if (Mathf.Abs(button.AxisValue) > 0 && button.AnalogID >= 0)
				{
					if (Mathf.Abs(CommandEx.GetAxis(button, DeviceType)) > 0)
					{
						return true;
					}
				}
				else if (button.ButtonID >= 0)
				{
					if (CommandEx.GetButton(button, DeviceType))
					{
						return true;
					}
				}
			}
			return false;
		}

		protected bool GetControlDown(CommandNames commandName)
		{
			XInputButton button = GetControl(commandName);
			if (button != null)
			{
				if (Mathf.Abs(button.AxisValue) > 0 && button.AnalogID >= 0)
				{
					if (CommandEx.GetAxisDown(button, DeviceType))
					{
						return true;
					}
				}
				else if (button.ButtonID >= 0)
				{
					if (CommandEx.GetButtonDown(button, DeviceType))
					{
						return true;
					}
				}
			}
			return false;
		}

		protected bool GetControlUp(CommandNames commandName)
		{
			XInputButton button = GetControl(commandName);
			if (button != null)
			{
				if (Mathf.Abs(button.AxisValue) > 0 && button.AnalogID >= 0)
				{
					if (CommandEx.GetAxisUp(button, DeviceType))
					{
						return true;
					}
				}
				else if (button.ButtonID >= 0)
				{
					if (CommandEx.GetButtonUp(button, DeviceType))
					{
						return true;
					}
				}
			}
			return false;
		}

		protected bool GetKey(CommandNames commandName)
		{
			return CommandEx.GetKey(inputDeviceControl, commandName);
		}

		protected bool GetKeyDown(CommandNames commandName)
		{
			return CommandEx.GetKeyDown(inputDeviceControl, commandName);
		}

		protected bool GetKeyUp(CommandNames commandName)
		{
			return CommandEx.GetKeyUp(inputDeviceControl, commandName);
		}

		protected bool GetButton(CommandNames commandName)
		{
			return CommandEx.GetButton(inputDeviceControl, commandName, DeviceType);
		}

		protected bool GetButtonDown(CommandNames commandName)
		{
			return CommandEx.GetButtonDown(inputDeviceControl, commandName, DeviceType);
		}

		protected bool GetButtonUp(CommandNames commandName)
		{
			return CommandEx.GetButtonUp(inputDeviceControl, commandName, DeviceType);
		}

		/// <summary>
		/// Returns the first nonzero axis among the commands, so earlier names take priority: for
		/// {Left, Left2}, if Left reads 0 and Left2 reads -0.6, the result is -0.6, or 0.6 when
		/// CheckInvertAnalog flags that analog. With no movement the result is 0.
		/// </summary>
		protected float GetAxis(CommandNames[] commandNames)
		{
			float axis;
			for (int i = 0; i < commandNames.Length; i++)
			{
				axis = CommandEx.GetAxis(inputDeviceControl, commandNames[i], DeviceType);
				if (Mathf.Abs(axis) > 0)
				{
					if (CheckInvertAnalog(inputDeviceControl[commandNames[i]].AnalogID))
					{
						return -axis;
					}
					return axis;
				}
			}

			return 0;
		}

		protected float GetAxis(CommandNames commandName)
		{
			return CommandEx.GetAxis(inputDeviceControl, commandName, DeviceType);
		}

		protected bool GetAxisDown(CommandNames commandName)
		{
			return CommandEx.GetAxisDown(inputDeviceControl, commandName, DeviceType);
		}
	}
}
