/*
 * Plays one clip on its AudioSource on behalf of AudioManager. Play resets the volume scale to 1.
 * For a one-shot, it starts a timer as long as the clip that hands the object back through
 * StopSFX. Stop cancels that timer and clears the clip.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix.Audio
{
	/// <summary>
	/// AudioManager 가 재생하는 효과음 하나.
	/// 한번 재생하는 효과음은 클립이 끝나면, 반복 재생하는 효과음은 StopSFX 로 멈추면 AudioManager 로 돌아간다.
	/// </summary>
	public class AudioObject : XBehaviour
	{
		public AudioSource Source;
		public RefreshVolume Volume;

		private Coroutine m_despawnCoroutine;

		public override void AutoGetComponents()
		{
			Source = GetComponent<AudioSource>();
			Volume = GetComponent<RefreshVolume>();
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (Source == null)
			{
				Source = GetComponent<AudioSource>();
			}
			if (Volume == null)
			{
				Volume = GetComponent<RefreshVolume>();
			}
		}

		public bool IsLoop
		{
			get { return Source != null && Source.loop; }
		}

		public AudioClip Clip
		{
			get { return Source != null ? Source.clip : null; }
		}

		public void Play(AudioClip clip, Vector3 playPosition, bool isLoop)
		{
			position = playPosition;

			Source.clip = clip;
			Source.loop = isLoop;

			if (Volume != null)
			{
				Volume.SetVolumeScale(1f);
			}

			Source.Play();

			// An earlier timer is cancelled first, so a reused object is not despawned by the
			// timer of its previous clip.
			StopXCoroutine(ref m_despawnCoroutine);
			if (!isLoop)
			{
				// For example, a 1.5 s clip returns the object to the pool after 1.5 real seconds.
				m_despawnCoroutine = StartXCoroutine(ProcessDespawn(clip.length));
			}
		}

		public void Stop()
		{
			StopXCoroutine(ref m_despawnCoroutine);

			if (Source != null)
			{
				Source.Stop();
				Source.clip = null;
			}
		}

		// 효과음은 게임 시간이 멈춰도 재생되므로 실제 시간으로 기다린다.
		private IEnumerator ProcessDespawn(float duration)
		{
			yield return new WaitForSecondsRealtime(duration);

			// The field is cleared first, so Stop, which StopSFX calls, finds no timer left to
			// cancel.
			m_despawnCoroutine = null;
			AudioManager.StopSFX(this);
		}
	}
}
