/*
 * Static hand-off point between the input system and the rest of the game. It holds the latest
 * character and UI commands set by the active device, along with the last raw key, button or
 * analog captured while rebinding. The getters create an empty command on first use and return its
 * Clone, and the Change methods record one kind of input and zero the others.
 */
using UnityEngine;

namespace ObmeRix
{
	public static class InputManager
	{
		/// <summary>
		/// Assigned by InputSystem during its init.
		/// </summary>
		public static InputSystem InputSystem { get; set; }

		private static CommandInfo commandCharacter;
		private static UICommandInfo commandUI;

		private static KeyCode keyCode;
		private static int buttonID;
		private static int analogID;
		private static int analogValue;
		private static int joystickID;

		public static KeyCode KeyCode
		{
			get { return keyCode; }
		}

		public static int ButtonID
		{
			get { return buttonID; }
		}

		public static int AnalogID
		{
			get { return analogID; }
		}

		public static int AnalogValue
		{
			get { return analogValue; }
		}

		public static int JoystickID
		{
			get { return joystickID; }
		}

		public static void SetCharacterCommand(CommandInfo command)
		{
			commandCharacter = command;
		}

		public static void SetUICommand(UICommandInfo command)
		{
			commandUI = command;
		}

		/// <summary>
		/// Creates an empty command if none has been set yet, so this never returns null itself.
		/// </summary>
		public static CommandInfo GetCharacterCommand()
		{
			if (commandCharacter == null)
			{
				commandCharacter = new CommandInfo();
			}
			return commandCharacter.Clone();
		}

		public static void ResetCharacterCommand()
		{
			if (commandCharacter != null)
			{
				commandCharacter.Reset();
			}
		}

		public static UICommandInfo GetUICommand()
		{
			if (commandUI == null)
			{
				commandUI = new UICommandInfo();
			}
			return commandUI.Clone();
		}

		public static void ResetUICommand()
		{
			if (commandUI != null)
			{
				commandUI.Reset();
			}
		}

		/// <summary>
		/// Each Change method stores one source and zeroes the other fields, so values from an
		/// earlier capture never mix with the new one.
		/// </summary>
		public static void ChangeKey(KeyCode _keyCode)
		{
			keyCode = _keyCode;
			buttonID = 0;
			analogID = 0;
			analogValue = 0;
			joystickID = 0;
		}

		public static void ChangeButton(int _joystickID, int _buttonID)
		{
			keyCode = 0;
			buttonID = _buttonID;
			analogID = 0;
			analogValue = 0;
			joystickID = _joystickID;
		}

		public static void ChangeAnalog(int _joystickID, int _analogID, int _analogValue)
		{
			keyCode = 0;
			buttonID = 0;
			analogID = _analogID;
			analogValue = _analogValue;
			joystickID = _joystickID;
		}

		public static void ResetChangeKey()
		{
			keyCode = 0;
		}

		public static void ResetChangeJoystick()
		{
			joystickID = 0;
		}

		public static void ResetChangeButton()
		{
			buttonID = 0;
		}

		/// <summary>
		/// Unlike ResetChangeButton, which sets 0, this sets the button ID to -1.
		/// </summary>
		public static void ResetChangeInput()
		{
			keyCode = 0;
			buttonID = -1;
			analogID = 0;
			analogValue = 0;
			joystickID = 0;
		}
	}
}
