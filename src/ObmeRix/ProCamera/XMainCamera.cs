/*
 * The main game camera, built on XCamera. It stores itself in the static Instance and remembers
 * its starting position. It gives one set of calls for cinematics, follow targets, follow
 * smoothness, vertical offset and trigger boundaries. Cinematic presets from CinematicInfo go to
 * Camera2DCinematicsPro. The reward cinematic adds callbacks that focus a given target at its
 * start, then restore player follow, zoom, letter box and the default boundaries at its end.
 * OnInit turns off the default boundaries, and the trigger zoom is enabled one frame after Start.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.ProCamera
{
	public class XMainCamera : XCamera
	{
		/// <summary>
		/// Assigned in OnInit, so it is null until a main camera initializes, and the last one to
		/// initialize replaces the value.
		/// </summary>
		public static XMainCamera Instance;

		public Camera2DCinematicsPro cameraCinematicsPro;
		public ProCamera2DParallax cameraParallaxPro;
		public UICinematicsLetterBox uiCinematicsLetterBox;

		protected Vector3 defaultPosition;

		protected float defaultCameraTriggerLeftBoundary;

		protected Coroutine _coroutineCinematics;
		protected Coroutine _coroutineRewardCinematics;

		/// <summary>
		/// Set by PlayRewardCinematic or SetCinematicTarget, followed by RefreshCinematicTarget,
		/// and set back to the player when a reward cinematic ends.
		/// </summary>
		protected Transform m_cinematicTarget;

		private const float CINEMATIC_START_STAGE_DURATION = 2f;
		private const float CINEMATIC_START_STAGE_PLAYTIME = 2f;
		private const float CINEMATIC_REWARD_DURATION = 2f;


		/// <summary>
		/// Values that ResetFollowSmoothness restores on both axes.
		/// </summary>
		private const float HORIZONTAL_FOLLOW_SMOOTHNESS = 0.1f;
		private const float VERTICAL_FOLLOW_SMOOTHNESS = 0.1f;

		protected override CameraTypes CameraType { get { return CameraTypes.Main; } }


		protected override void OnInit()
		{
			base.OnInit();

			Instance = this;

			// Captured once at init; ResetPosition returns to it.
			defaultPosition = transform.position;

			// Stays off until ActiveDefaultCameraTriggerBoundaries turns it back on, for example
			// at the end of a reward cinematic.
			DeactiveDefaultCameraTriggerBoundaries();
		}

		protected override void OnStart()
		{
			base.OnStart();

			// ProCamera 의 CameraTriggerZoom 이 먼저 들어와 있을 경우 Start() 가 꼬여서 이러한 연출 필요.
			CoroutineNextFrame(ActivateCameraTriggerZoom);
		}

		private void ActivateCameraTriggerZoom()
		{
			if (CameraTriggerZoom != null)
			{
				CameraTriggerZoom.enabled = true;
			}
		}

		public override void SetCameraActive(bool value)
		{
			base.SetCameraActive(value);

			// Deactivating the camera stops both stored cinematic coroutines; activating it
			// restarts nothing.
			if (value == false)
			{
				// 연출 종료
				StopXCoroutine(ref _coroutineCinematics);
				StopXCoroutine(ref _coroutineRewardCinematics);
			}
		}

		public void SetCameraPosition(Vector3 cameraPosition)
		{
			// Keeps the camera's own depth, so a 2D position with z = 0 does not move the camera
			// onto the scene plane.
			cameraPosition.z = this.transform.position.z;
			position = cameraPosition;
		}

		public void StartCustomOffsetY(float targetValue, float duration)
		{
			StartXCoroutine(ProcessOffsetY(targetValue, duration));
		}

		IEnumerator ProcessOffsetY(float targetAmount, float duration)
		{
			// The starting offset is read once, so the ease runs from whatever the offset was when
			// the call was made.
			float initialAmount = MyProCamera.OffsetY;
			float elapsedTime = 0;

			while (elapsedTime <= 1)
			{
				// Progress is normalized: with a 0.5 s duration at 60 fps, each frame adds about
				// 0.033, so the loop runs about 30 frames.
				elapsedTime += Time.deltaTime / duration;
				MyProCamera.OffsetY = Utils.EaseFromTo(initialAmount, targetAmount, elapsedTime, EaseType.EaseOut);
				// Clamped to 0..1 on every frame of the ease, while the final assignment below
				// sets targetAmount unclamped.
				MyProCamera.OffsetY = Mathf.Clamp01(MyProCamera.OffsetY);
				yield return null;
			}

			MyProCamera.OffsetY = targetAmount;
			yield return null;
		}

		public void MoveY(float endValue, float duration)
		{
			// A DOTween tween on the local y, which runs apart from the coroutines and the
			// position property.
			transform.DOLocalMoveY(endValue, duration);
		}

		public void ResetPosition()
		{
			position = defaultPosition;
		}

		public void PlayCinematic(CinematicInfo cinematicInfo)
		{
			if (cameraCinematicsPro != null)
			{
				// Ignored by Camera2DCinematicsPro if another cinematic is still current.
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void PlayAppearCinematic()
		{
			if (cameraCinematicsPro != null)
			{
				CinematicInfo cinematicInfo = CinematicInfo.AppearCinematic();
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void PlayDisappearCinematic()
		{
			if (cameraCinematicsPro != null)
			{
				CinematicInfo cinematicInfo = CinematicInfo.DisappearCinematic();
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void PlayStageCinematic()
		{
			if (cameraCinematicsPro != null)
			{
				CinematicInfo cinematicInfo = CinematicInfo.StartStageCinematic();
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void PlaySpawnPlayerCinematic()
		{
			if (cameraCinematicsPro != null)
			{
				CinematicInfo cinematicInfo = CinematicInfo.SpawnPlayerCinematic();
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void PlayRewardCinematic(Transform target)
		{
			if (cameraCinematicsPro != null)
			{
				// Stored before playing; it is followed only when the start callback fires, after
				// the 2 s delay.
				m_cinematicTarget = target;

				CinematicInfo cinematicInfo = CinematicInfo.RewardCinematic();
				// Start callbacks run in order after the factory's input lock: follow the target,
				// then the reward zoom trigger.
				cinematicInfo.OnStartCallback += RefreshCinematicTarget;
				cinematicInfo.OnStartCallback += ExternEnteredRewardZoomTrigger;
				// End callbacks run after the factory's input unlock: the target goes back to the
				// player, player follow is restored, then zoom, letter box and default boundaries
				// are reset.
				cinematicInfo.OnEndCallback += ResetCinematicTarget;
				cinematicInfo.OnEndCallback += PlayerFollowTarget;
				cinematicInfo.OnEndCallback += ResetZoom;
				cinematicInfo.OnEndCallback += ResetLetterBox;
				cinematicInfo.OnEndCallback += ActiveDefaultCameraTriggerBoundaries;
				cameraCinematicsPro.PlayCinematics(cinematicInfo);
			}
		}

		public void StopCinematics()
		{
			if (cameraCinematicsPro != null)
			{
				cameraCinematicsPro.StopCinematics();
			}
		}

		#region ProCamera Follow

		public void SetFollowSmoothness(Vector2 smoothness)
		{
			if (MyProCamera != null)
			{
				// Each axis is written only when its value differs.
				if (MyProCamera.HorizontalFollowSmoothness != smoothness.x)
				{
					MyProCamera.HorizontalFollowSmoothness = smoothness.x;
				}

				if (MyProCamera.VerticalFollowSmoothness != smoothness.y)
				{
					MyProCamera.VerticalFollowSmoothness = smoothness.y;
				}
			}
		}

		public void ResetFollowSmoothness()
		{
			if (MyProCamera != null)
			{
				MyProCamera.HorizontalFollowSmoothness = HORIZONTAL_FOLLOW_SMOOTHNESS;
				MyProCamera.VerticalFollowSmoothness = VERTICAL_FOLLOW_SMOOTHNESS;
			}
		}

		public void AddFollowTarget(Transform target)
		{
			if (CameraFollow != null)
			{
				CameraFollow.Follow(target);
			}
		}

		public void RemoveFollowTarget(Transform target)
		{
			if (CameraFollow != null)
			{
				CameraFollow.Unfollow(target);
			}
		}

		public void ClearFollowTarget()
		{
			if (CameraFollow != null)
			{
				CameraFollow.Unfollow();
			}
		}

		public void PlayerFollowTarget()
		{
			if (CameraFollow != null)
			{
				CameraFollow.PlayerFollow();
			}
		}

		private void ResetCinematicTarget()
		{
			// Expects a player character to exist at the end of the reward cinematic.
			m_cinematicTarget = CharacterManager.playerCharacter.transform;
		}

		public void SetCinematicTarget(Transform target)
		{
			m_cinematicTarget = target;
		}

		public void RefreshCinematicTarget()
		{
			if (CameraFollow != null)
			{
				// Adds the target alongside the targets already held; PlayerFollowTarget later
				// clears them when the stage enables player follow.
				CameraFollow.Follow(m_cinematicTarget);
			}
		}

		#endregion // ProCamera Follow

		private void ResetLetterBox()
		{
			if (uiCinematicsLetterBox != null)
			{
				// The tween is ended before the height is reset, so it cannot move the bars again
				// afterwards.
				uiCinematicsLetterBox.EndMove();
				uiCinematicsLetterBox.ResetHeight();
			}
		}

		#region Camera Trigger Boundaries

		public void ActiveDefaultCameraTriggerBoundaries()
		{
			if (defaultCameraTriggerBoundaries != null)
			{
				defaultCameraTriggerBoundaries.SetActive(true);
				// Applies the boundaries at once, without waiting for the player to enter the
				// trigger.
				defaultCameraTriggerBoundaries.ExternEnteredTrigger();
			}
		}

		#endregion // Camera Trigger Boundaries
	}
}
