/*
 * Enums for four gamepad slots, Pressed or Released button states, and Circular, IndependentAxes
 * or None dead-zone modes.
 */
using UnityEngine;

namespace XInputDotNetPure
{
	public enum PlayerGamePadIndex
	{
		One,
		Two,
		Three,
		Four
	}

	public enum XInputButtonState
	{
		Pressed,
		Released
	}

	public enum XInputGamePadDeadZone
	{
		Circular,
		IndependentAxes,
		None,
	}

}
