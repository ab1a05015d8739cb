using ObmeRix.Audio;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class PauseTests : UITest
    {
        // J7 J8 J10: Escape opens the pause menu (game time stops); its Settings panel turns the music down with Left,
        // and the stage's playing music follows at once; Escape closes the menu and time runs again.
        [Fact]
        public void PauseSettingsTurnTheStageMusicDown()
        {
            LoadGameMain();
            Step(70);
            AudioSource music = Object.FindObjectOfType<AudioBGMPlayer>().Source;
            float playing = music.volume;
            Assert.True(music.isPlaying);
            Assert.True(playing > 0f);

            Press(KeyCode.Escape);
            Assert.Equal(DialogNames.Pause, Opened.DialogName);
            Assert.Equal(0f, Time.timeScale);

            Press(KeyCode.Return);
            Press(KeyCode.DownArrow);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(0.5f, GameApp.data.setting.MusicVolume, 3);
            Assert.Equal(0.7f, GameApp.data.setting.MasterVolume, 3);
            Assert.Equal(playing * 0.5f / 0.7f, music.volume, 3);

            Press(KeyCode.Escape);
            Assert.Null(Opened);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
