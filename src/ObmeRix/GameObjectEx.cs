/*
 * Gathers gameplay extension helpers. CreateGameObject makes a named child and resets its local
 * position and scale. CharacterTraitEx looks up a trait's data through JsonDataManager and
 * flattens the numbers from its passives and buffs into one float array. CommandEx reads input for
 * a command through a dictionary from commands to XInputButton; its joystick overloads first get a
 * joystick ID from GameOption and answer false or 0 unless that ID is positive. CookingEx turns a
 * list of cooking buffs into a description built by StringGetter, one line per buff.
 */
using ObmeRix.Data;

using UnityEngine;

namespace ObmeRix
{
    public static class GameObjectEx
    {
        public static GameObject CreateGameObject(Transform parent)
        {
            // Uses the name Unity gives new objects by default and delegates to the named
            // overload.
            return CreateGameObject("GameObject", parent);
        }

        public static GameObject CreateGameObject(string gameObjectName, Transform parent)
        {
            var createGameObject = new GameObject(gameObjectName);
            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to place the object at the parent's origin with unit scale. With a null
            // parent the object goes to the scene root, at the world origin.
            createGameObject.transform.SetParent(parent);
            createGameObject.transform.localPosition = Vector3.zero;
            createGameObject.transform.localScale = Vector3.one;
            return createGameObject;
        }
    }

    public static class CharacterTraitEx
    {
        /// <summary>
        /// Returns null for TraitNames.None or when no trait data is found; otherwise passive
        /// values come first, followed by buff values. For example, passives yielding {10, 20} and
        /// one buff with damage 0, times {3} and stats {5} give {10, 20, 3, 5}.
        /// </summary>
        public static float[] GetValuesForString(this TraitNames traitName, int level)
        {
            if (traitName == TraitNames.None)
            {
                return null;
            }

            var traitData = JsonDataManager.FindCharacterTraitDataClone(traitName);
            if (traitData == null)
            {
                return null;
            }

            var valuesList = new System.Collections.Generic.List<float>();
            valuesList.AddRange(GetPassiveValues(traitData, level));
            valuesList.AddRange(GetBuffValues(traitData, level));

            return valuesList.ToArray();
        }

        private static float[] GetPassiveValues(CharacterTraitData traitData, int level)
        {
            var valuesList = new System.Collections.Generic.List<float>();
            // Passives must be a non-null array. None entries, and passives whose values are null
            // or empty, add nothing.
            for (int i = 0; i < traitData.Passives.Length; i++)
            {
                PassiveNames passiveName = traitData.Passives[i];
                if (passiveName == PassiveNames.None)
                {
                    continue;
                }

                var passiveValues = PassiveEx.GetPassiveValuesForString(passiveName, 1, level);
                if (passiveValues == null || passiveValues.Length == 0)
                {
                    continue;
                }

                valuesList.AddRange(passiveValues);
            }

            return valuesList.ToArray();
        }

        private static float[] GetBuffValues(CharacterTraitData traitData, int level)
        {
            var valuesList = new System.Collections.Generic.List<float>();
            // Buffs must be a non-null array, and None entries are skipped.
            for (int i = 0; i < traitData.Buffs.Length; i++)
            {
                BuffNames buffName = traitData.Buffs[i];
                if (buffName == BuffNames.None)
                {
                    continue;
                }

                // For each buff the values are appended as damage, then time values, then stat
                // values; a damage of exactly 0 is left out rather than added as a zero.
                float buffDamage = BuffEx.GetBuffDamage(buffName, 1, level);
                var buffTimes = BuffEx.GetBuffTimeValues(buffName, level);
                var buffStats = BuffEx.GetBuffStatValues(buffName, 1, level);

                if (buffDamage != 0)
                {
                    valuesList.Add(buffDamage);
                }

                if (buffTimes != null)
                {
                    valuesList.AddRange(buffTimes);
                }

                if (buffStats != null)
                {
                    valuesList.AddRange(buffStats);
                }
            }

            return valuesList.ToArray();
        }
    }

    public static class CommandEx
    {
        #region GetKey

        /// <summary>
        /// 매개변수로 넘겨주는 커맨드를 키에 대응하는 XKey를 값으로 찾는다. 만약 누르고 있다면 true
        /// </summary>
        public static bool GetKey(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl, CommandNames commandName)
        {
            // A command with no mapping answers false instead of letting the dictionary indexer
            // throw KeyNotFoundException. A null dictionary still throws NullReferenceException at
            // ContainsKey.
            if (!inputDeviceControl.ContainsKey(commandName))
            {
                return false;
            }

            XInputButton inputButton = inputDeviceControl[commandName];

            return inputButton.GetKey();
        }

        /// <summary>
        /// 매개변수로 넘겨주는 커맨드를 키에 대응하는 XKey를 값으로 찾는다. 만약 최초로 눌렀을 때만 true
        /// </summary>
        public static bool GetKeyDown(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl, CommandNames commandName)
        {
            if (!inputDeviceControl.ContainsKey(commandName))
            {
                return false;
            }

            XInputButton inputButton = inputDeviceControl[commandName];
            if (inputButton.GetKeyDown())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 매개변수로 넘겨주는 커맨드를 키에 대응하는 XKey를 값으로 찾는다. 만약 뗐다면 true
        /// </summary>
        public static bool GetKeyUp(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl, CommandNames commandName)
        {
            if (!inputDeviceControl.ContainsKey(commandName))
            {
                return false;
            }

            XInputButton inputButton = inputDeviceControl[commandName];
            return inputButton.GetKeyUp();
        }

        #endregion GetKey

        #region GetButton

        public static bool GetButton(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl,
            CommandNames commandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(commandName))
            {
                XInputButton button = inputDeviceControl[commandName];
                // The joystick ID comes from GameOption for the given device, and only a positive
                // ID reaches the button; an ID of 0 or below yields false, just as a missing
                // command does.
                int joystickID = GameOption.GetJoystickID(inputDevice);
                if (joystickID > 0)
                {
                    return button.GetButton(joystickID);
                }
            }

            return false;
        }

        public static bool GetButtonDown(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl,
            CommandNames commandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(commandName))
            {
                XInputButton button = inputDeviceControl[commandName];
                int joystickID = GameOption.GetJoystickID(inputDevice);
                if (joystickID > 0)
                {
                    return button.GetButtonDown(joystickID);
                }
            }

            return false;
        }

        public static bool GetButtonUp(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl,
            CommandNames commandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(commandName))
            {
                XInputButton button = inputDeviceControl[commandName];
                int joystickID = GameOption.GetJoystickID(inputDevice);
                if (joystickID > 0)
                {
                    return button.GetButtonUp(joystickID);
                }
            }

            return false;
        }

        #endregion GetButton

        #region GetAxis

        public static float GetAxis(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl,
            CommandNames commandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(commandName))
            {
                XInputButton button = inputDeviceControl[commandName];
                int joystickID = GameOption.GetJoystickID(inputDevice);
                if (joystickID > 0)
                {
                    // An unmapped command or a non-positive joystick ID yields 0.0f here rather
                    // than false.
                    return button.GetAxis(joystickID);
                }
            }
            return 0.0f;
        }

        public static bool GetAxisDown(this System.Collections.Generic.Dictionary<CommandNames, XInputButton> inputDeviceControl,
            CommandNames commandName, InputDevices inputDevice)
        {
            if (inputDeviceControl.ContainsKey(commandName))
            {
                XInputButton button = inputDeviceControl[commandName];
                int joystickID = GameOption.GetJoystickID(inputDevice);
                if (joystickID > 0)
                {
                    return button.GetAxisDown(joystickID);
                }
            }

            return false;
        }

        #endregion GetAxis

        #region GetButton -2

        /// <summary>
        /// These overloads apply the same positive-joystick-ID check to a button the caller already
        /// holds, so no dictionary lookup is needed.
        /// </summary>
        public static bool GetButton(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetButton(joystickID);
            }

            return false;
        }

        public static bool GetButtonDown(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetButtonDown(joystickID);
            }

            return false;
        }

        public static bool GetButtonUp(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetButtonUp(joystickID);
            }

            return false;
        }

        public static float GetAxis(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetAxis(joystickID);
            }

            return 0.0f;
        }

        public static bool GetAxisDown(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetAxisDown(joystickID);
            }

            return false;
        }

        public static bool GetAxisUp(this XInputButton inputButton, InputDevices inputDevice)
        {
            int joystickID = GameOption.GetJoystickID(inputDevice);
            if (joystickID > 0)
            {
                return inputButton.GetAxisUp(joystickID);
            }

            return false;
        }

        #endregion GetButton -2
    }

    public static class CookingEx
    {
        public static string GetCookingDesc(System.Collections.Generic.IList<int> cookingBuffs)
        {
            // Both wrapper overloads convert raw integers to BuffNames through
            // EnumConverter.ToBuffs and reuse the array overload.
            return GetCookingDesc(EnumConverter.ToBuffs(cookingBuffs));
        }

        public static string GetCookingDesc(int[] cookingBuffs)
        {
            return GetCookingDesc(EnumConverter.ToBuffs(cookingBuffs));
        }

        public static string GetCookingDesc(BuffNames[] cookingBuffs)
        {
            var cookingDesc = new System.Text.StringBuilder();
            for (int i = 0; i < cookingBuffs.Length; i++)
            {
                BuffNames cookingBuff = cookingBuffs[i];
                // Each buff's stat values are fetched and passed along with the buff to
                // StringGetter, which produces the description line for that buff.
                float[] buffValues = BuffEx.GetBuffStatValues(cookingBuff, 1, 1);
                string desc = StringGetter.GetCookingDesc(cookingBuff, buffValues);

                // Every description except the last is followed by Environment.NewLine, so three
                // buffs give a, b and c on separate lines with no trailing newline; an empty array
                // returns an empty string.
                if (i != cookingBuffs.Length - 1)
                {
                    cookingDesc.AppendLine(desc);
                }
                else
                {
                    cookingDesc.Append(desc);
                }
            }

            return cookingDesc.ToString();
        }
    }
}
