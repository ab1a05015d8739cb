// Stands in for XInputDotNet: the pad calls of XInputDotNetPure (src keeps the plug-in's enums, in
// Assets/XGame/Scripts/Etc/XInputDotNet). No pad is connected here: SetVibration keeps the motor speeds asked
// for each pad, and nothing shakes.
//
// Host hook (not XInputDotNet API): LeftMotor(index) / RightMotor(index), the speeds last asked for pad index
// (0 = PlayerGamePadIndex.One), for the host or a test to read.
using System;

namespace XInputDotNetPure
{
    public static class XInputGamePad
    {
        private static readonly float[] leftMotors = new float[4];
        private static readonly float[] rightMotors = new float[4];

        // playerIndex is src's PlayerGamePadIndex (One..Four); the stand-ins cannot see src's types, hence Enum.
        public static void SetVibration(Enum playerIndex, float leftMotor, float rightMotor)
        {
            int index = Convert.ToInt32(playerIndex);
            leftMotors[index] = leftMotor;
            rightMotors[index] = rightMotor;
        }

        public static float LeftMotor(int playerIndex) { return leftMotors[playerIndex]; }

        public static float RightMotor(int playerIndex) { return rightMotors[playerIndex]; }
    }
}
