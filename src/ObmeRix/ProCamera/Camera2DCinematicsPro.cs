/*
 * Plays one CinematicInfo at a time on the letter box and hides or shows the HUD for cinematics
 * linked to it. PlayCinematics stores the info, appends OnPlayCinematics to its end callback and
 * runs its coroutine. When that coroutine ends, OnPlayCinematics clears the current slot so
 * another cinematic can play. StopCinematics cuts a cinematic short without running its end
 * callbacks.
 */
using UnityEngine;
using DG.Tweening;
using ObmeRix.UI;

namespace ObmeRix.ProCamera
{
	public class Camera2DCinematicsPro : XBehaviour
	{
		public UICinematicsLetterBox CinematicsLetterBox;

		private CinematicInfo _currentCinematic;


		public void PlayCinematics(CinematicInfo cinematicInfo)
		{
			// While a cinematic is current, any new request is ignored rather than queued.
			if (_currentCinematic != null)
			{
				return;
			}

			_currentCinematic = cinematicInfo;
			// The += appends, so this handler runs after end callbacks the info already holds,
			// such as unlocking input.
			_currentCinematic.OnEndCallback += OnPlayCinematics;
			_currentCinematic.PlayingCoroutine = StartXCoroutine(cinematicInfo.ProceeCinematics(CinematicsLetterBox));

			// HUD 연결
			if (_currentCinematic.IsLinkedHUD)
			{
				GlobalEvent.Send(GlobalEventType.UI_DISAPPEAR_HUD);
			}
		}

		private void OnPlayCinematics()
		{
			if (_currentCinematic != null)
			{
				// HUD 연결
				if (_currentCinematic.IsLinkedHUD && _currentCinematic.AppearType != HUDCanvas.AppearTypes.Disappear)
				{
					GlobalEvent.Send(GlobalEventType.UI_APPEAR_HUD);
				}

				_currentCinematic = null;
			}
		}

		public void StopCinematics()
		{
			if (_currentCinematic != null)
			{
				if (_currentCinematic.PlayingCoroutine != null)
				{
					// The coroutine is stopped before it reaches CallEndCallback, so end callbacks
					// such as input unlocking do not run here.
					StopXCoroutine(ref _currentCinematic.PlayingCoroutine);

					// HUD 연결
					if (_currentCinematic.IsLinkedHUD)
					{
						GlobalEvent.Send(GlobalEventType.UI_APPEAR_HUD);
					}

					// Cleared only when a coroutine was recorded; with a current info but no
					// coroutine, this method leaves the current cinematic in place.
					_currentCinematic = null;
				}
			}
		}

		public void SetLetterBoxAmount(float amount)
		{
			if (CinematicsLetterBox != null)
			{
				CinematicsLetterBox.SetHeight(amount);
			}
		}

		public void ResetLetterBoxAmount()
		{
			if (CinematicsLetterBox != null)
			{
				CinematicsLetterBox.ResetHeight();
			}
		}
	}
}
