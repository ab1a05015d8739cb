/*
 * Controls the stage camera through the main camera's ProCamera2D setup: orthographic size, zoom
 * trigger, offset, boundaries, shake, background color and a timed black-and-white overlay camera.
 * It exposes itself through a static Instance set in OnInit. It reaches the main camera via Main,
 * which falls back to XMainCamera.Instance when no reference is assigned. Offset tweens and the
 * black-and-white effect each run in one tracked coroutine, and starting a new one stops the
 * previous one. Most operations check their camera references first and do nothing when those are
 * missing.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using ObmeRix.ProCamera;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
	/// <summary>
	/// 스테이지 카메라 관리
	/// - 카메라 크기, 오프셋, 경계, 줌, 흔들기, 배경색
	/// - 흑백 카메라를 일정 시간 켠다.
	/// </summary>
	public class XCameraManager : XBehaviour
	{
		/// <summary>
		/// Set in OnInit, so it is null until this component's Awake; a later instance replaces it.
		/// </summary>
		public static XCameraManager Instance;

		public XMainCamera MainCamera;

		// 흑백으로 그리는 카메라 (켜져 있는 동안 화면이 흑백이 된다)
		public Camera BlackNWhiteCamera;

		// 전투 등에서 사용하는 별도의 카메라 경계 트리거
		public XProCamera2DTriggerBoundaries CustomCameraTriggerBoundaries;

		/// <summary>
		/// Captured in OnStart from the camera's current size and restored by
		/// ResetOrthographicSize.
		/// </summary>
		private float m_defaultOrthographicSize;
		private Vector2 m_defaultOffset;

		private Coroutine m_offsetCoroutine;
		private Coroutine m_blackNWhiteCoroutine;

		#region Basic

		protected override void OnInit()
		{
			base.OnInit();

			Instance = this;

			if (BlackNWhiteCamera != null)
			{
				// The overlay starts disabled, so the screen is grayscale only while
				// ProcessBlackNWhiteCamera keeps it on.
				BlackNWhiteCamera.enabled = false;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			if (Main != null && Main.MyCamera != null)
			{
				m_defaultOrthographicSize = Main.MyCamera.orthographicSize;
			}
		}

		protected override void OnRelease()
		{
			base.OnRelease();

			// Cleared only when it still points here, so destroying an old manager after a new one
			// has registered keeps the new one.
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private XMainCamera Main
		{
			get
			{
				// Looked up on every access while the field is empty, so the field gets filled
				// once XMainCamera.Instance is available.
				if (MainCamera == null)
				{
					MainCamera = XMainCamera.Instance;
				}
				return MainCamera;
			}
		}

		private ProCamera2D MainProCamera
		{
			get { return Main != null ? Main.MyProCamera : null; }
		}

		#endregion // Basic

		#region Size

		public void SetOrthographicSize(float size)
		{
			if (Main != null && Main.MyCamera != null)
			{
				Main.MyCamera.orthographicSize = size;
			}
		}

		public void ResetOrthographicSize()
		{
			SetOrthographicSize(m_defaultOrthographicSize);
		}

		#endregion // Size

		#region Zoom

		/// <summary> true 이면 줌 크기를 카메라 크기의 배율로, false 이면 카메라 크기로 사용한다 </summary>
		public void SetZoomSizeAsMultiplier(bool value)
		{
			if (Main != null && Main.CameraTriggerZoom != null)
			{
				Main.CameraTriggerZoom.SetSizeAsMultiplier = value;
			}
		}

		public void SetZoom(float targetSize, float smoothness)
		{
			if (Main != null && Main.CameraTriggerZoom != null)
			{
				Main.CameraTriggerZoom.TargetZoom = targetSize;
				Main.CameraTriggerZoom.ZoomSmoothness = smoothness;
			}
		}

		public void ResetZoom()
		{
			if (Main != null)
			{
				Main.ResetZoom();
			}
		}

		public void ExternEnteredRewardZoomTrigger()
		{
			if (Main != null)
			{
				Main.ExternEnteredRewardZoomTrigger();
			}
		}

		#endregion // Zoom

		#region Offset

		public void SetDefaultOffset(Vector2 offset)
		{
			m_defaultOffset = offset;
		}

		public void ApplyDefaultOffset()
		{
			ApplyOffset(m_defaultOffset);
		}

		public void ApplyOffset(Vector2 offset)
		{
			// Stopping the running tween first keeps it from overwriting this offset on its next
			// frame.
			StopXCoroutine(ref m_offsetCoroutine);
			SetOffset(offset);
		}

		/// <summary> 오프셋을 from 에서 to 로 duration 동안 바꾼다 </summary>
		public void StartApplyOffset(Vector2 from, Vector2 to, float duration)
		{
			StopXCoroutine(ref m_offsetCoroutine);

			if (duration > 0f)
			{
				// If the object is inactive, StartXCoroutine returns null and the offset is left
				// unchanged, not even set to from.
				m_offsetCoroutine = StartXCoroutine(ProcessOffset(from, to, duration));
			}
			else
			{
				// A zero or negative duration snaps straight to the target without a coroutine.
				SetOffset(to);
			}
		}

		private IEnumerator ProcessOffset(Vector2 from, Vector2 to, float duration)
		{
			float elapsedTime = 0f;
			SetOffset(from);

			while (elapsedTime < duration)
			{
				yield return null;

				// Example: duration 0.5 with 0.2 s frames gives rates 0.4, 0.8 and 1.2. The loop
				// then ends, and the final SetOffset puts the offset exactly at to.
				elapsedTime += Time.deltaTime;
				float rate = elapsedTime / duration;
				SetOffset(new Vector2(
					Utils.EaseFromTo(from.x, to.x, rate, EaseType.EaseOut),
					Utils.EaseFromTo(from.y, to.y, rate, EaseType.EaseOut)));
			}

			SetOffset(to);
			m_offsetCoroutine = null;
		}

		private void SetOffset(Vector2 offset)
		{
			if (MainProCamera != null)
			{
				MainProCamera.OffsetX = offset.x;
				MainProCamera.OffsetY = offset.y;
			}
		}

		#endregion // Offset

		#region Boundaries

		/// <summary>
		/// 스테이지 기본 카메라 경계를 설정하고 적용한다.
		/// </summary>
		public void SetDefaultBoundaries(StageAssetData data)
		{
			if (Main == null || Main.defaultCameraTriggerBoundaries == null)
			{
				return;
			}

			XProCamera2DTriggerBoundaries boundaries = Main.defaultCameraTriggerBoundaries;
			// The stage values are used as given rather than relative to the trigger's position.
			boundaries.AreBoundariesRelative = false;
			// Each side is enabled only when both the master flag and that side's flag are set;
			// the side values are copied either way.
			boundaries.UseTopBoundary = data.UseCameraBoundaries && data.UseTopBoundary;
			boundaries.TopBoundary = data.TopBoundary;
			boundaries.UseBottomBoundary = data.UseCameraBoundaries && data.UseBottomBoundary;
			boundaries.BottomBoundary = data.BottomBoundary;
			boundaries.UseLeftBoundary = data.UseCameraBoundaries && data.UseLeftBoundary;
			boundaries.LeftBoundary = data.LeftBoundary;
			boundaries.UseRightBoundary = data.UseCameraBoundaries && data.UseRightBoundary;
			boundaries.RightBoundary = data.RightBoundary;

			Main.ActiveDefaultCameraTriggerBoundaries();
		}

		/// <summary>
		/// 별도의 카메라 경계를 설정하고 적용한다.
		/// </summary>
		public void SetBoundaries(CameraBoundaryInfo info)
		{
			if (CustomCameraTriggerBoundaries == null || info == null)
			{
				return;
			}

			XProCamera2DTriggerBoundaries boundaries = CustomCameraTriggerBoundaries;
			boundaries.AreBoundariesRelative = false;
			boundaries.UseTopBoundary = info.UseCameraBoundaries && info.UseTopBoundary;
			boundaries.TopBoundary = info.TopBoundary;
			boundaries.UseBottomBoundary = info.UseCameraBoundaries && info.UseBottomBoundary;
			boundaries.BottomBoundary = info.BottomBoundary;
			boundaries.UseLeftBoundary = info.UseCameraBoundaries && info.UseLeftBoundary;
			boundaries.LeftBoundary = info.LeftBoundary;
			boundaries.UseRightBoundary = info.UseCameraBoundaries && info.UseRightBoundary;
			boundaries.RightBoundary = info.RightBoundary;

			EnterCustomBoundaries();
		}

		/// <summary>
		/// 별도의 카메라 경계에 들어간다.
		/// </summary>
		public void EnterCustomBoundaries()
		{
			if (CustomCameraTriggerBoundaries != null)
			{
				CustomCameraTriggerBoundaries.SetActive(true);
				CustomCameraTriggerBoundaries.ExternEnteredTrigger();
			}
		}

		#endregion // Boundaries

		#region Effect

		public void Shake(CameraShakePro.ShakeNames shakeName)
		{
			if (Main != null)
			{
				Main.Shake(shakeName);
			}
		}

		public void SetBackgroundColor(Color color)
		{
			if (Main != null && Main.MyCamera != null)
			{
				Main.MyCamera.backgroundColor = color;
			}

			// The overlay camera gets the same color, so the background matches while it is on.
			if (BlackNWhiteCamera != null)
			{
				BlackNWhiteCamera.backgroundColor = color;
			}
		}

		/// <summary>
		/// delay 뒤에 흑백 카메라를 duration 동안 켠다. (실제 시간 기준: 슬로우 모션과 함께 사용된다)
		/// </summary>
		public void ActivateBlackNWhiteCamera(float duration, float delay = 0f, UnityAction onStarted = null, UnityAction onEnded = null)
		{
			// A repeated call restarts the delay and duration from this call.
			StopXCoroutine(ref m_blackNWhiteCoroutine);
			m_blackNWhiteCoroutine = StartXCoroutine(ProcessBlackNWhiteCamera(duration, delay, onStarted, onEnded));
		}

		private IEnumerator ProcessBlackNWhiteCamera(float duration, float delay, UnityAction onStarted, UnityAction onEnded)
		{
			// Realtime waits keep the timing unaffected by Time.timeScale. Example: delay 0.5 and
			// duration 1 keep the overlay on from 0.5 s to 1.5 s of real time.
			if (delay > 0f)
			{
				yield return new WaitForSecondsRealtime(delay);
			}

			SetBlackNWhiteCameraEnabled(true);
			if (onStarted != null)
			{
				onStarted.Invoke();
			}

			yield return new WaitForSecondsRealtime(duration);

			SetBlackNWhiteCameraEnabled(false);
			if (onEnded != null)
			{
				onEnded.Invoke();
			}

			// Cleared at the end so the field only holds a running effect.
			m_blackNWhiteCoroutine = null;
		}

		private void SetBlackNWhiteCameraEnabled(bool value)
		{
			if (BlackNWhiteCamera != null)
			{
				BlackNWhiteCamera.enabled = value;
			}
		}

		#endregion // Effect
	}
}
