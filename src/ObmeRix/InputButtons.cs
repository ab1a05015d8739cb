/*
 * Enumerates input icons for keyboard keys and gamepad buttons, and separately the kinds of input
 * device. Keyboard at 1 and Pad at 1000 act as group markers. Keyboard keys run from 101 and pad
 * buttons from 1101, so a value's numeric range alone shows which device group it belongs to.
 */
namespace ObmeRix
{
    public enum InputButtons
    {
        None = 0,

        // Keyboard
        Keyboard = 1,
        Input_Icon_Directional = 2,

        Input_Icon_A = 101,
        Input_Icon_S = 102,
        Input_Icon_D = 103,
        Input_Icon_Q = 104,
        Input_Icon_W = 105,
        Input_Icon_E = 106,
        Input_Icon_LeftShift = 107,
        Input_Icon_Escape = 108,
        Input_Icon_Tab = 109,
        Input_Icon_Z = 110,
        Input_Icon_X = 111,
        Input_Icon_C = 112,
        Input_Icon_Space = 113,

        // Pad
        Pad = 1000,

        Pad_Directional_L = 1001,
        Pad_Directional_R = 1002,
        Pad_Directional_Cross = 1003,

        Input_Icon_JoyStick1Button0 = 1101, // A
        Input_Icon_JoyStick1Button1 = 1102, // B
        Input_Icon_JoyStick1Button2 = 1103, // X
        Input_Icon_JoyStick1Button3 = 1104, // Y

        Pad_LT = 1105,
        Input_Icon_JoyStick1Button4 = 1106, // LT

        Pad_RT = 1107,
        Input_Icon_JoyStick1Button5 = 1108, // RT

        Input_Icon_JoyStick1Button6 = 1109, // Back
        Input_Icon_JoyStick1Button7 = 1110, // Start
    }

    public enum InputDevices
    {
        KeyBoard = 0,
        XBoxPad = 1,
        DualShock = 2,
        /// <summary>
        /// None is 3 rather than 0, so a default-initialized InputDevices value is KeyBoard, not
        /// None.
        /// </summary>
        None = 3,
    }
}
