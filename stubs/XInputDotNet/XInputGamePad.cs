// Stands in for XInputDotNet: the pad calls of XInputDotNetPure (src keeps the enums, in
// Assets/XGame/Scripts/Etc/XInputDotNet). No pad is connected here: SetVibration keeps the motor speeds asked
// for each pad, and nothing shakes.
namespace XInputDotNetPure
{
    public static class XInputGamePad
    {
        private static readonly float[] leftMotors = new float[4];
        private static readonly float[] rightMotors = new float[4];

        public static void SetVibration(PlayerGamePadIndex playerIndex, float leftMotor, float rightMotor)
        {
            leftMotors[(int)playerIndex] = leftMotor;
            rightMotors[(int)playerIndex] = rightMotor;
        }
    }
}
