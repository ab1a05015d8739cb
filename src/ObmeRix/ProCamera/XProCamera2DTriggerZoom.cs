using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace ObmeRix.ProCamera
{
	//-----------------------------------------------------------------------
	// 카메라 줌인/아웃 시 트리거
	// Change the camera zoom when the player enters the trigger
	//-----------------------------------------------------------------------
	public class XProCamera2DTriggerZoom : ProCamera2DTriggerZoom
	{
		/// <summary>
		/// Reads only the object's own active flag, not whether its parents are active.
		/// </summary>
		public bool ActiveSelf
		{
			get { return gameObject != null && gameObject.activeSelf; }
		}

		public void SetActive(bool value)
		{
			// Unity's null check also catches an object that has been destroyed.
			if (gameObject != null)
			{
				gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Public access to the zoom's enter and exit steps, so they can run from code.
		/// </summary>
		public void ExternEnteredTrigger()
		{
			EnteredTrigger();
		}

		public void ExternExitedTrigger()
		{
			ExitedTrigger();
		}
	}
}
