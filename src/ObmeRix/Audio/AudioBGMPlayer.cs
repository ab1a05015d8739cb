/*
 * Plays a music clip through the AudioSource and fades it by changing the volume scale on the
 * RefreshVolume component. The fades are coroutines that step once per frame. PlayFadeIn starts
 * the clip silent and ramps it up to the music volume setting. ChangeClipWithFade ramps down,
 * swaps the clip and ramps back up to full scale. StopFadeOut ramps down and then stops the
 * source. All three coroutines use m_elapsedTime as their timer.
 */
using UnityEngine;

namespace ObmeRix.Audio
{
	public class AudioBGMPlayer : XBehaviour
	{
		public AudioSource Source;

		public RefreshVolume Volume;

		/// <summary>
		/// Timer shared by every fade coroutine; each coroutine resets it to its own starting
		/// value.
		/// </summary>
		private float m_elapsedTime;
		private float m_audioScale;

		private float m_fadeInDuration = 1f;
		private float m_fadeOutDuration = 3f;


		#region Basic

		protected override void OnInit()
		{
			base.OnInit();

			if (Source != null)
			{
				// The source starts silent, so nothing is heard until a fade raises the level.
				Source.volume = 0f;
			}
		}

		#endregion // Basic

		#region Play

		public void PlayFadeIn(AudioClip clip)
		{
			if (Source == null)
			{
				return;
			}

			Source.clip = clip;
			Source.Play();

			// The scale is forced to 0 before reading the setting, so a music volume near 0 leaves
			// the clip playing but silent, with no coroutine started.
			Volume.SetVolumeScale(0f);
			float setVolume = GameApp.data.setting.MusicVolume;
			if (!Mathf.Approximately(0f, setVolume))
			{
				StartXCoroutine(ProcessFadeIn(setVolume));
			}
		}

		public void ChangeClipWithFade(AudioClip clip)
		{
			if (Source == null)
			{
				return;
			}

			StartXCoroutine(ProcessFadeOutIn(clip));
		}

		#endregion // Play

		#region Stop

		public void Stop()
		{
			if (Source != null)
			{
				Source.Stop();
			}
		}

		public void StopFadeOut()
		{
			// A source already at about zero volume gets no fade and is not stopped by this call.
			if (Source != null && !Mathf.Approximately(Source.volume, 0f))
			{
				StartXCoroutine(ProcessFadeOut());
			}
		}

		#endregion // Stop

		#region 코루틴

		private System.Collections.IEnumerator ProcessFadeIn(float targetVolume)
		{
			WaitForEndOfFrame wait = new WaitForEndOfFrame();

			m_elapsedTime = 0f;

			while (m_elapsedTime < m_fadeInDuration)
			{
				yield return wait;
				m_elapsedTime += Time.deltaTime;

				// Linear ramp toward the setting: with a target of 0.8 and 0.5 s elapsed of the 1
				// s fade, the scale is 0.4.
				Volume.SetVolumeScale(targetVolume * (m_elapsedTime / m_fadeInDuration));
			}

			// The last frame can push elapsed time past the duration, so the exact target is set
			// afterwards.
			Volume.SetVolumeScale(targetVolume);
		}

		private System.Collections.IEnumerator ProcessFadeOut()
		{
			WaitForEndOfFrame wait = new WaitForEndOfFrame();

			// The timer starts at 1, not 0, so with the 3 s duration the first frame sets the
			// scale to about 1 - 1/3 ≈ 0.67 and the fade ends about 2 s later.
			m_elapsedTime = 1f;
			Volume.SetVolumeScale(1f);

			while (m_elapsedTime < m_fadeOutDuration)
			{
				yield return wait;
				m_elapsedTime += Time.deltaTime;

				Volume.SetVolumeScale(1f - (m_elapsedTime / m_fadeOutDuration));
			}

			Volume.SetVolumeScale(0f);
			// Stops the clip only after the scale reaches 0.
			Source.Stop();
		}

		private System.Collections.IEnumerator ProcessFadeOutIn(AudioClip clip)
		{
			WaitForEndOfFrame wait = new WaitForEndOfFrame();
			m_elapsedTime = 1f;

			Volume.SetVolumeScale(1f);

			while (m_elapsedTime < m_fadeOutDuration)
			{
				yield return wait;
				m_elapsedTime += Time.deltaTime;

				Volume.SetVolumeScale(1f - (m_elapsedTime / m_fadeOutDuration));
			}

			Volume.SetVolumeScale(0f);
			// The new clip starts only after the old one is fully faded out.
			Source.clip = clip;
			Source.Play();

			m_elapsedTime = 0f;

			while (m_elapsedTime < m_fadeInDuration)
			{
				yield return wait;
				m_elapsedTime += Time.deltaTime;

				// This fade-in ramps to a scale of 1, not to the music volume setting that
				// PlayFadeIn uses.
				Volume.SetVolumeScale(m_elapsedTime / m_fadeInDuration);
			}

			Volume.SetVolumeScale(1f);
		}

		#endregion // 코루틴
	}
}
