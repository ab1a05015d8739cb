/*
 * Default bindings and rebinding rules for controllers that ContainsDeviceName recognises.
 * CreateDefault builds a full map from command to XInputButton. AddMissingInput tops up an
 * existing map and leaves alone any command it already holds. Bindings take two forms: a
 * one-argument button number, or a two-argument pair whose first number is an analog ID that
 * GetAnalogName labels. The Check methods keep no state and read only their argument; they report
 * whether a command, button or analog is flagged as unreplaceable and whether an analog is
 * inverted. Several commands share one input, for example button 1 for Jump, DownJump and Submit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ObmeRix.Data.Game
{
    public static class DualShockProfile
    {
        /// <summary>
        /// Each call builds a new dictionary. Dictionary.Add throws on a repeated key, so every
        /// command appears once even where its input is shared: DirectionUp2, UIDirectionUp2 and
        /// Interaction all map to (7, 1), and DirectionDown2, UIDirectionDown2 and Talk all map to
        /// (7, -1).
        /// </summary>
        public static Dictionary<CommandNames, XInputButton> CreateDefault()
        {
            var dictionary = new Dictionary<CommandNames, XInputButton>();
            // Two-argument entries pair an analog ID with 1 or -1. GetAnalogName labels IDs 0 and
            // 1 as Left Stick X and Y and IDs 6 and 7 as DPad X and Y, so (0, -1) reads as "Left
            // Stick X -1".
            dictionary.Add(CommandNames.DirectionLeft, new XInputButton(0, -1));
            dictionary.Add(CommandNames.DirectionRight, new XInputButton(0, 1));
            dictionary.Add(CommandNames.DirectionUp, new XInputButton(1, 1));
            dictionary.Add(CommandNames.DirectionDown, new XInputButton(1, -1));
            dictionary.Add(CommandNames.DirectionLeft2, new XInputButton(6, -1));
            dictionary.Add(CommandNames.DirectionRight2, new XInputButton(6, 1));
            dictionary.Add(CommandNames.DirectionUp2, new XInputButton(7, 1));
            dictionary.Add(CommandNames.DirectionDown2, new XInputButton(7, -1));
            dictionary.Add(CommandNames.UIDirectionLeft, new XInputButton(0, -1));
            dictionary.Add(CommandNames.UIDirectionRight, new XInputButton(0, 1));
            dictionary.Add(CommandNames.UIDirectionUp, new XInputButton(1, 1));
            dictionary.Add(CommandNames.UIDirectionDown, new XInputButton(1, -1));
            dictionary.Add(CommandNames.UIDirectionLeft2, new XInputButton(6, -1));
            dictionary.Add(CommandNames.UIDirectionRight2, new XInputButton(6, 1));
            dictionary.Add(CommandNames.UIDirectionUp2, new XInputButton(7, 1));
            dictionary.Add(CommandNames.UIDirectionDown2, new XInputButton(7, -1));
            dictionary.Add(CommandNames.Interaction, new XInputButton(7, 1));
            dictionary.Add(CommandNames.Talk, new XInputButton(7, -1));
            dictionary.Add(CommandNames.Jump, new XInputButton(1));
            dictionary.Add(CommandNames.DownJump, new XInputButton(1));
            dictionary.Add(CommandNames.Dash, new XInputButton(2));
            dictionary.Add(CommandNames.Attack, new XInputButton(0));
            // Charge shares button 0 with Attack. AddMissingInput has no Charge entry, so a
            // dictionary without Charge still lacks it after a top-up.
            dictionary.Add(CommandNames.Charge, new XInputButton(0));
            dictionary.Add(CommandNames.Skill, new XInputButton(3));
            dictionary.Add(CommandNames.Reload, new XInputButton(6));
            dictionary.Add(CommandNames.SubWeapon, new XInputButton(7));
            dictionary.Add(CommandNames.ActiveGear, new XInputButton(4));
            dictionary.Add(CommandNames.ActiveCore, new XInputButton(5));
            // Information on 13, Pause on 9 and RiskTrait on 8 all sit on buttons that
            // CheckUnreplaceableButton flags.
            dictionary.Add(CommandNames.Information, new XInputButton(13));
            dictionary.Add(CommandNames.Pause, new XInputButton(9));
            dictionary.Add(CommandNames.Submit, new XInputButton(1));
            dictionary.Add(CommandNames.Cancel, new XInputButton(2));
            dictionary.Add(CommandNames.RiskTrait, new XInputButton(8));
            return dictionary;
        }

        /// <summary>
        /// Only absent commands are added, through AddInput, and present entries keep whatever
        /// value they hold. This list adds PrevPage and NextPage, which CreateDefault lacks, and it
        /// has no Charge. A null dictionary throws at the first ContainsKey.
        /// </summary>
        public static void AddMissingInput(ref Dictionary<CommandNames, XInputButton> dictionary)
        {
            AddInput(ref dictionary, CommandNames.DirectionLeft, new XInputButton(0, -1));
            AddInput(ref dictionary, CommandNames.DirectionRight, new XInputButton(0, 1));
            AddInput(ref dictionary, CommandNames.DirectionUp, new XInputButton(1, 1));
            AddInput(ref dictionary, CommandNames.DirectionDown, new XInputButton(1, -1));
            AddInput(ref dictionary, CommandNames.DirectionLeft2, new XInputButton(6, -1));
            AddInput(ref dictionary, CommandNames.DirectionRight2, new XInputButton(6, 1));
            AddInput(ref dictionary, CommandNames.DirectionUp2, new XInputButton(7, 1));
            AddInput(ref dictionary, CommandNames.DirectionDown2, new XInputButton(7, -1));
            // These UIDirection axes are the reverse of CreateDefault's: here the primary set uses
            // 6 and 7 and the ...2 set uses 0 and 1. On an empty dictionary UIDirectionLeft
            // becomes (6, -1), not (0, -1).
            AddInput(ref dictionary, CommandNames.UIDirectionLeft, new XInputButton(6, -1));
            AddInput(ref dictionary, CommandNames.UIDirectionRight, new XInputButton(6, 1));
            AddInput(ref dictionary, CommandNames.UIDirectionUp, new XInputButton(7, 1));
            AddInput(ref dictionary, CommandNames.UIDirectionDown, new XInputButton(7, -1));
            AddInput(ref dictionary, CommandNames.UIDirectionLeft2, new XInputButton(0, -1));
            AddInput(ref dictionary, CommandNames.UIDirectionRight2, new XInputButton(0, 1));
            AddInput(ref dictionary, CommandNames.UIDirectionUp2, new XInputButton(1, 1));
            AddInput(ref dictionary, CommandNames.UIDirectionDown2, new XInputButton(1, -1));
            AddInput(ref dictionary, CommandNames.Jump, new XInputButton(1));
            AddInput(ref dictionary, CommandNames.DownJump, new XInputButton(1));
            AddInput(ref dictionary, CommandNames.Dash, new XInputButton(2));
            AddInput(ref dictionary, CommandNames.Attack, new XInputButton(0));
            AddInput(ref dictionary, CommandNames.Skill, new XInputButton(3));
            AddInput(ref dictionary, CommandNames.Submit, new XInputButton(1));
            AddInput(ref dictionary, CommandNames.Cancel, new XInputButton(2));
            AddInput(ref dictionary, CommandNames.SubWeapon, new XInputButton(7));
            AddInput(ref dictionary, CommandNames.ActiveGear, new XInputButton(4));
            // PrevPage and NextPage reuse buttons 4 and 5, the same buttons as ActiveGear and
            // ActiveCore.
            AddInput(ref dictionary, CommandNames.PrevPage, new XInputButton(4));
            AddInput(ref dictionary, CommandNames.ActiveCore, new XInputButton(5));
            AddInput(ref dictionary, CommandNames.NextPage, new XInputButton(5));
            AddInput(ref dictionary, CommandNames.Reload, new XInputButton(6));
            AddInput(ref dictionary, CommandNames.Interaction, new XInputButton(7, 1));
            AddInput(ref dictionary, CommandNames.Talk, new XInputButton(7, -1));
            AddInput(ref dictionary, CommandNames.Pause, new XInputButton(9));
            AddInput(ref dictionary, CommandNames.Information, new XInputButton(13));
            AddInput(ref dictionary, CommandNames.RiskTrait, new XInputButton(8));
        }

        /// <summary>
        /// Adds only when the key is absent. Repeat calls for the same command therefore never
        /// throw the way Dictionary.Add would on a duplicate.
        /// </summary>
        static void AddInput(ref Dictionary<CommandNames, XInputButton> dictionary, CommandNames command, XInputButton inputButton)
        {
            if (dictionary.ContainsKey(command) == false)
            {
                dictionary.Add(command, inputButton);
            }
        }

        #region #UnreplaceableCommand

        /// <summary>
        /// True for 20 commands: both movement direction sets, both UI direction sets, and Submit,
        /// Submit2, Cancel and Cancel2.
        /// </summary>
        public static bool CheckUnreplaceableCommand(CommandNames commandName)
        {
            switch (commandName)
            {
                case CommandNames.DirectionUp:
                case CommandNames.DirectionDown:
                case CommandNames.DirectionLeft:
                case CommandNames.DirectionRight:
                case CommandNames.Submit:
                case CommandNames.Submit2:
                case CommandNames.Cancel:
                case CommandNames.Cancel2:
                case CommandNames.UIDirectionUp:
                case CommandNames.UIDirectionDown:
                case CommandNames.UIDirectionLeft:
                case CommandNames.UIDirectionRight:
                case CommandNames.UIDirectionUp2:
                case CommandNames.UIDirectionDown2:
                case CommandNames.UIDirectionLeft2:
                case CommandNames.UIDirectionRight2:
                case CommandNames.DirectionUp2:
                case CommandNames.DirectionDown2:
                case CommandNames.DirectionLeft2:
                case CommandNames.DirectionRight2:
                    return true;
            }
            // Every command without a case, Pause and Jump included, falls through to false.
            return false;
        }

        #endregion #UnreplaceableCommand

        #region #UnreplaceableButton

        /// <summary>
        /// Flags buttons 8, 9, 12 and 13. Of these, 8, 9 and 13 are the default buttons for
        /// RiskTrait, Pause and Information; 12 is bound by no default in this file.
        /// </summary>
        public static bool CheckUnreplaceableButton(int buttonID)
        {
            if (buttonID == 8 || buttonID == 9 || buttonID == 12 || buttonID == 13)
            {
                return true;
            }
            return false;
        }

        #endregion #UnreplaceableButton

        #region #InvertAxis

        /// <summary>
        /// Only analog 5, which GetAnalogName labels Right Stick Y, reports true. Every other ID
        /// returns false, including 1, which is labelled Left Stick Y.
        /// </summary>
        public static bool CheckInvertAnalog(int analogID)
        {
            return analogID == 5;
        }

        /// <summary>
        /// Flags the stick axes 0, 1, 2 and 5. The DPad axes 6 and 7, used by the ...2 direction
        /// sets, return false.
        /// </summary>
        public static bool CheckUnreplaceableAnalog(int analogID)
        {
            if (analogID == 0 || analogID == 1 || analogID == 2 || analogID == 5)
            {
                return true;
            }
            return false;
        }

        #endregion #InvertAxis

        #region #GetAnalogName

        /// <summary>
        /// Appends the raw value to a fixed label, so (6, 1) gives "DPad X 1". An ID with no case,
        /// such as 3 or 4, returns an empty string instead of throwing.
        /// </summary>
        public static string GetAnalogName(int analogID, int value)
        {
            string result = "";
            switch (analogID)
            {
                case 0:
                    result = $"Left Stick X {value}";
                    break;
                case 1:
                    result = $"Left Stick Y {value}";
                    break;
                case 2:
                    result = $"Right Stick X {value}";
                    break;
                case 5:
                    result = $"Right Stick Y {value}";
                    break;
                case 6:
                    result = $"DPad X {value}";
                    break;
                case 7:
                    result = $"DPad Y {value}";
                    break;
            }
            return result;
        }

        #endregion #GetAnalogName

        #region #DeviceName

        /// <summary>
        /// string.Contains is ordinal and case-sensitive, and every entry is lowercase, so a
        /// capitalised device name only matches if the caller lowercases it first. A null name
        /// throws.
        /// </summary>
        public static bool ContainsDeviceName(string deviceName)
        {
            string[] nameArray = new string[8]
            {
                "wireless controller",
                "playstation(r)3conteroller",
                "twin usb joystick",
                "motioninjoy virtual game controller",
                "dual",
                "nacon",
                "ps4",
                "ps5"
            };
            // Returns on the first entry found as a substring. A short entry such as "dual"
            // matches any name that contains it anywhere.
            foreach (var name in nameArray)
            {
                if (deviceName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion #DeviceName
    }
}
