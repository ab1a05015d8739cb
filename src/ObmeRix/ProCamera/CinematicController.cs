/*
 * A scene component that holds a CinematicInfo and forwards its start and end callbacks to
 * XEvents. StartCinematic stops whatever cinematic the main camera is running first, so the
 * single-cinematic guard does not drop this one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace ObmeRix.ProCamera
{
	public class CinematicController : XBehaviour
	{
		public CinematicInfo Cinematic;

		public XEvent OnStartCallback;
		public XEvent OnEndCallback;

		public override void AutoNaming()
		{
		}

		protected override void OnStart()
		{
			base.OnStart();

			// The hooks are added in OnStart, so a cinematic started before then does not reach
			// the XEvents.
			Cinematic.OnStartCallback += OnStartCinematic;
			Cinematic.OnEndCallback += OnEndCinematic;
		}

		public void StartCinematic()
		{
			XMainCamera.Instance.StopCinematics();
			XMainCamera.Instance.PlayCinematic(Cinematic);
		}

		private void OnStartCinematic()
		{
			if (OnStartCallback != null)
			{
				OnStartCallback.Invoke();
			}
		}

		private void OnEndCinematic()
		{
			if (OnEndCallback != null)
			{
				OnEndCallback.Invoke();
			}
		}
	}
}
