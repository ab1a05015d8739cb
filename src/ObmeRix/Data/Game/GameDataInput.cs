/*
 * Stores the selected input device, one command-to-binding map for each of keyboard, Xbox pad and
 * DualShock, and the directional-jump setting. Each rebind first rejects unreplaceable commands
 * and inputs. It then moves the new input off any other command that held it, handing that command
 * the changed command's previous binding, so two rebindable commands do not end up sharing one
 * input. Each successful rebind sends a keybind-changed event for every command it touched, then
 * saves the game data. SetInputDevice sends the device-changed event only on a real change, while
 * InitializeInputDevice always sends it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataInput
	{
		/// <summary>
		/// Selects the map that GetInputDeviceControl() returns and that ChangeInputButton and
		/// ChangeInputAnalog edit. ChangeInputKey always edits the keyboard map whatever this is
		/// set to.
		/// </summary>
		public InputDevices InputDevice;

		public Dictionary<CommandNames, XInputButton> InputKeyboard = new Dictionary<CommandNames, XInputButton>();

		public Dictionary<CommandNames, XInputButton> InputXboxPad = new Dictionary<CommandNames, XInputButton>();

		public Dictionary<CommandNames, XInputButton> InputDualShock = new Dictionary<CommandNames, XInputButton>();

		/// <summary>
		/// Initialize turns this on only for the keyboard, and CreateDefault starts it as true.
		/// </summary>
		public bool UseJumpOnDirectionUp;

		/// <summary>
		/// Resets only the current device's map to its profile default, leaving the other two maps
		/// as they were. The keyboard branch also re-enables directional jump. Nothing here sends
		/// an event or saves.
		/// </summary>
		public void Initialize()
		{
			switch (InputDevice)
			{
				case InputDevices.KeyBoard:
					InputKeyboard = KeyboardProfile.CreateDefault();
					UseJumpOnDirectionUp = true;
					break;

				case InputDevices.XBoxPad:
					InputXboxPad = XBoxPadProfile.CreateDefault();
					break;

				case InputDevices.DualShock:
					InputDualShock = DualShockProfile.CreateDefault();
					break;
			}
		}

		/// <summary>
		/// Sends the event even when the device was already the keyboard.
		/// </summary>
		public void InitializeInputDevice()
		{
			InputDevice = InputDevices.KeyBoard;
			GlobalEvent.Send(GlobalEventType.INPUT_DEVICE_CHANGED);
		}

		public void SetInputDevice(InputDevices inputDevice)
		{
			if (InputDevice != inputDevice)
			{
				InputDevice = inputDevice;
				GlobalEvent.Send(GlobalEventType.INPUT_DEVICE_CHANGED);
			}
		}

		/// <summary>
		/// Stores the caller's dictionary object itself, so later rebinds change that same object.
		/// A device value without a case is ignored.
		/// </summary>
		public void SetInputDeviceControl(InputDevices inputDevice, Dictionary<CommandNames, XInputButton> inputDeviceControl)
		{
			switch (inputDevice)
			{
				case InputDevices.KeyBoard:
					InputKeyboard = inputDeviceControl;
					break;

				case InputDevices.XBoxPad:
					InputXboxPad = inputDeviceControl;
					break;

				case InputDevices.DualShock:
					InputDualShock = inputDeviceControl;
					break;
			}
		}

		public Dictionary<CommandNames, XInputButton> GetInputDeviceControl()
		{
			return GetInputDeviceControl(InputDevice);
		}

		/// <summary>
		/// Any other device value gets a fresh empty map, so edits made to it are not kept.
		/// </summary>
		public Dictionary<CommandNames, XInputButton> GetInputDeviceControl(InputDevices inputDevice)
		{
			switch (inputDevice)
			{
				case InputDevices.KeyBoard:
					return InputKeyboard;

				case InputDevices.XBoxPad:
					return InputXboxPad;

				case InputDevices.DualShock:
					return InputDualShock;

				default:
					return new Dictionary<CommandNames, XInputButton>();
			}
		}

		/// <summary>
		/// Returns false only for an unreplaceable key or command. It returns true even when the
		/// command has no keyboard entry and nothing changed.
		/// </summary>
		public bool ChangeInputKey(CommandNames commandName, KeyCode keyCode)
		{
			if (KeyboardProfile.CheckUnreplaceableKey(keyCode))
			{
				return false;
			}
			if (KeyboardProfile.CheckUnreplaceableCommand(commandName))
			{
				return false;
			}
			if (InputKeyboard.ContainsKey(commandName))
			{
				// The old key is read before anything changes, so ReplaceInputKey can hand it to
				// the command that currently uses the new key. For example, with Jump on Space and
				// Attack on X, binding Jump to X moves Attack to Space.
				int num = InputKeyboard[commandName].Key;
				ReplaceInputKey(keyCode, num);
				InputKeyboard[commandName].SetKey(keyCode);
				GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandName);
				GameApp.SaveGameData();
			}
			return true;
		}

		/// <summary>
		/// Compares each stored key ID with the integer of the searched key. Each rebindable
		/// command that matches is reset and then given the old key ID, and an event is sent for
		/// it.
		/// </summary>
		private void ReplaceInputKey(KeyCode searchKeyCode, int newKeyCodeID)
		{
			CommandNames[] array = InputKeyboard.Keys.ToArray();

			int searchKeyCodeID = BitConvert.Enum32ToInt(searchKeyCode);
			for (int i = 0; i < array.Length; i++)
			{
				CommandNames commandNames = array[i];
				if (!KeyboardProfile.CheckUnreplaceableCommand(commandNames) && InputKeyboard[commandNames].Key == searchKeyCodeID)
				{
					InputKeyboard[commandNames].ResetValues();
					InputKeyboard[commandNames].Key = newKeyCodeID;
					GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandNames);
				}
			}
		}

		/// <summary>
		/// The keyboard, and any device without a case, returns false. On a pad, an unreplaceable
		/// command, an unreplaceable button or a command missing from the map also returns false
		/// with no change.
		/// </summary>
		public bool ChangeInputButton(CommandNames commandName, int buttonID)
		{
			switch (InputDevice)
			{
				case InputDevices.XBoxPad:
					if (!XBoxPadProfile.CheckUnreplaceableCommand(commandName))
					{
						if (XBoxPadProfile.CheckUnreplaceableButton(buttonID))
						{
							return false;
						}
						if (InputXboxPad.ContainsKey(commandName))
						{
							ReplaceInputXboxPadButton(buttonID, commandName);
							InputXboxPad[commandName].SetButton(buttonID);
							GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandName);
							GameApp.SaveGameData();
							return true;
						}
					}
					break;

				case InputDevices.DualShock:
					if (!DualShockProfile.CheckUnreplaceableCommand(commandName))
					{
						if (DualShockProfile.CheckUnreplaceableButton(buttonID))
						{
							return false;
						}
						if (InputDualShock.ContainsKey(commandName))
						{
							ReplaceInputDualShockButton(buttonID, commandName);
							InputDualShock[commandName].SetButton(buttonID);
							GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandName);
							GameApp.SaveGameData();
							return true;
						}
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Must run before SetButton on the changed command, because it copies that command's
		/// current binding. ButtonID -1 means no button and analog (-1, 0) means no analog. If the
		/// changed command has neither, the displaced command is left reset with nothing bound.
		/// </summary>
		private void ReplaceInputXboxPadButton(int buttonID, CommandNames replacedCommandName)
		{
			CommandNames[] array = InputXboxPad.Keys.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				CommandNames commandNames = array[i];
				if (!XBoxPadProfile.CheckUnreplaceableCommand(commandNames) && InputXboxPad[commandNames].CompareButton(buttonID))
				{
					InputXboxPad[commandNames].ResetValues();
					if (!InputXboxPad[replacedCommandName].CompareButton(-1))
					{
						InputXboxPad[commandNames].SetButton(InputXboxPad[replacedCommandName].ButtonID);
					}
					else if (!InputXboxPad[replacedCommandName].CompareAnalog(-1, 0))
					{
						InputXboxPad[commandNames].SetAnalog(InputXboxPad[replacedCommandName].AnalogID, InputXboxPad[replacedCommandName].AxisValue);
					}
					GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandNames);
				}
			}
		}

		/// <summary>
		/// Same as the Xbox version, but on the DualShock map and profile.
		/// </summary>
		private void ReplaceInputDualShockButton(int buttonID, CommandNames replacedCommandName)
		{
			CommandNames[] array = InputDualShock.Keys.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				CommandNames commandNames = array[i];
				if (!DualShockProfile.CheckUnreplaceableCommand(commandNames) && InputDualShock[commandNames].CompareButton(buttonID))
				{
					InputDualShock[commandNames].ResetValues();
					if (!InputDualShock[replacedCommandName].CompareButton(-1))
					{
						InputDualShock[commandNames].SetButton(InputDualShock[replacedCommandName].ButtonID);
					}
					else if (!InputDualShock[replacedCommandName].CompareAnalog(-1, 0))
					{
						InputDualShock[commandNames].SetAnalog(InputDualShock[replacedCommandName].AnalogID, InputDualShock[replacedCommandName].AxisValue);
					}
					GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandNames);
				}
			}
		}

		/// <summary>
		/// An analog the profile marks as inverted has its axis negated before both the conflict
		/// search and the store, so conflicts are compared in stored form. For example, axis 1 on
		/// an inverted analog is stored and matched as -1.
		/// </summary>
		public bool ChangeInputAnalog(CommandNames commandName, int analogID, int axisValue)
		{
			switch (InputDevice)
			{
				case InputDevices.XBoxPad:
					if (!XBoxPadProfile.CheckUnreplaceableCommand(commandName))
					{
						if (XBoxPadProfile.CheckUnreplaceableAnalog(analogID))
						{
							return false;
						}
						if (InputXboxPad.ContainsKey(commandName))
						{
							if (XBoxPadProfile.CheckInvertAnalog(analogID))
							{
								axisValue = -axisValue;
							}
							ReplaceInputXboxPadAnalog(analogID, axisValue, commandName);
							InputXboxPad[commandName].SetAnalog(analogID, axisValue);
							GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandName);
							GameApp.SaveGameData();
							return true;
						}
					}
					break;

				case InputDevices.DualShock:
					if (!DualShockProfile.CheckUnreplaceableCommand(commandName))
					{
						if (DualShockProfile.CheckUnreplaceableAnalog(analogID))
						{
							return false;
						}
						if (InputDualShock.ContainsKey(commandName))
						{
							if (DualShockProfile.CheckInvertAnalog(analogID))
							{
								axisValue = -axisValue;
							}
							ReplaceInputDualShockAnalog(analogID, axisValue, commandName);
							InputDualShock[commandName].SetAnalog(analogID, axisValue);
							GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandName);
							GameApp.SaveGameData();
							return true;
						}
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Matches on both the analog ID and the axis direction, so the two directions of one
		/// analog can be held by different commands without counting as a conflict.
		/// </summary>
		private void ReplaceInputXboxPadAnalog(int analogID, int axisValue, CommandNames replacedCommandName)
		{
			CommandNames[] array = InputXboxPad.Keys.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				CommandNames commandNames = array[i];
				if (!XBoxPadProfile.CheckUnreplaceableCommand(commandNames) && InputXboxPad[commandNames].CompareAnalog(analogID, axisValue))
				{
					InputXboxPad[commandNames].ResetValues();
					if (!InputXboxPad[replacedCommandName].CompareButton(-1))
					{
						InputXboxPad[commandNames].SetButton(InputXboxPad[replacedCommandName].ButtonID);
					}
					else if (!InputXboxPad[replacedCommandName].CompareAnalog(-1, 0))
					{
						InputXboxPad[commandNames].SetAnalog(InputXboxPad[replacedCommandName].AnalogID, InputXboxPad[replacedCommandName].AxisValue);
					}
					GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandNames);
				}
			}
		}

		private void ReplaceInputDualShockAnalog(int analogID, int axisValue, CommandNames replacedCommandName)
		{
			CommandNames[] array = InputDualShock.Keys.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				CommandNames commandNames = array[i];
				if (!DualShockProfile.CheckUnreplaceableCommand(commandNames) && InputDualShock[commandNames].CompareAnalog(analogID, axisValue))
				{
					InputDualShock[commandNames].ResetValues();
					if (!InputDualShock[replacedCommandName].CompareButton(-1))
					{
						InputDualShock[commandNames].SetButton(InputDualShock[replacedCommandName].ButtonID);
					}
					else if (!InputDualShock[replacedCommandName].CompareAnalog(-1, 0))
					{
						InputDualShock[commandNames].SetAnalog(InputDualShock[replacedCommandName].AnalogID, InputDualShock[replacedCommandName].AxisValue);
					}
					GlobalEvent<CommandNames>.Send(GlobalEventType.INPUT_KEYBINDS_CHANGED, commandNames);
				}
			}
		}

		/// <summary>
		/// Saves only when the value actually changes, and sends no event.
		/// </summary>
		public void SetDirectionalJump(bool value)
		{
			if (UseJumpOnDirectionUp != value)
			{
				UseJumpOnDirectionUp = value;
				GameApp.SaveGameData();
			}
		}

		/// <summary>
		/// Unlike Initialize, builds default maps for all three devices at once and selects the
		/// keyboard.
		/// </summary>
		public static GameDataInput CreateDefault()
		{
			return new GameDataInput
			{
				InputDevice = InputDevices.KeyBoard,
				InputKeyboard = KeyboardProfile.CreateDefault(),
				InputXboxPad = XBoxPadProfile.CreateDefault(),
				InputDualShock = DualShockProfile.CreateDefault(),
				UseJumpOnDirectionUp = true
			};
		}
	}
}
