using ObmeRix.Audio;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class PauseTests : UITest
    {
        // Escape opens the pause menu (game time stops); its Settings panel turns the music down with Left,
        // and the stage's playing music follows at once; Escape closes the menu and time runs again.
        [Fact]
        public void PauseSettingsTurnTheStageMusicDown()
        {
            LoadGameMain();
            // 70 frames let the stage's music start before its volume is read.
            Step(70);
            AudioSource music = Object.FindObjectOfType<AudioBGMPlayer>().Source;
            float playing = music.volume;
            Assert.True(music.isPlaying);
            Assert.True(playing > 0f);

            Press(KeyCode.Escape);
            Assert.Equal(DialogNames.Pause, Opened.DialogName);
            // Menu waits run in real time, so presses still work while time is stopped.
            Assert.Equal(0f, Time.timeScale);

            Press(KeyCode.Return);
            Press(KeyCode.DownArrow);
            // Two Lefts take the music volume to 0.5, and the master volume stays at 0.7.
            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(0.5f, GameApp.data.setting.MusicVolume, 3);
            Assert.Equal(0.7f, GameApp.data.setting.MasterVolume, 3);
            // The source changes at once, with no fade: a volume of 0.49 becomes 0.49 × 0.5 / 0.7
            // = 0.35.
            Assert.Equal(playing * 0.5f / 0.7f, music.volume, 3);

            Press(KeyCode.Escape);
            Assert.Null(Opened);
            Assert.Equal(1f, Time.timeScale);
        }

        // Give Up, the pause menu's fifth item, ends the run: the run's data goes (its gems; the coins are kept) and
        // GameMain loads again at the stage that the removal names, the hub once the prologue is done.
        [Fact]
        public void GiveUpEndsTheRunAtTheHub()
        {
            CompleteThePrologue();
            EnterStage(StageNames.Stage_01_02);
            GameApp.data.currency.Set(CurrencyNames.Gem, 40);
            GameApp.data.currency.Set(CurrencyNames.Coin, 7);

            Press(KeyCode.Escape);
            // Four Downs from the first item reach the fifth, Give Up.
            for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // The load takes a number of frames; this steps up to 600 until HankRoom's stage
            // system exists, and the null check covers frames with no stage system at all.
            for (int i = 0; i < 600 && Find<StageSystem>()?.StageName != StageNames.HankRoom; i++) Step(1);
            Assert.Equal(StageNames.HankRoom, Find<StageSystem>().StageName);
            Assert.Equal(0, GameApp.data.currency.Get(CurrencyNames.Gem));
            Assert.Equal(7, GameApp.data.currency.Get(CurrencyNames.Coin));
        }
    }
}
