/*
 * Extends ProCamera2D trigger boundaries with a serialized event that fires on every entry.
 * ExternEnteredTrigger lets code apply the boundaries directly, which XMainCamera does after
 * reactivating its default boundaries.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Events;

namespace ObmeRix.ProCamera
{
	//-----------------------------------------------------------------------
	// EnteredTrigger 트리거 시
	//-----------------------------------------------------------------------
	[System.Serializable]
	public class XProCamera2DTriggerBoundariesEnterEvent : UnityEvent
	{ }

	//-----------------------------------------------------------------------
	// ProCamera2DTriggerBoundaries
	// Activate boundaries when the player enters the trigger
	//-----------------------------------------------------------------------
	public class XProCamera2DTriggerBoundaries : ProCamera2DTriggerBoundaries
	{
		/// <summary>
		/// Inspector-set listeners, called after the base class has handled the entry.
		/// </summary>
		[UnityEngine.SerializeField]
		public XProCamera2DTriggerBoundariesEnterEvent OnEnter;


		/// <summary>
		/// Lets code outside the class run the same entry logic that a trigger contact runs.
		/// </summary>
		public void ExternEnteredTrigger()
		{
			EnteredTrigger();
		}

		protected override void EnteredTrigger()
		{
			// Base handling first, then the listeners.
			base.EnteredTrigger();

			if (OnEnter != null)
			{
				OnEnter.Invoke();
			}
		}

		public void SetActive(bool active)
		{
			// Toggles the whole GameObject, not just this component.
			gameObject.SetActive(active);
		}
	}
}
