using System.Collections.Generic;
using ObmeRix.Audio;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class SettingsTests : GameTest
    {
        // A key down for one frame, then up for longer than the menus' 0.2 s wait between two inputs.
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Step(1);
            Input.SetKey(key, false);
            Step(15);
        }

        // An item of the settings dialog (with the progress bar a sound item shows).
        private static T AddSettingItem<T>() where T : Component
        {
            GameObject item = new GameObject(typeof(T).Name);
            item.AddComponent<UIProgressBar>();
            return item.AddComponent<T>();
        }

        // The title menu's third entry cycles the languages; the texts hear of it.
        [Fact]
        public void TheTitleMenuCyclesTheLanguage()
        {
            GameApp.ChangeScene(GameApp.TITLE_SCENE_NAME);
            Step(120);
            int changes = 0;
            GlobalCallback onChanged = () => changes++;
            GlobalEvent.Register(GlobalEventType.OPTION_CHANGE_LANGUAGE, onChanged);
            try
            {
                Assert.Equal(GameLanguages.English, GameApp.data.setting.GetLanguage());
                Press(KeyCode.DownArrow);
                Press(KeyCode.DownArrow);
                List<GameLanguages> languages = new List<GameLanguages>();
                for (int i = 0; i < 7; i++)
                {
                    Press(KeyCode.Return);
                    languages.Add(GameApp.data.setting.GetLanguage());
                }

                Assert.Equal(new[] { GameLanguages.ChineseSimplified, GameLanguages.ChineseTraditional, GameLanguages.Japanese,
                    GameLanguages.Russian, GameLanguages.German, GameLanguages.Korean, GameLanguages.English }, languages);
                Assert.Equal(7, changes);
            }
            finally
            {
                GlobalEvent.Unregister(GlobalEventType.OPTION_CHANGE_LANGUAGE, onChanged);
            }
        }

        // The sound settings' steps (0.1, clamped to 0..1, reset to 1) reach a sound already playing.
        [Fact]
        public void VolumeStepsReachAPlayingSound()
        {
            AudioObject sound = AudioManager.PlaySFXLoop(Resources.Load<AudioClip>("Audio/Alarm"));
            Assert.Equal(0.7f * 0.7f, sound.Source.volume, 3);

            UCSettingSound master = AddSettingItem<UCSettingSound>();
            master.AudioType = AudioTypes.Master;
            UCSettingSound sfx = AddSettingItem<UCSettingSound>();
            sfx.AudioType = AudioTypes.SFX;

            master.SoundDown();
            Assert.Equal(0.6f, GameApp.data.setting.MasterVolume, 3);
            Assert.Equal(0.6f * 0.7f, sound.Source.volume, 3);
            for (int i = 0; i < 5; i++)
            {
                sfx.SoundUp();
            }
            Assert.Equal(1f, GameApp.data.setting.SfxVolume);
            Assert.Equal(0.6f, sound.Source.volume, 3);
            for (int i = 0; i < 8; i++)
            {
                master.SoundDown();
            }
            Assert.Equal(0f, sound.Source.volume);
            master.ResetValues();
            Assert.Equal(1f, sound.Source.volume);
            Assert.Equal(0.7f, GameApp.data.setting.MusicVolume, 3);
        }

        // Display settings go to the screen and to PlayerPrefs, and come back at the next start.
        [Fact]
        public void DisplaySettingsAreAppliedAndRestoredAtTheNextStart()
        {
            GameOption.SetScreenSize(1280, 720);
            GameOption.SetFullScreen(false);
            GameOption.SetVSync(false);
            GameOption.SetBorderless(false);
            Assert.Equal(1280, Screen.width);
            Assert.False(Screen.fullScreen);
            Assert.Equal(0, QualitySettings.vSyncCount);

            GameOption.ResetDisplayValues();
            GameOption.SetScreenSize(1600, 900);
            GameApp.Initialize();

            Assert.Equal(1600, GameOption.ScreenWidth);
            Assert.Equal(900, Screen.height);
            Assert.True(GameOption.IsFullScreen);
            Assert.True(Screen.fullScreen);
            Assert.False(GameOption.IsBorderless);
            Assert.True(GameOption.IsVSync);
        }
    }
}
