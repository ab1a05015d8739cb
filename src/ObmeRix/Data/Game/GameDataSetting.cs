/*
 * Holds the player's options: volumes, language, mute flags and gameplay toggles. The language and
 * volume setters broadcast a GlobalEvent so listeners can react. SetEasyMode also adds or removes
 * a buff on the player character when one exists. The other setters only store the value. Language
 * is kept as an int and converted to GameLanguages on read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataSetting
	{
		public float MasterVolume;
		public float MusicVolume;
		public float SfxVolume;

		public int Language;
		public bool MuteMusic;
		public bool MuteSFX;
		public bool ShowFloatyText;
		public bool EasyMode;
		public bool Vibration;
		public bool CameraShake;

		public GameLanguages GetLanguage()
		{
			return BitConvert.IntToEnum32<GameLanguages>(Language);
		}

		/// <summary>
		/// Steps through a fixed cycle: Korean, English, ChineseSimplified, ChineseTraditional,
		/// Japanese, Russian, German, then back to Korean. A language outside this cycle is left
		/// unchanged and sends no event.
		/// </summary>
		public void NextLanguage()
		{
			GameLanguages languages = GetLanguage();

			if (languages == GameLanguages.Korean)
			{
				SetGameLanguage(GameLanguages.English);
				return;
			}

			if (languages == GameLanguages.English)
			{
				SetGameLanguage(GameLanguages.ChineseSimplified);
				return;
			}

			if (languages == GameLanguages.ChineseSimplified)
			{
				SetGameLanguage(GameLanguages.ChineseTraditional);
				return;
			}

			if (languages == GameLanguages.ChineseTraditional)
			{
				SetGameLanguage(GameLanguages.Japanese);
				return;
			}

			if (languages == GameLanguages.Japanese)
			{
				SetGameLanguage(GameLanguages.Russian);
				return;
			}

			if (languages == GameLanguages.Russian)
			{
				SetGameLanguage(GameLanguages.German);
				return;
			}

			if (languages == GameLanguages.German)
			{
				SetGameLanguage(GameLanguages.Korean);
			}
		}

		public void SetVibration(bool value)
		{
			Vibration = value;
		}

		public void SetCameraShake(bool value)
		{
			CameraShake = value;
		}

		public void SetShowFloatyText(bool value)
		{
			ShowFloatyText = value;
		}

		/// <summary>
		/// The flag is stored even when there is no player character, and in that case no buff is
		/// touched.
		/// </summary>
		public void SetEasyMode(bool value)
		{
			EasyMode = value;

			if (CharacterManager.playerCharacter != null)
			{
				if (EasyMode)
				{
					CharacterManager.playerCharacter.buffSystem.Insert(BuffNames.EasyMode);
				}
				else
				{
					// The ContainsKey guard means turning easy mode off when the buff is absent
					// does nothing.
					if (CharacterManager.playerCharacter.buffSystem.ContainsKey(BuffNames.EasyMode))
					{
						CharacterManager.playerCharacter.buffSystem.Remove(BuffNames.EasyMode);
					}
				}
			}
		}

		/// <summary>
		/// Sends the change event on every call, even when the language is the same as before.
		/// </summary>
		public void SetGameLanguage(GameLanguages language)
		{
			Language = BitConvert.Enum32ToInt(language);

			GlobalEvent.Send(GlobalEventType.OPTION_CHANGE_LANGUAGE);
		}

		/// <summary>
		/// The comparison is exact, so the event fires only when the value really differs.
		/// Repeating the same slider value sends nothing; the two setters below work the same way.
		/// </summary>
		public void SetMasterVolume(float volume)
		{
			if (MasterVolume != volume)
			{
				MasterVolume = volume;
				GlobalEvent<float>.Send(GlobalEventType.MASTER_VOLUME_CHANGED, volume);
			}
		}

		public void SetMusicVolume(float volume)
		{
			if (MusicVolume != volume)
			{
				MusicVolume = volume;
				GlobalEvent<float>.Send(GlobalEventType.MUSIC_VOLUME_CHANGED, volume);
			}
		}

		public void SetSFXVolume(float volume)
		{
			if (SfxVolume != volume)
			{
				SfxVolume = volume;
				GlobalEvent<float>.Send(GlobalEventType.SFX_VOLUME_CHANGED, volume);
			}
		}

		/// <summary>
		/// Uses the device language when it is one of the seven supported and falls back to English
		/// otherwise. Volumes start at 0.7, and floaty text, vibration and camera shake start on.
		/// </summary>
		public static GameDataSetting CreateDefault()
		{
			SystemLanguage systemLanguage = Application.systemLanguage;
			GameLanguages languages = GameLanguages.English;

			switch (systemLanguage)
			{
				case SystemLanguage.Korean:
					languages = GameLanguages.Korean;
					break;
				case SystemLanguage.English:
					languages = GameLanguages.English;
					break;
				case SystemLanguage.ChineseSimplified:
					languages = GameLanguages.ChineseSimplified;
					break;
				case SystemLanguage.ChineseTraditional:
					languages = GameLanguages.ChineseTraditional;
					break;
				case SystemLanguage.Japanese:
					languages = GameLanguages.Japanese;
					break;
				case SystemLanguage.Russian:
					languages = GameLanguages.Russian;
					break;
				case SystemLanguage.German:
					languages = GameLanguages.German;
					break;
			}

			int language = BitConvert.Enum32ToInt(languages);

			GameDataSetting instance = new GameDataSetting();
			instance.Language = language;
			instance.MasterVolume = 0.7f;
			instance.MusicVolume = 0.7f;
			instance.SfxVolume = 0.7f;
			instance.MuteMusic = false;
			instance.MuteSFX = false;
			instance.ShowFloatyText = true;
			instance.EasyMode = false;
			instance.Vibration = true;
			instance.CameraShake = true;

			return instance;
		}
	}
}
