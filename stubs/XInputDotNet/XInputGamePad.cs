// Stands in for XInputDotNet: the pad calls of XInputDotNetPure (src keeps the plug-in's enums, in
// Assets/XGame/Scripts/Etc/XInputDotNet). No pad is connected here: SetVibration keeps the motor speeds asked
// for each pad, and nothing shakes.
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
    }
}
