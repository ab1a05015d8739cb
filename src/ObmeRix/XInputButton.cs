/*
 * Holds one input binding for a joystick and answers down, held and up queries for it. The binding
 * is a KeyCode, a joystick button index, an axis name, or an analog axis index with a target
 * value. Constructors, setters and ResetValues set one kind and reset the rest to unset: 0 for Key
 * and AxisValue, -1 for ButtonID and AnalogID, and null for Axis. Queries convert a joystick
 * KeyCode or axis name lazily into ButtonID or AnalogID and clear the source, then read Unity
 * input names built from the joystick number and that index. AxisPrevValue carries edge state
 * between calls.
 */
using UnityEngine;

namespace ObmeRix
{
    [System.Serializable]
    public class XInputButton
    {
        /// <summary>
        /// A KeyCode stored as its integer value; 0 means no key.
        /// </summary>
        public int Key;
        /// <summary>
        /// Joystick button index; -1 means none, and values of 0 and above are read by the button
        /// queries.
        /// </summary>
        public int ButtonID;
        /// <summary>
        /// An axis name waiting for ConvertAxisToAnalogID; GetAxis replaces it with AnalogID on its
        /// first call and sets it to null.
        /// </summary>
        public string Axis;
        public int AnalogID;
        /// <summary>
        /// The direction the analog binding waits for, such as 1 or -1; any nonzero value makes
        /// GetButtonDown treat the binding as an axis.
        /// </summary>
        public int AxisValue;
        /// <summary>
        /// The last AxisValue reached; it equals AxisValue while the axis is held and is 0 after
        /// the axis leaves, which is how GetAxisDown reports a press only once.
        /// </summary>
        public int AxisPrevValue;

        /// <summary>
        /// 보통 공격 버튼, 점프 버튼
        /// </summary>
        public XInputButton()
        {
            Key = 0;
            // -1 rather than 0 marks unset indexes because 0 is a valid button and analog index
            // here.
            ButtonID = -1;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }

        /// <summary>
        /// 보통 공격 버튼, 점프 버튼
        /// </summary>
        public XInputButton(int buttonID)
        {
            Key = 0;
            ButtonID = buttonID;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }

        /// <summary>
        /// 보통 공격 버튼, 점프 버튼
        /// </summary>
        public XInputButton(KeyCode keyCode)
        {
            Key = BitConvert.Enum32ToInt(keyCode);
            ButtonID = -1;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }

        /// <summary>
        /// 보통 Trriger, 방향키에 지정됨.
        /// </summary>
        public XInputButton(int analogID, int axisValue)
        {
            // A nonzero axisValue routes GetButtonDown to GetAxisDown, while GetButton and
            // GetButtonUp return false for such bindings.
            AnalogID = analogID;
            AxisValue = axisValue;
            Key = 0;
            ButtonID = -1;
            Axis = null;
            AxisPrevValue = 0;
        }

        public bool GetButtonDown(int joystickID)
        {
            // 보통 Undefined Key를 사용하는 버튼
            if (AxisValue == 0)
            {
                // A joystick KeyCode is turned into a button index once and Key is cleared, so the
                // key queries on this binding return false from then on; a non-joystick key
                // becomes -1 and never fires.
                if (Key > 0)
                {
                    ButtonID = ConvertKeyToButtonID();
                    Key = 0;
                }

                if (0 <= ButtonID)
                {
                    // For example, with joystickID 2 and ButtonID 5, the input name read is
                    // joystick 2 button 5.
                    if (Input.GetButtonDown(string.Format("joystick {0} button {1}", joystickID, ButtonID)))
                    {
                        return true;
                    }
                }

                return false;
            }

            // 보통 방향키에 지정된 AxisValue
            return GetAxisDown(joystickID);
        }

        /// <summary>
        /// Held state for plain buttons only; analog bindings always answer false.
        /// </summary>
        public bool GetButton(int joystickID)
        {
            // 보통 Undefined Key를 사용하는 버튼
            if (AxisValue == 0)
            {
                if (Key > 0)
                {
                    ButtonID = ConvertKeyToButtonID();
                    Key = 0;
                }

                if (0 <= ButtonID)
                {
                    if (Input.GetButton(string.Format("joystick {0} button {1}", joystickID, ButtonID)))
                    {
                        return true;
                    }
                }

                return false;
            }

            // 보통 방향키에 지정된 AxisValue
            return false;
        }

        /// <summary>
        /// Release for plain buttons only; analog bindings answer false here, and GetAxisUp covers
        /// them.
        /// </summary>
        public bool GetButtonUp(int joystickID)
        {
            // 보통 Undefined Key를 사용하는 버튼
            if (AxisValue == 0)
            {
                if (Key > 0)
                {
                    ButtonID = ConvertKeyToButtonID();
                    Key = 0;
                }

                if (0 <= ButtonID)
                {
                    if (Input.GetButtonUp(string.Format("joystick {0} button {1}", joystickID, ButtonID)))
                    {
                        return true;
                    }
                }

                return false;
            }

            // 보통 방향키에 지정된 AxisValue
            return false;
        }

        public bool GetKeyDown()
        {
            // Key is 0 when no keyboard binding exists, and also after a button query has
            // converted a joystick key.
            if (Key == 0)
            {
                return false;
            }

            if (Input.GetKeyDown(BitConvert.IntToEnum32<KeyCode>(Key)))
            {
                return true;
            }

            return false;
        }

        public bool GetKey()
        {
            if (Key == 0)
            {
                return false;
            }

            return Input.GetKey(BitConvert.IntToEnum32<KeyCode>(Key));
        }

        public bool GetKeyUp()
        {
            if (Key == 0)
            {
                return false;
            }

            return Input.GetKeyUp(BitConvert.IntToEnum32<KeyCode>(Key));
        }

        public bool CompareKey(KeyCode keyCode = 0)
        {
            // With the default argument, this tests whether no key is bound.
            return Key == BitConvert.Enum32ToInt(keyCode);
        }

        public bool CompareButton(int buttonID = -1)
        {
            // The default of -1 tests for an unbound button.
            return ButtonID == buttonID;
        }

        public bool CompareAnalog(int analogID = -1, int axisValue = 0)
        {
            // The defaults of -1 and 0 match an unbound analog.
            return ((AnalogID == analogID) && (AxisValue == axisValue));
        }

        /// <summary>
        /// 보통 Key에 대해 Key를 설정하는 경우는 가상키. 
        /// </summary>
        public void SetKey(KeyCode keyCode)
        {
            // Each setter clears the other binding kinds, so only the new one is active.
            Key = BitConvert.Enum32ToInt(keyCode);
            ButtonID = -1;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }

        /// <summary>
        /// 보통 Key에 대해 Key를 설정하는 경우는 가상키. 
        /// </summary>
        public void SetButton(int buttonID)
        {
            ButtonID = buttonID;
            Key = 0;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }

        /// <summary>
        /// 보통 Key에 대해 Key를 설정하는 경우는 가상키. 
        /// </summary>
        public void SetAnalog(int analogID, int analogValue)
        {
            AnalogID = analogID;
            AxisValue = analogValue;
            Key = 0;
            ButtonID = -1;
            Axis = null;
            AxisPrevValue = 0;
        }

        public float GetAxis(int joystickID)
        {
            // An axis name is converted into AnalogID once and then cleared; an unrecognised name
            // leaves AnalogID at -1.
            if (!string.IsNullOrEmpty(Axis))
            {
                AnalogID = ConvertAxisToAnalogID();
                Axis = null;
            }

            // Joystick number 0 always yields 0 without reading input.
            if (0 == joystickID)
            {
                return 0f;
            }

            // 보통 방향키는 지정된 AxisValue
            if (0 < Mathf.Abs(AxisValue))
            {
                return Input.GetAxis(string.Format("joystick {0} analog {1}", joystickID, AnalogID));
            }

            return 0f;
        }

        public bool GetAxisDown(int joystickID)
        {
            // Reports true once each time the target is reached. With AxisValue 1, a reading of 1
            // while AxisPrevValue is 0 sets it to 1 and returns true; further readings of 1 return
            // false, and any other reading resets AxisPrevValue to 0. Readings must be
            // approximately equal to the target, so partial deflection does not count.
            if (!Mathf.Approximately(0f, AxisValue))
            {
                if (!Mathf.Approximately(GetAxis(joystickID), AxisValue))
                {
                    AxisPrevValue = 0;
                }
                else
                {
                    if (AxisPrevValue != AxisValue)
                    {
                        AxisPrevValue = AxisValue;
                        return true;
                    }
                }
            }

            return false;
        }
        public bool GetAxisUp(int joystickID)
        {
            if (!Mathf.Approximately(0f, AxisValue))
            {
                // Returns true and resets AxisPrevValue on every call whose reading is off the
                // target, not only the first after release; on target it records the value and
                // returns false.
                if (!Mathf.Approximately(GetAxis(joystickID), AxisValue))
                {
                    AxisPrevValue = 0;
                    return true;
                }

                if (AxisPrevValue != AxisValue)
                {
                    AxisPrevValue = AxisValue;
                }
            }

            return false;
        }

        /// <summary>
        /// 보통 SpecialKey에 대해 Key를 확인하는 등, 테스트 목적. 
        /// </summary>
        private int ConvertKeyToButtonID()
        {
            int resultButtonID = -1;
            KeyCode keyCode = BitConvert.IntToEnum32<KeyCode>(Key);

            string keyCodeString = keyCode.ToString();
            // Joystick2 is tested before Joystick1, and both before plain Joystick, because each
            // of those names also contains the shorter text. For example, a key named with
            // Joystick1 whose value is 355 gives 355 % 350 = 5, and a key without Joystick in its
            // name gives -1.
            if (keyCodeString.Contains("Joystick2"))
            {
                resultButtonID = (BitConvert.Enum32ToInt(keyCode) % 370);
            }
            else if (keyCodeString.Contains("Joystick1"))
            {
                resultButtonID = (BitConvert.Enum32ToInt(keyCode) % 350);
            }
            else if (keyCodeString.Contains("Joystick"))
            {
                resultButtonID = (BitConvert.Enum32ToInt(keyCode) % 330);
            }

            return resultButtonID;
        }

        private int ConvertAxisToAnalogID()
        {

            if (Axis.Contains("JoystickHorizontal"))
            {
                return 0;
            }
            else if (Axis.Contains("JoystickVertical"))
            {
                return 1;
            }

            if (Axis.Contains("JoystickAxis"))
            {
                // When the name starts with JoystickAxis, removing the first 12 characters (the
                // length of JoystickAxis) leaves the number, so JoystickAxis5 parses to 5; text
                // that does not parse returns -1.
                string axisValueString = Axis.Remove(0, 12);
                int axisValue = -1;
                if (int.TryParse(axisValueString, out axisValue))
                {
                    return axisValue;
                }
            }

            return -1;
        }

        public void ResetValues()
        {
            // Returns the binding to the same unset state that the parameterless constructor
            // gives.
            Key = 0;
            ButtonID = -1;
            Axis = null;
            AnalogID = -1;
            AxisValue = 0;
            AxisPrevValue = 0;
        }
    }
}
