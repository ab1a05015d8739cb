using System;
using ObmeRix.Data.Game;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The title scene's InputSystem (keyboard and pads) turning Input.SetKey/SetButton into the game's commands.
    public class InputTests : GameTest, IDisposable
    {
        /// <summary>
        /// Every test starts in the title scene; the two frames let its input objects start before
        /// any key is set.
        /// </summary>
        public InputTests()
        {
            GameApp.ChangeScene(GameApp.TITLE_SCENE_NAME);
            Step(2);
        }

        /// <summary>
        /// Undoes what a test may leave behind (rebinding mode, attached pads, held commands)
        /// before the base cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            GameOption.SetChangingCommandInput(false);
            GameOption.RemoveJoystickID(InputDevices.XBoxPad);
            GameOption.RemoveJoystickID(InputDevices.DualShock);
            InputManager.ResetCharacterCommand();
            InputManager.ResetUICommand();
            base.Dispose();
        }

        // The commands of the frame in which the key went down.
        private static CommandInfo Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Step(1);
            CommandInfo command = InputManager.GetCharacterCommand();
            // Releasing the key and stepping once more lets the next Press see a fresh key-down
            // rather than a held key.
            Input.SetKey(key, false);
            Step(1);
            return command;
        }

        [Fact]
        public void KeyboardKeysBecomeCharacterCommands()
        {
            Assert.True(Press(KeyCode.Z).jumpDown);
            Assert.True(Press(KeyCode.C).dash);
            Assert.True(Press(KeyCode.UpArrow).jumpDown);          // jump with Up is on by default

            Input.SetKey(KeyCode.RightArrow, true);
            Input.SetKey(KeyCode.X, true);
            // 30 frames at 60 frames a second is about 0.5 s of holding X, hence the 0.45 to 0.55
            // range for chargeHold.
            Step(30);
            CommandInfo held = InputManager.GetCharacterCommand();
            Assert.Equal(1f, held.directionalX);
            Assert.InRange(held.chargeHold, 0.45f, 0.55f);
            Input.SetKey(KeyCode.X, false);
            Step(1);
            // Letting go of X after a hold gives chargeUp in the next frame.
            Assert.True(InputManager.GetCharacterCommand().chargeUp);
            Input.SetKey(KeyCode.RightArrow, false);

            // Up no longer jumps once the option is off; a locked character gets no command.
            GameApp.data.input.SetDirectionalJump(false);
            Assert.False(Press(KeyCode.UpArrow).jumpDown);
            GameOption.LockCharacterInput();
            // The reset drops the command read before the lock, so only the locked frames are
            // checked.
            InputManager.ResetCharacterCommand();
            Assert.False(Press(KeyCode.Z).jumpDown);
            GameOption.UnlockCharacterInput();
            Assert.True(Press(KeyCode.Z).jumpDown);
        }

        // InputKeyboard registers INPUT_KEYBINDS_INITIALIZED in XBehaviour's RegisterGlobalEvent.
        [Fact]
        public void AGlobalEventHandlerIsCalledWhileEnabledAndNotAfterDisable()
        {
            InputKeyboard keyboard = UnityEngine.Object.FindObjectOfType<InputKeyboard>();
            GameDataInput input = GameApp.data.input;

            // Reset to defaults (new bindings) while enabled: the keyboard reloads them.
            input.InputKeyboard[CommandNames.Jump].SetKey(KeyCode.J);
            // Initialize restores the default bindings and drops the J set just before, so Z jumps
            // again and J doesn't.
            input.Initialize();
            GlobalEvent.Send(GlobalEventType.INPUT_KEYBINDS_INITIALIZED);
            Assert.True(Press(KeyCode.Z).jumpDown);
            Assert.False(Press(KeyCode.J).jumpDown);

            // Disabled: the event no longer reaches it, it keeps the bindings it had.
            keyboard.enabled = false;
            // Bindings are reset and then J is set, but the disabled keyboard never hears the
            // event: Z still jumps.
            input.Initialize();
            input.InputKeyboard[CommandNames.Jump].SetKey(KeyCode.J);
            GlobalEvent.Send(GlobalEventType.INPUT_KEYBINDS_INITIALIZED);
            Assert.True(Press(KeyCode.Z).jumpDown);

            // Enabled again: registered again.
            keyboard.enabled = true;
            // Re-enabling registers the handler again, so this event loads the J binding.
            GlobalEvent.Send(GlobalEventType.INPUT_KEYBINDS_INITIALIZED);
            Assert.True(Press(KeyCode.J).jumpDown);
        }

        // A new key for a command (the settings' key bindings list catches it): the command that had the key
        // gets the old one; reserved keys and commands are refused; the bindings are saved.
        [Fact]
        public void RebindingAKeySwapsBindingsAndRefusesReservedOnes()
        {
            GameDataInput input = GameApp.data.input;
            // X was Attack's key: Jump takes X and Attack takes Jump's old Z.
            Assert.True(input.ChangeInputKey(CommandNames.Jump, KeyCode.X));
            Assert.True(Press(KeyCode.X).jumpDown);
            Assert.True(Press(KeyCode.Z).attackDown);

            // Escape is a reserved key and Submit a reserved command; both are refused and Dash
            // keeps C.
            Assert.False(input.ChangeInputKey(CommandNames.Dash, KeyCode.Escape));
            Assert.False(input.ChangeInputKey(CommandNames.Submit, KeyCode.V));
            Assert.True(Press(KeyCode.C).dash);

            // Initialize reloads the saved bindings, so the swap must have been saved.
            GameApp.Initialize();
            Assert.Equal((int)KeyCode.X, GameApp.data.input.InputKeyboard[CommandNames.Jump].Key);
            Assert.Equal((int)KeyCode.Z, GameApp.data.input.InputKeyboard[CommandNames.Attack].Key);
        }

        // A device fills in the bindings a save lacks when the input system starts.
        [Fact]
        public void TheKeyboardFillsInBindingsTheSaveLacks()
        {
            GameDataInput input = GameApp.data.input;
            input.InputKeyboard.Remove(CommandNames.Jump);
            input.InputKeyboard.Remove(CommandNames.Parrying);
            input.InputKeyboard.Remove(CommandNames.Submit2);
            // Reloading the title scene restarts the input system, which fills the three removed
            // commands with their defaults.
            GameApp.ChangeScene(GameApp.TITLE_SCENE_NAME);
            Step(2);

            Assert.Equal((int)KeyCode.Z, input.InputKeyboard[CommandNames.Jump].Key);
            Assert.True(Press(KeyCode.Z).jumpDown);
            Assert.Equal((int)KeyCode.LeftShift, input.InputKeyboard[CommandNames.Parrying].Key);
            Assert.True(Press(KeyCode.LeftShift).parrying);
            Assert.Equal((int)KeyCode.Return, input.InputKeyboard[CommandNames.Submit2].Key);
        }

        // A pad found by the 5 s scan is attached; its button makes it the input device, a key makes the keyboard it again.
        [Fact]
        public void APluggedPadIsDetectedAndBecomesTheInputDevice()
        {
            int deviceChanges = 0;
            GlobalCallback onChanged = () => deviceChanges++;
            GlobalEvent.Register(GlobalEventType.INPUT_DEVICE_CHANGED, onChanged);
            try
            {
                Input.SetJoystickNames("Controller (Xbox One For Windows)");
                // 301 frames is one frame past the 5 s scan at 60 frames a second.
                Step(5 * 60 + 1);
                // The pad gets ID 1, matching the "joystick 1" button names below.
                Assert.Equal(1, GameOption.GetJoystickID(InputDevices.XBoxPad));
                Assert.Equal(0, GameOption.GetJoystickID(InputDevices.DualShock));

                Input.SetButton("joystick 1 button 0", true);
                Step(1);
                Assert.True(InputManager.GetCharacterCommand().jumpDown);
                Assert.Equal(InputDevices.XBoxPad, GameApp.data.input.InputDevice);
                Input.SetButton("joystick 1 button 0", false);
                Step(1);

                Assert.True(Press(KeyCode.Z).jumpDown);
                Assert.Equal(InputDevices.KeyBoard, GameApp.data.input.InputDevice);
                // Two changes: keyboard to pad, then pad back to keyboard.
                Assert.Equal(2, deviceChanges);

                // A DualShock is told by its name.
                Input.SetJoystickNames("Wireless Controller");
                // The new name replaces the Xbox one, and the next scan attaches it as a
                // DualShock.
                Step(5 * 60 + 1);
                Assert.Equal(1, GameOption.GetJoystickID(InputDevices.DualShock));
            }
            finally
            {
                GlobalEvent.Unregister(GlobalEventType.INPUT_DEVICE_CHANGED, onChanged);
            }
        }
    }
}
