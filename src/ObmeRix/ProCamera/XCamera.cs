using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace ObmeRix.ProCamera
{
	/// <summary>
	/// ProCamera2D 를 사용하는 카메라의 기본 클래스
	/// - 카메라, ProCamera2D, 따라가기, 흔들기, 줌 트리거, 기본 경계 트리거를 가지고 있다.
	/// </summary>
	public abstract class XCamera : XBehaviour
	{
		public Camera MyCamera;
		public ProCamera2D MyProCamera;
		public CameraFollowPro CameraFollow;
		public CameraShakePro CameraShake;

		// 줌 트리거 (보상 연출, 전투 줌)
		public XProCamera2DTriggerZoom CameraTriggerZoom;

		// 스테이지 기본 카메라 경계 트리거
		public XProCamera2DTriggerBoundaries defaultCameraTriggerBoundaries;

		// 시작할 때의 줌 트리거 설정 (ResetZoom 으로 되돌린다)
		private bool m_defaultZoomSizeAsMultiplier;
		private float m_defaultTargetZoom;
		private float m_defaultZoomSmoothness;

		protected abstract CameraTypes CameraType { get; }

		#region Basic

		/// <summary>
		/// Overwrites all four references, while OnInit fills only the null ones.
		/// </summary>
		public override void AutoGetComponents()
		{
			MyCamera = GetComponent<Camera>();
			MyProCamera = GetComponent<ProCamera2D>();
			CameraFollow = GetComponent<CameraFollowPro>();
			CameraShake = GetComponent<CameraShakePro>();
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (MyCamera == null)
			{
				MyCamera = GetComponent<Camera>();
			}
			if (MyProCamera == null)
			{
				MyProCamera = GetComponent<ProCamera2D>();
			}
			if (CameraFollow == null)
			{
				CameraFollow = GetComponent<CameraFollowPro>();
			}
			if (CameraShake == null)
			{
				CameraShake = GetComponent<CameraShakePro>();
			}

			// Defaults are read once here. If no zoom trigger is set by OnInit, ResetZoom later
			// writes back false and zeros.
			if (CameraTriggerZoom != null)
			{
				m_defaultZoomSizeAsMultiplier = CameraTriggerZoom.SetSizeAsMultiplier;
				m_defaultTargetZoom = CameraTriggerZoom.TargetZoom;
				m_defaultZoomSmoothness = CameraTriggerZoom.ZoomSmoothness;
			}
		}

		#endregion // Basic

		/// <summary>
		/// Only the Camera and ProCamera2D are toggled; follow and shake components keep their
		/// state.
		/// </summary>
		public virtual void SetCameraActive(bool value)
		{
			if (MyCamera != null)
			{
				MyCamera.enabled = value;
			}

			if (MyProCamera != null)
			{
				MyProCamera.enabled = value;
			}
		}

		public void Shake(CameraShakePro.ShakeNames shakeName)
		{
			if (CameraShake != null)
			{
				CameraShake.Shake(shakeName);
			}
		}

		#region Zoom

		/// <summary>
		/// 줌 트리거에 들어간 것으로 처리하여 트리거의 줌을 적용한다.
		/// </summary>
		public void ExternEnteredRewardZoomTrigger()
		{
			// Applies the trigger's zoom without anything entering its area.
			if (CameraTriggerZoom != null)
			{
				CameraTriggerZoom.ExternEnteredTrigger();
			}
		}

		/// <summary>
		/// 줌 트리거의 설정을 시작할 때의 값으로 되돌린다.
		/// </summary>
		public void ResetZoom()
		{
			if (CameraTriggerZoom != null)
			{
				CameraTriggerZoom.SetSizeAsMultiplier = m_defaultZoomSizeAsMultiplier;
				CameraTriggerZoom.TargetZoom = m_defaultTargetZoom;
				CameraTriggerZoom.ZoomSmoothness = m_defaultZoomSmoothness;
			}
		}

		#endregion // Zoom

		#region Camera Trigger Boundaries

		public void DeactiveDefaultCameraTriggerBoundaries()
		{
			if (defaultCameraTriggerBoundaries != null)
			{
				defaultCameraTriggerBoundaries.SetActive(false);
			}
		}

		#endregion // Camera Trigger Boundaries
	}
}
