/*
 * Keeps an AudioSource's volume equal to the setting volume for its AudioType times a local scale.
 * Refresh runs on enable, on each scale change, and on any of the three volume-changed events.
 * Each event triggers the same full recompute.
 */
using UnityEngine;

namespace ObmeRix.Audio
{
	/// <summary>
	/// 게임 설정의 볼륨(마스터 x 음악 또는 효과음)에 볼륨 배율을 곱해서 AudioSource 에 적용한다.
	/// 설정의 볼륨이 바뀌면(MASTER/MUSIC/SFX_VOLUME_CHANGED) 바로 다시 적용한다.
	/// </summary>
	public class RefreshVolume : XBehaviour
	{
		public AudioSource Source;
		public AudioTypes AudioType = AudioTypes.SFX;

		/// <summary>
		/// The multiplier defaults to 1, meaning the plain setting volume.
		/// </summary>
		private float m_volumeScale = 1f;

		#region Basic

		public override void AutoGetComponents()
		{
			Source = GetComponent<AudioSource>();
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (Source == null)
			{
				Source = GetComponent<AudioSource>();
			}
		}

		protected override void OnEnabled()
		{
			base.OnEnabled();

			Refresh();
		}

		#endregion // Basic

		#region Event

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			GlobalEvent<float>.Register(GlobalEventType.MASTER_VOLUME_CHANGED, OnVolumeChanged);
			GlobalEvent<float>.Register(GlobalEventType.MUSIC_VOLUME_CHANGED, OnVolumeChanged);
			GlobalEvent<float>.Register(GlobalEventType.SFX_VOLUME_CHANGED, OnVolumeChanged);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			GlobalEvent<float>.Unregister(GlobalEventType.MASTER_VOLUME_CHANGED, OnVolumeChanged);
			GlobalEvent<float>.Unregister(GlobalEventType.MUSIC_VOLUME_CHANGED, OnVolumeChanged);
			GlobalEvent<float>.Unregister(GlobalEventType.SFX_VOLUME_CHANGED, OnVolumeChanged);
		}

		/// <summary>
		/// The event's value is ignored and the current settings are read instead. As a result, a
		/// master change also updates music and SFX sources.
		/// </summary>
		private void OnVolumeChanged(float volume)
		{
			Refresh();
		}

		#endregion // Event

		#region Volume

		/// <summary>
		/// 설정 볼륨에 곱해지는 배율 (페이드 인/아웃 등)
		/// </summary>
		public void SetVolumeScale(float scale)
		{
			// The scale is stored before refreshing, so later volume events keep applying it.
			m_volumeScale = scale;
			Refresh();
		}

		public void Refresh()
		{
			if (Source != null)
			{
				// For example, master 0.8 and SFX 0.5 give 0.4 at scale 1, and 0.2 at scale 0.5.
				Source.volume = GetSettingVolume() * m_volumeScale;
			}
		}

		private float GetSettingVolume()
		{
			// 게임 데이터를 불러오기 전에는 설정 볼륨이 없으므로 배율만 적용한다.
			if (GameApp.data == null || GameApp.data.setting == null)
			{
				// Before the data exists, the volume equals the scale alone.
				return 1f;
			}

			var setting = GameApp.data.setting;
			switch (AudioType)
			{
				case AudioTypes.Music:
					return setting.MasterVolume * setting.MusicVolume;
				case AudioTypes.SFX:
					return setting.MasterVolume * setting.SfxVolume;
				default:
					// Types other than Music and SFX follow the master volume only.
					return setting.MasterVolume;
			}
		}

		#endregion // Volume
	}
}
