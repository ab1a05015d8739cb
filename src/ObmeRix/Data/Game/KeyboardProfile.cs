/*
 * Default key bindings for keyboard play, plus a top-up routine and two rebinding checks.
 * CreateDefault and AddMissingInput carry the same 29 command-to-key pairs. On an empty dictionary
 * AddMissingInput therefore yields exactly the CreateDefault map, and on a filled one it adds only
 * the commands that are absent. Bindings here are KeyCode values and there are no ...2 direction
 * entries; Parrying, Submit2 and Cancel2 get default bindings only in this profile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    public static class KeyboardProfile
    {
        public static Dictionary<CommandNames, XInputButton> CreateDefault()
        {
            // The collection initializer calls Add for each pair, so a repeated command would
            // throw at run time. Repeated keys are allowed: Space serves Talk and Submit, Escape
            // serves Pause, Cancel and Cancel2, and the arrow keys serve both direction sets.
            var dictionary = new Dictionary<CommandNames, XInputButton>
            {
                { CommandNames.DirectionUp, new XInputButton(KeyCode.UpArrow) },
                { CommandNames.DirectionDown, new XInputButton(KeyCode.DownArrow) },
                { CommandNames.DirectionLeft, new XInputButton(KeyCode.LeftArrow) },
                { CommandNames.DirectionRight, new XInputButton(KeyCode.RightArrow) },
                { CommandNames.UIDirectionUp, new XInputButton(KeyCode.UpArrow) },
                { CommandNames.UIDirectionDown, new XInputButton(KeyCode.DownArrow) },
                { CommandNames.UIDirectionLeft, new XInputButton(KeyCode.LeftArrow) },
                { CommandNames.UIDirectionRight, new XInputButton(KeyCode.RightArrow) },
                { CommandNames.Jump, new XInputButton(KeyCode.Z) },
                { CommandNames.DownJump, new XInputButton(KeyCode.Z) },
                { CommandNames.Attack, new XInputButton(KeyCode.X) },
                { CommandNames.Dash, new XInputButton(KeyCode.C) },
                { CommandNames.SubWeapon, new XInputButton(KeyCode.A) },
                { CommandNames.Skill, new XInputButton(KeyCode.S) },
                { CommandNames.ActiveGear, new XInputButton(KeyCode.F) },
                { CommandNames.ActiveCore, new XInputButton(KeyCode.V) },
                { CommandNames.Interaction, new XInputButton(KeyCode.E) },
                { CommandNames.Reload, new XInputButton(KeyCode.R) },
                { CommandNames.Parrying, new XInputButton(KeyCode.LeftShift) },
                { CommandNames.Talk, new XInputButton(KeyCode.Space) },
                { CommandNames.Pause, new XInputButton(KeyCode.Escape) },
                { CommandNames.Information, new XInputButton(KeyCode.Tab) },
                { CommandNames.Submit, new XInputButton(KeyCode.Space) },
                { CommandNames.Submit2, new XInputButton(KeyCode.Return) },
                { CommandNames.Cancel, new XInputButton(KeyCode.Escape) },
                { CommandNames.Cancel2, new XInputButton(KeyCode.Escape) },
                { CommandNames.PrevPage, new XInputButton(KeyCode.Q) },
                { CommandNames.NextPage, new XInputButton(KeyCode.W) },
                { CommandNames.RiskTrait, new XInputButton(KeyCode.L) },
            };
            return dictionary;
        }

        /// <summary>
        /// Walks the same pairs as CreateDefault through AddInput, so a command already in the
        /// dictionary keeps its key whatever that is. A null dictionary throws at the first
        /// ContainsKey.
        /// </summary>
        public static void AddMissingInput(ref Dictionary<CommandNames, XInputButton> dictionary)
        {
            AddInput(ref dictionary, CommandNames.DirectionUp, new XInputButton(KeyCode.UpArrow));
            AddInput(ref dictionary, CommandNames.DirectionDown, new XInputButton(KeyCode.DownArrow));
            AddInput(ref dictionary, CommandNames.DirectionLeft, new XInputButton(KeyCode.LeftArrow));
            AddInput(ref dictionary, CommandNames.DirectionRight, new XInputButton(KeyCode.RightArrow));
            AddInput(ref dictionary, CommandNames.UIDirectionUp, new XInputButton(KeyCode.UpArrow));
            AddInput(ref dictionary, CommandNames.UIDirectionDown, new XInputButton(KeyCode.DownArrow));
            AddInput(ref dictionary, CommandNames.UIDirectionLeft, new XInputButton(KeyCode.LeftArrow));
            AddInput(ref dictionary, CommandNames.UIDirectionRight, new XInputButton(KeyCode.RightArrow));
            AddInput(ref dictionary, CommandNames.Jump, new XInputButton(KeyCode.Z));
            AddInput(ref dictionary, CommandNames.DownJump, new XInputButton(KeyCode.Z));
            AddInput(ref dictionary, CommandNames.Dash, new XInputButton(KeyCode.C));
            AddInput(ref dictionary, CommandNames.Attack, new XInputButton(KeyCode.X));
            AddInput(ref dictionary, CommandNames.Skill, new XInputButton(KeyCode.S));
            AddInput(ref dictionary, CommandNames.Submit, new XInputButton(KeyCode.Space));
            AddInput(ref dictionary, CommandNames.Submit2, new XInputButton(KeyCode.Return));
            AddInput(ref dictionary, CommandNames.Cancel, new XInputButton(KeyCode.Escape));
            AddInput(ref dictionary, CommandNames.Cancel2, new XInputButton(KeyCode.Escape));
            AddInput(ref dictionary, CommandNames.SubWeapon, new XInputButton(KeyCode.A));
            AddInput(ref dictionary, CommandNames.ActiveGear, new XInputButton(KeyCode.F));
            AddInput(ref dictionary, CommandNames.PrevPage, new XInputButton(KeyCode.Q));
            AddInput(ref dictionary, CommandNames.ActiveCore, new XInputButton(KeyCode.V));
            AddInput(ref dictionary, CommandNames.NextPage, new XInputButton(KeyCode.W));
            AddInput(ref dictionary, CommandNames.Reload, new XInputButton(KeyCode.R));
            AddInput(ref dictionary, CommandNames.Parrying, new XInputButton(KeyCode.LeftShift));
            AddInput(ref dictionary, CommandNames.Interaction, new XInputButton(KeyCode.E));
            AddInput(ref dictionary, CommandNames.Talk, new XInputButton(KeyCode.Space));
            AddInput(ref dictionary, CommandNames.Pause, new XInputButton(KeyCode.Escape));
            AddInput(ref dictionary, CommandNames.Information, new XInputButton(KeyCode.Tab));
            AddInput(ref dictionary, CommandNames.RiskTrait, new XInputButton(KeyCode.L));
        }

        /// <summary>
        /// Skipping commands that are already present keeps Dictionary.Add from throwing on a
        /// duplicate key.
        /// </summary>
        static void AddInput(ref Dictionary<CommandNames, XInputButton> dictionary, CommandNames command, XInputButton inputButton)
        {
            if (dictionary.ContainsKey(command) == false)
            {
                dictionary.Add(command, inputButton);
            }
        }

        #region #UnreplaceableKey

        /// <summary>
        /// True for six keys. Escape is one of them and is also the default for Pause, Cancel and
        /// Cancel2, so those defaults sit on a flagged key.
        /// </summary>
        public static bool CheckUnreplaceableKey(KeyCode keyCode)
        {
            switch (keyCode)
            {
                case KeyCode.Pause:
                case KeyCode.Escape:
                case KeyCode.ScrollLock:
                case KeyCode.LeftCommand:
                case KeyCode.SysReq:
                case KeyCode.Menu:
                    return true;
            }
            return false;
        }

        #endregion #UnreplaceableKey

        #region #UnreplaceableCommand

        /// <summary>
        /// Twelve commands: the four movement directions, the four UI directions, and Submit,
        /// Submit2, Cancel and Cancel2. Unlike the pad profiles there are no ...2 direction cases,
        /// and the keyboard defaults bind none of those commands.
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
                    return true;
            }
            return false;
        }

        #endregion #UnreplaceableCommand
    }
}
