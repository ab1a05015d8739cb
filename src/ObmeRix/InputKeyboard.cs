/*
 * Keyboard-and-mouse device. On start it completes its stored bindings from the keyboard profile
 * and saves them back. Each frame it turns held, pressed and released keys into digital commands.
 * Directions snap to -1, 0 or 1, button commands are raised only on the frame of a press or
 * release, and holding attack or a submit key accumulates time. It reports itself as not a
 * joystick and attaches on the first detection pass whatever joystick names are given.
 */
using UnityEngine;

namespace ObmeRix
{
	public class InputKeyboard : InputDeviceSource
	{
		public override InputDevices DeviceType
		{
			get
			{
				return InputDevices.KeyBoard;
			}
		}

		public override string Name
		{
			get
			{
				return "Keyboard & Mouse";
			}
		}

		public override bool IsNotJoystick
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Load, fill gaps from KeyboardProfile, then store back, so later reloads from the keybind
		/// events see the completed map.
		/// </summary>
		protected override void AddMissingInput()
		{
			inputDeviceControl = GameApp.data.input.GetInputDeviceControl(DeviceType);
			ObmeRix.Data.Game.KeyboardProfile.AddMissingInput(ref inputDeviceControl);
			GameApp.data.input.SetInputDeviceControl(DeviceType, inputDeviceControl);
		}

		public override void RefreshForCharacter()
		{
			// Reset first, because the flags below are only ever set to true and would otherwise
			// keep last frame's presses.
			characterCommand.Reset();

			// Up wins over Down when both are held, and Right wins over Left below.
			if (GetKey(CommandNames.DirectionUp))
			{
				characterCommand.directionalY = 1;
			}
			else if (GetKey(CommandNames.DirectionDown))
			{
				characterCommand.directionalY = -1;
			}
			else
			{
				characterCommand.directionalY = 0;
			}

			if (GetKey(CommandNames.DirectionRight))
			{
				characterCommand.directionalX = 1;
			}
			else if (GetKey(CommandNames.DirectionLeft))
			{
				characterCommand.directionalX = -1;
			}
			else
			{
				characterCommand.directionalX = 0;
			}

			// With this option on, pressing or releasing DirectionUp also produces jump edges,
			// alongside the Jump binding itself.
			if (GameApp.data.input.UseJumpOnDirectionUp)
			{
				if (GetKeyDown(CommandNames.DirectionUp)) { characterCommand.jumpDown = true; }
				if (GetKeyUp(CommandNames.DirectionUp)) { characterCommand.jumpUp = true; }
			}

			if (GetKeyDown(CommandNames.Jump)) { characterCommand.jumpDown = true; }
			if (GetKeyUp(CommandNames.Jump)) { characterCommand.jumpUp = true; }
			if (GetKeyDown(CommandNames.Dash)) { characterCommand.dash = true; }

			if (GetKeyDown(CommandNames.SubWeapon)) { characterCommand.subWeapon = true; }
			if (GetKeyDown(CommandNames.Skill)) { characterCommand.skillDown = true; }
			if (GetKeyUp(CommandNames.Skill)) { characterCommand.skillUp = true; }

			if (GetKeyDown(CommandNames.Attack)) { characterCommand.attackDown = true; }
			// Releasing attack reports chargeUp on the same frame that chargeHold drops back to 0
			// below.
			if (GetKeyUp(CommandNames.Attack)) { characterCommand.chargeUp = true; }

			if (GetKeyDown(CommandNames.Interaction)) { characterCommand.interaction = true; }
			if (GetKeyDown(CommandNames.Talk)) { characterCommand.talk = true; }
			if (GetKeyDown(CommandNames.Parrying)) { characterCommand.parrying = true; }
			if (GetKeyDown(CommandNames.Reload)) { characterCommand.reload = true; }
			if (GetKeyDown(CommandNames.ActiveGear)) { characterCommand.activeGear = true; }
			if (GetKeyDown(CommandNames.ActiveCore)) { characterCommand.hyperCore = true; }

			// Adds each frame's time while attack is held; at 60 frames per second, 30 held frames
			// give about 0.5 s. The value is written into the command on each refresh, including
			// the 0 after release.
			if (GetKey(CommandNames.Attack))
			{
				chargeHold += Time.deltaTime;
			}
			else
			{
				chargeHold = 0;
			}

			characterCommand.chargeHold = chargeHold;
		}

		public override void RefreshForUI()
		{
			uiCommand.Reset();

			if (GetKey(CommandNames.UIDirectionUp))
			{
				uiCommand.directionalY = 1;
			}
			else if (GetKey(CommandNames.UIDirectionDown))
			{
				uiCommand.directionalY = -1;
			}
			else
			{
				uiCommand.directionalY = 0;
			}

			if (GetKey(CommandNames.UIDirectionRight))
			{
				uiCommand.directionalX = 1;
			}
			else if (GetKey(CommandNames.UIDirectionLeft))
			{
				uiCommand.directionalX = -1;
			}
			else
			{
				uiCommand.directionalX = 0;
			}

			// A press sets submit; on later held frames upgradeTime grows by the frame time and
			// upgradeRate is that time over one second clamped to 0..1 (0.4 s gives 0.4, 1.5 s
			// gives 1). Drag turns true only after one second, and release zeroes both values and
			// sets dragUp.
			if (GetKeyDown(CommandNames.Submit)) { uiCommand.submit = true; }
			else if (GetKey(CommandNames.Submit))
			{
				uiCommand.upgradeTime += Time.deltaTime;
				uiCommand.upgradeRate = Mathf.Clamp01(uiCommand.upgradeTime / 1f);
				uiCommand.drag = (uiCommand.upgradeTime > 1f);
			}
			else if (GetKeyUp(CommandNames.Submit))
			{
				uiCommand.upgradeTime = 0;
				uiCommand.upgradeRate = 0;
				uiCommand.dragUp = true;
			}

			// Submit2 drives the same fields, so holding both keys adds the frame time twice per
			// refresh.
			if (GetKeyDown(CommandNames.Submit2)) { uiCommand.submit = true; }
			else if (GetKey(CommandNames.Submit2))
			{
				uiCommand.upgradeTime += Time.deltaTime;
				uiCommand.upgradeRate = Mathf.Clamp01(uiCommand.upgradeTime / 1f);
				uiCommand.drag = (uiCommand.upgradeTime > 1f);
			}
			else if (GetKeyUp(CommandNames.Submit2))
			{
				uiCommand.upgradeTime = 0;
				uiCommand.upgradeRate = 0;
				uiCommand.dragUp = true;
			}

			if (GetKeyDown(CommandNames.Reload)) { uiCommand.restock = true; }

			// Either cancel binding raises the same cancel flag.
			if (GetKeyDown(CommandNames.Cancel)) { uiCommand.cancel = true; }
			if (GetKeyDown(CommandNames.Cancel2)) { uiCommand.cancel = true; }
			if (GetKeyDown(CommandNames.Pause)) { uiCommand.pause = true; }
			if (GetKeyDown(CommandNames.Information)) { uiCommand.information = true; }
			if (GetKeyDown(CommandNames.RiskTrait)) { uiCommand.dangerTrait = true; }
		}

		/// <summary>
		/// Ignores the joystick names: the keyboard becomes attached on the first call and stays
		/// attached.
		/// </summary>
		public override void Attach(string[] deviceNames)
		{
			if (!isAttached)
			{
				isAttached = true;
			}
		}
	}
}
