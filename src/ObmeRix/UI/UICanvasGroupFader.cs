using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
	/// <summary>
	/// CanvasGroup 의 알파값으로 UI 를 서서히 나타내거나 사라지게 한다.
	/// - SetDelayTime, SetCompeletedCallback 은 바로 다음 페이드에만 적용된다.
	/// </summary>
	public class UICanvasGroupFader : XBehaviour
	{
		public CanvasGroup Group;
		public float Duration = 0.5f;

		private float m_delayTime;
		private UnityAction m_onCompleted;
		private Tweener m_tweener;

		public override void AutoGetComponents()
		{
			Group = GetComponent<CanvasGroup>();
		}

		protected override void OnInit()
		{
			base.OnInit();

			// Fallback for when AutoGetComponents was not run on this instance.
			if (Group == null)
			{
				Group = GetComponent<CanvasGroup>();
			}
		}

		public void SetAlpha(float alpha)
		{
			// Kills any running fade first, so the fade cannot overwrite this alpha on later
			// frames.
			StopTween();

			if (Group != null)
			{
				Group.alpha = alpha;
			}
		}

		public void SetDuration(float duration)
		{
			Duration = duration;
		}

		public void SetDelayTime(float delayTime)
		{
			m_delayTime = delayTime;
		}

		public void SetCompeletedCallback(UnityAction callback)
		{
			m_onCompleted = callback;
		}

		/// <summary> 투명한 상태에서 서서히 나타난다 </summary>
		public void FadeIn()
		{
			if (Group == null)
			{
				return;
			}

			StopTween();

			m_tweener = Group.FadeIn(Duration, m_delayTime).OnComplete(OnCompletedFade);
			// The delay applies to this fade only. The callback stays stored until a fade
			// completes or KillFade runs.
			m_delayTime = 0f;
		}

		/// <summary> 현재 알파값에서 서서히 사라진다 </summary>
		public void FadeOut()
		{
			if (Group == null)
			{
				return;
			}

			StopTween();

			m_tweener = Group.FadeOut(Duration, m_delayTime).OnComplete(OnCompletedFade);
			m_delayTime = 0f;
		}

		/// <summary> 진행중인 페이드를 멈추고, 예약된 콜백과 딜레이를 버린다 </summary>
		public void KillFade()
		{
			StopTween();

			m_delayTime = 0f;
			m_onCompleted = null;
		}

		/// <summary>
		/// Killing the tween does not run OnCompletedFade, so a stored callback stays pending for
		/// the next fade.
		/// </summary>
		private void StopTween()
		{
			if (m_tweener != null)
			{
				m_tweener.Kill();
				m_tweener = null;
			}
		}

		private void OnCompletedFade()
		{
			m_tweener = null;

			// Cleared before invoking, so the callback can set a new callback or start another
			// fade without losing it.
			UnityAction callback = m_onCompleted;
			m_onCompleted = null;

			if (callback != null)
			{
				callback.Invoke();
			}
		}
	}
}
