/*
 * Turns DualShock controller readings into the inherited characterCommand and uiCommand each time
 * a refresh method runs. Each direction reads a primary and a secondary command through GetAxis,
 * and the first side checked wins when both pass MinAxis: left for horizontal, up for vertical.
 * Button commands record press and release edges, while held Attack and held Submit add
 * Time.deltaTime into the charge and drag timers. Attach picks the first connected device whose
 * lowercased name DualShockProfile recognises, and AddMissingInput fills gaps in the stored
 * control map from that profile.
 */
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix
{
    public class InputDualShock : InputDeviceSource
    {
        /// <summary>
        /// Dead zone: a reading counts only when it lies strictly beyond plus or minus MinAxis, so
        /// a reading of exactly MinAxis becomes 0.
        /// </summary>
        public float MinAxis;

        /// <summary>
        /// Scratch values shared by both refresh methods and overwritten on every read; only the
        /// values copied into the command objects matter.
        /// </summary>
        private float directionalX;
        private float directionalY;

        protected override void AddMissingInput()
        {
            // The order is read, fill, then write back: DualShockProfile.AddMissingInput edits the
            // map through ref, and SetInputDeviceControl stores the result under this device type.
            inputDeviceControl = GameApp.data.input.GetInputDeviceControl(DeviceType);
            DualShockProfile.AddMissingInput(ref inputDeviceControl);
            GameApp.data.input.SetInputDeviceControl(DeviceType, inputDeviceControl);
        }

        public override void RefreshForCharacter()
        {
            // Reset runs before the null check, so with no GameApp.data the command stays in its
            // reset state instead of keeping last frame's input.
            characterCommand.Reset();

            if (GameApp.data == null)
            {
                return;
            }

            // Left is tried first. With MinAxis 0.2, a left reading of -0.5 gives -0.5 and right
            // is never read. A left reading of -0.1 falls through, and then a right reading of 0.8
            // gives 0.8; otherwise the result is 0.
            directionalX = GetAxis(new CommandNames[] { CommandNames.DirectionLeft, CommandNames.DirectionLeft2 });
            if (directionalX < -MinAxis)
            {
                characterCommand.directionalX = directionalX;
            }
            else
            {
                directionalX = GetAxis(new CommandNames[] { CommandNames.DirectionRight, CommandNames.DirectionRight2 });
                if (directionalX > MinAxis)
                {
                    characterCommand.directionalX = directionalX;
                }
                else
                {
                    characterCommand.directionalX = 0;
                }
            }

            // Vertical uses the opposite order: up, the positive side, is tried first, and down
            // must read below -MinAxis.
            directionalY = GetAxis(new CommandNames[] { CommandNames.DirectionUp, CommandNames.DirectionUp2 });
            if (directionalY > MinAxis)
            {
                characterCommand.directionalY = directionalY;
            }
            else
            {
                directionalY = GetAxis(new CommandNames[] { CommandNames.DirectionDown, CommandNames.DirectionDown2 });
                if (directionalY < -MinAxis)
                {
                    characterCommand.directionalY = directionalY;
                }
                else
                {
                    characterCommand.directionalY = 0;
                }
            }

             // Down and Up are single-frame edges. chargeUp is the release of Attack, the same
             // button whose press sets attackDown.
             characterCommand.jumpDown = GetControlDown(CommandNames.Jump);
             characterCommand.jumpUp = GetControlUp(CommandNames.Jump);
             characterCommand.dash = GetControlDown(CommandNames.Dash);
             characterCommand.attackDown = GetControlDown(CommandNames.Attack);
             characterCommand.chargeUp = GetControlUp(CommandNames.Attack);
             characterCommand.skillDown = GetControlDown(CommandNames.Skill);
             characterCommand.interaction = GetControlDown(CommandNames.Interaction);
             characterCommand.talk = GetControlDown(CommandNames.Talk);
             characterCommand.activeGear = GetControlDown(CommandNames.ActiveGear);
             characterCommand.hyperCore = GetControlDown(CommandNames.ActiveCore);
             characterCommand.subWeapon = GetControlDown(CommandNames.SubWeapon);
             characterCommand.reload = GetControlDown(CommandNames.Reload);

            // chargeHold grows by the frame time while Attack is held and returns to 0 on any
            // frame it is not held. At 60 frames per second, 30 held frames give about 0.5.
            if (GetControlValue(CommandNames.Attack))
            {
                chargeHold += Time.deltaTime;
            }
            else
            {
                chargeHold = 0.0f;
            }

            characterCommand.chargeHold = chargeHold;
        }

        public override void RefreshForUI()
        {
            uiCommand.Reset();

            directionalX = GetAxis(new CommandNames[] { CommandNames.UIDirectionLeft, CommandNames.UIDirectionLeft2 });
            if (directionalX < -MinAxis)
            {
                uiCommand.directionalX = directionalX;
            }
            else
            {
                directionalX = GetAxis(new CommandNames[] { CommandNames.UIDirectionRight, CommandNames.UIDirectionRight2 });
                if (directionalX > MinAxis)
                {
                    uiCommand.directionalX = directionalX;
                }
                else
                {
                    uiCommand.directionalX = 0;
                }
            }

            directionalY = GetAxis(new CommandNames[] { CommandNames.UIDirectionUp, CommandNames.UIDirectionUp2 });
            if (directionalY > MinAxis)
            {
                uiCommand.directionalY = directionalY;
            }
            else
            {
                directionalY = GetAxis(new CommandNames[] { CommandNames.UIDirectionDown, CommandNames.UIDirectionDown2 });
                if (directionalY < -MinAxis)
                {
                    uiCommand.directionalY = directionalY;
                }
                else
                {
                    uiCommand.directionalY = 0;
                }
            }

            // The Submit branches exclude each other, so the press frame sets only submit, and
            // held time starts adding only from the next frame.
            if (GetControlDown(CommandNames.Submit))
            {
                uiCommand.submit = true;
            }
            else
            {
                if (GetControlUp(CommandNames.Submit))
                {
                    // Release sets dragUp and zeroes both the timer and the rate.
                    uiCommand.dragUp = true;
                    uiCommand.upgradeTime = 0.0f;
                    uiCommand.upgradeRate = 0.0f;
                }
                else
                {
                    if (GetControlValue(CommandNames.Submit))
                    {
                        // upgradeRate is the held time as a fraction of one second, clamped to
                        // 0..1: 0.5 s gives 0.5 and 1.5 s gives 1. drag becomes true only after
                        // more than one second.
                        uiCommand.upgradeTime += Time.deltaTime;
                        uiCommand.upgradeRate = Mathf.Clamp01(uiCommand.upgradeTime / 1f);
                        if (uiCommand.upgradeTime > 1f)
                        {
                            uiCommand.drag = true;
                        }
                        else
                        {
                            uiCommand.drag = false;
                        }
                    }
                }
            }

            if (GetControlDown(CommandNames.Reload))
            {
                // restock is only ever set true here; clearing it is left to Reset at the top.
                uiCommand.restock = true;
            }

            uiCommand.cancel = GetControlDown(CommandNames.Cancel);
            uiCommand.pause = GetControlDown(CommandNames.Pause);
            uiCommand.information = GetControlDown(CommandNames.Information);
            uiCommand.dangerTrait = GetControlDown(CommandNames.RiskTrait);
        }

        protected override bool CheckInvertAnalog(int analogID)
        {
            return DualShockProfile.CheckInvertAnalog(analogID);
        }

        public override void Attach(string[] deviceNames)
        {
            for (int i = 0; i < deviceNames.Length; i++)
            {
                // Names are lowercased before matching, and empty entries are skipped.
                var n = deviceNames[i].ToLower();
                if (!string.IsNullOrEmpty(n))
                {
                    if (DualShockProfile.ContainsDeviceName(n))
                    {
                        isAttached = true;
                        // Device names come in slot order and joystick numbers start at 1, so the
                        // first match at index i becomes JoystickID i + 1. If nothing matches, the
                        // device is left detached with ID 0.
                        JoystickID = i + 1;
                        return;
                    }
                }
            }
            isAttached = false;
            JoystickID = 0;
        }

        /// <summary>
        /// Fixed to DualShock; AddMissingInput uses it as the key for this device's control map.
        /// </summary>
        public override InputDevices DeviceType
        {
            get
            {
                return InputDevices.DualShock;
            }
        }

        public override string Name
        {
            get
            {
                return "PlayStation Controller";
            }
        }
    }
}
