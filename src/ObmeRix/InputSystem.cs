/*
 * Central input coordinator. It gathers the device components beneath it, registers itself with
 * InputManager, and every five seconds re-reads the connected joystick names so each device can
 * attach and set up. Each frame Update either captures a raw key, button or analog for rebinding,
 * or polls devices for character and UI commands. Devices on the active joystick slot get first
 * chance, and the first changed command is published to InputManager. The device that produced it
 * becomes the active device, and the other devices' hold values are reset. A short realtime block
 * pauses UI polling after directional moves in dialogs and after an analog capture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
	public class InputSystem : XBehaviour
	{
		/// <summary>
		/// Seconds that UI polling stays blocked after a directional change or an analog capture.
		/// </summary>
		private const float kDirectionalBlockTime = 0.2f;
		private const float kDetectDevicesIntervalTime = 5f;

		public InputDeviceSource[] Devices;
		public InputKeyboard Keyboard;
		public InputXBoxPad XBoxPad;
		public InputDualShock DualShock;

		private bool uiInputBlock;

		private KeyCode[] keyCodes;
		private string[] joystickAnalogNames;
		private string[] joystickNames;

		/// <summary>
		/// Filled by DetectAttachedJoystickName; the array built from it is passed to every
		/// device's Attach.
		/// </summary>
		private readonly List<string> joystickNameList = new List<string>();

		public string[] AttachedJoystickNames
		{
			get
			{
				return joystickNameList.ToArray();
			}
		}

		public override void AutoGetComponents()
		{
			Devices = GetComponentsInChildren<InputDeviceSource>();
			Keyboard = GetComponentInChildren<InputKeyboard>();
			XBoxPad = GetComponentInChildren<InputXBoxPad>();
			DualShock = GetComponentInChildren<InputDualShock>();
		}

		protected override void OnInit()
		{
			base.OnInit();

			// Same lookups as AutoGetComponents, done again at init so Devices and the named
			// device fields are set before InputManager receives this instance.
			Devices = GetComponentsInChildren<InputDeviceSource>();
			Keyboard = GetComponentInChildren<InputKeyboard>();
			XBoxPad = GetComponentInChildren<InputXBoxPad>();
			DualShock = GetComponentInChildren<InputDualShock>();

			InputManager.InputSystem = this;
			SetupKeyCodes();
			SetupAxisNames();
		}

		protected override void OnStart()
		{
			base.OnStart();

			GameApp.data.input.InitializeInputDevice();
			StartXCoroutine(ProcessDetectJoystick());
		}

		private void SetupKeyCodes()
		{
			// Every KeyCode value, scanned in order by GetInputKey.
			keyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
		}

		private void SetupAxisNames()
		{
			// Twenty axis name templates: index j is the analog ID reported during rebinding, and
			// {0} takes the joystick slot, so slot 2 with index 1 gives "joystick 2 analog 1".
			joystickAnalogNames = new string[]
			{
				"joystick {0} analog 0",
				"joystick {0} analog 1",
				"joystick {0} analog 2",
				"joystick {0} analog 3",
				"joystick {0} analog 4",
				"joystick {0} analog 5",
				"joystick {0} analog 6",
				"joystick {0} analog 7",
				"joystick {0} analog 8",
				"joystick {0} analog 9",
				"joystick {0} analog 10",
				"joystick {0} analog 11",
				"joystick {0} analog 12",
				"joystick {0} analog 13",
				"joystick {0} analog 14",
				"joystick {0} analog 15",
				"joystick {0} analog 16",
				"joystick {0} analog 17",
				"joystick {0} analog 18",
				"joystick {0} analog 19",
			};
		}

		private void DetectAttachedJoystickName()
		{
			joystickNameList.Clear();
			joystickNames = Input.GetJoystickNames();
			for (int i = 0; i < joystickNames.Length; i++)
			{
				joystickNameList.Add(joystickNames[i]);
			}
			joystickNames = null;
		}

		private void DetectAttachedJoystickDevices()
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				// Every device sees the full name list; an attached device reloads its bindings,
				// and joystick devices register their slot with GameOption under their device
				// type.
				Devices[i].Attach(joystickNameList.ToArray());
				if (Devices[i].IsAttached)
				{
					Devices[i].Setup();
					if (!Devices[i].IsNotJoystick)
					{
						GameOption.SetJoystickID(Devices[i].DeviceType, Devices[i].JoystickID);
					}
				}
			}
		}

		private IEnumerator ProcessDetectJoystick()
		{
			// One realtime wait object is reused for every pass; the first pass runs at start,
			// then one runs every five seconds without end.
			WaitForSecondsRealtime waitForSeconds = new WaitForSecondsRealtime(kDetectDevicesIntervalTime);
			while (true)
			{
				DetectAttachedJoystickName();
				DetectAttachedJoystickDevices();

				yield return waitForSeconds;
			}
		}

		private void Update()
		{
			// Nothing is polled until start has run, since device detection and input
			// initialization begin there.
			if (!isStarted)
			{
				return;
			}

			// While rebinding, only raw capture runs and no character or UI commands are produced.
			if (GameOption.IsChangigInputControl)
			{
				RefreshDevicesForChange();
				return;
			}

			if (!GameOption.IsLockCharacterInput)
			{
				RefreshDevicesForCharacter();
			}

			// uiInputBlock stays set for 0.2 s after StartBlockUIInputDirectional.
			if (!GameOption.IsLockUIInput && !uiInputBlock)
			{
				RefreshDevicesForUI();
			}
		}

		private void RefreshDevicesForChange()
		{
			// A slot above 0 means the active device is handled as a joystick; otherwise any
			// pressed key is recorded as a keyboard binding.
			int joyID = GameOption.GetJoystickID(GameApp.data.input.InputDevice);
			bool isJoystick = (joyID > 0);

			KeyCode key = GetInputKey();
			if (isJoystick)
			{
				// A pressed key is tried as a joystick button first, and a pressed key that is not
				// one records nothing; the axes are scanned only when no key is down.
				if (key != KeyCode.None)
				{
					// 버튼
					int buttonID = GetInputButtonID(key);
					if (buttonID >= 0)
					{
						InputManager.ChangeButton(joyID, buttonID);
						return;
					}
				}
				else
				{
					// 축
					int analogID, axis;
					GetAnalogID(joystickAnalogNames, joyID, out analogID, out axis);
					if (Mathf.Abs(axis) > 0)
					{
						InputManager.ChangeAnalog(joyID, analogID, axis);
						StartBlockUIInputDirectional();
						return;
					}
				}
			}
			else
			{
				// 키보드
				if (key != KeyCode.None)
				{
					InputManager.ChangeKey(key);
				}
			}
		}

		private KeyCode GetInputKey()
		{
			// anyKeyDown lets frames without a press skip the full scan; otherwise the first
			// KeyCode in enum order pressed this frame wins.
			if (!Input.anyKeyDown)
			{
				return KeyCode.None;
			}

			for (int i = 0; i < keyCodes.Length; i++)
			{
				if (Input.GetKeyDown(keyCodes[i]))
				{
					return keyCodes[i];
				}
			}

			return KeyCode.None;
		}

		/// <summary>
		/// Checks the longer names first, since names containing Joystick2 or Joystick1 also
		/// contain Joystick. The result is the key's integer value modulo the matched divisor, so a
		/// value of 352 on a Joystick1 key gives 352 % 350 = 2. Keys without Joystick in the name
		/// give -1.
		/// </summary>
		private int GetInputButtonID(KeyCode keyCode)
		{
			string name = keyCode.ToString();
			if (name.Contains("Joystick2"))
			{
				return (BitConvert.Enum32ToInt(keyCode) % 370);
			}
			if (name.Contains("Joystick1"))
			{
				return (BitConvert.Enum32ToInt(keyCode) % 350);
			}
			if (name.Contains("Joystick"))
			{
				return (BitConvert.Enum32ToInt(keyCode) % 330);
			}
			return -1;
		}

		/// <summary>
		/// Reports the first axis whose reading reaches the 0.3 dead zone, rounded to an integer.
		/// Mathf.RoundToInt rounds halves to even, so 0.8 gives 1, -0.6 gives -1, and 0.4 or 0.5
		/// give 0, which the caller treats as no movement. With no axis past the dead zone the
		/// outputs are -1 and 0.
		/// </summary>
		private void GetAnalogID(string[] joystickAxisNames, int joystickID, out int analogID, out int axisRaw)
		{
			float tAxis;
			float deadZone = 0.3f;
			InputDevices inputDevice = GameApp.data.input.InputDevice;

			for (int j = 0; j < joystickAxisNames.Length; j++)
			{
				// When the active device type is DualShock, analog indices 3 and 4 are never
				// reported.
				if (inputDevice == InputDevices.DualShock)
				{
					if (j == 3 || j == 4)
					{
						continue;
					}
				}

				if (!string.IsNullOrEmpty(joystickAxisNames[j]))
				{
					tAxis = Input.GetAxis(string.Format(joystickAxisNames[j], joystickID));
					if (Mathf.Abs(tAxis) < deadZone)
					{
						continue;
					}

					analogID = j;
					axisRaw = Mathf.RoundToInt(tAxis);
					return;
				}
			}

			analogID = -1;
			axisRaw = 0;
		}

		private void RefreshDevicesForCharacter()
		{
			// If none of the devices on the active slot reports a change, the other attached
			// devices are polled, so the active device keeps priority when several send input
			// together.
			int joystickID = GameOption.GetJoystickID(GameApp.data.input.InputDevice);
			if (!RefreshActivatedDeviceForCharacter(joystickID))
			{
				RefreshDeactivatedDeviceForCharacter(joystickID);
			}
		}

		/// <summary>
		/// Stops at the first attached device on this slot whose command changed. That device
		/// becomes the active input device, every other device's hold values are reset, and its
		/// command is published. Devices after it are not refreshed this frame.
		/// </summary>
		private bool RefreshActivatedDeviceForCharacter(int joystickID)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].IsAttached && Devices[i].JoystickID == joystickID)
				{
					Devices[i].RefreshForCharacter();
					if (Devices[i].IsCharacterCommandChanged)
					{
						GameApp.data.input.SetInputDevice(Devices[i].DeviceType);

						ResetCharacterHoldValue(Devices[i].DeviceType);
						InputManager.SetCharacterCommand(Devices[i].CharacterCommand);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same steps as the activated pass, but over devices on other slots, so any other attached
		/// device can take over once it sends input.
		/// </summary>
		private bool RefreshDeactivatedDeviceForCharacter(int joystickID)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].IsAttached && Devices[i].JoystickID != joystickID)
				{
					Devices[i].RefreshForCharacter();
					if (Devices[i].IsCharacterCommandChanged)
					{
						GameApp.data.input.SetInputDevice(Devices[i].DeviceType);

						ResetCharacterHoldValue(Devices[i].DeviceType);
						InputManager.SetCharacterCommand(Devices[i].CharacterCommand);
						return true;
					}
				}
			}
			return false;
		}

		public void ResetCharacterHoldValue()
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				Devices[i].ResetCharacterHoldValue();
			}
		}

		/// <summary>
		/// Skips devices of the given type, so the device that just produced input keeps its
		/// accumulating hold time.
		/// </summary>
		public void ResetCharacterHoldValue(InputDevices exceptedDevice)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].DeviceType != exceptedDevice)
				{
					Devices[i].ResetCharacterHoldValue();
				}
			}
		}

		private void RefreshDevicesForUI()
		{
			int joystickID = GameOption.GetJoystickID(GameApp.data.input.InputDevice);
			if (!RefreshActivatedDeviceForUI(joystickID))
			{
				RefreshDeactivatedDeviceForUI(joystickID);
			}
		}

		private bool RefreshActivatedDeviceForUI(int joystickID)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].IsAttached && Devices[i].JoystickID == joystickID)
				{
					Devices[i].RefreshForUI();
					if (Devices[i].IsUICommandChanged)
					{
						GameApp.data.input.SetInputDevice(Devices[i].DeviceType);

						ResetUIHoldValue(Devices[i].DeviceType);
						InputManager.SetUICommand(Devices[i].UICommand);

						// While a dialog is open, a changed direction starts the 0.2 s block,
						// during which Update skips UI polling entirely.
						if (UI.DialogManager.Instance.OpenedDialog != null)
						{
							if (Devices[i].IsUICommandDirectionalChanged)
							{
								StartBlockUIInputDirectional();
							}
						}
						return true;
					}
				}
			}
			return false;
		}

		private bool RefreshDeactivatedDeviceForUI(int joystickID)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].IsAttached && Devices[i].JoystickID != joystickID)
				{
					Devices[i].RefreshForUI();
					if (Devices[i].IsUICommandChanged)
					{
						GameApp.data.input.SetInputDevice(Devices[i].DeviceType);

						ResetUIHoldValue(Devices[i].DeviceType);
						InputManager.SetUICommand(Devices[i].UICommand);

						if (UI.DialogManager.Instance.OpenedDialog != null)
						{
							if (Devices[i].IsUICommandDirectionalChanged)
							{
								StartBlockUIInputDirectional();
							}
						}
						return true;
					}
				}
			}
			return false;
		}

		public void ResetUIHoldValue()
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				Devices[i].ResetUIHoldValue();
			}
		}

		public void ResetUIHoldValue(InputDevices exceptedDevice)
		{
			for (int i = 0; i < Devices.Length; i++)
			{
				if (Devices[i].DeviceType != exceptedDevice)
				{
					Devices[i].ResetUIHoldValue();
				}
			}
		}

		protected void StartBlockUIInputDirectional()
		{
			StartXCoroutine(ProcessReleaseBlock(kDirectionalBlockTime));
		}

		/// <summary>
		/// The flag is one bool shared by all blocks, so if a second block starts while one is
		/// running, whichever finishes first clears it.
		/// </summary>
		protected IEnumerator ProcessReleaseBlock(float blockDuration)
		{
			uiInputBlock = true;
			yield return new WaitForSecondsRealtime(blockDuration);
			uiInputBlock = false;
		}
	}
}
