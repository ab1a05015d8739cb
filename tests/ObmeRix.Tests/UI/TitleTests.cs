using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ObmeRix.Tests
{
    public class TitleTests : UITest
    {
        /// <summary>
        /// The title scene, loaded and given two frames for its HUD; returns its menu.
        /// </summary>
        static UIToggleGroup LoadTitle()
        {
            SceneManager.LoadScene(GameApp.TITLE_SCENE_NAME);
            Step(2);
            return Object.FindObjectOfType<HUDTitleScene>().ToggleGroup;
        }

        // The splash fades the two logos in and out, one after the other, then loads the title.
        [Fact]
        public void SplashShowsTheLogosThenTheTitle()
        {
            SceneManager.LoadScene(GameApp.SPLASH_SCENE_NAME);
            Step(2);
            HUDSplashScene splash = Find<HUDSplashScene>();
            // The first logo starts fully transparent.
            Assert.Equal(0f, splash.Evsavo.Image.color.a);
            // After 150 frames the first logo is mostly in, and the second has not started.
            Step(150);
            Assert.True(splash.Evsavo.Image.color.a > 0.5f);
            Assert.Equal(0f, splash.ObmeRix.Image.color.a);
            // By 350 frames the first logo is gone and the second is mostly in, while the scene is
            // still the splash.
            Step(200);
            Assert.Equal(0f, splash.Evsavo.Image.color.a);
            Assert.True(splash.ObmeRix.Image.color.a > 0.5f);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            // The title replaces the splash by 500 frames.
            Step(150);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }

        // The cursor moves round the menu (Up from Play wraps to Quit); Quit ends the game. (Language: Sys/SettingsTests.)
        [Fact]
        public void TitleMenuMovesAndQuits()
        {
            UIToggleGroup menu = LoadTitle();
            Assert.Equal(0, menu.SelectedIndex);
            Press(KeyCode.DownArrow);
            Press(KeyCode.DownArrow);
            Assert.Equal(2, menu.SelectedIndex);
            Assert.True(menu.GetComponentsInChildren<Toggle>()[2].isOn);
            Assert.False(menu.GetComponentsInChildren<Toggle>()[0].isOn);

            // Three Ups from the third item pass Play and wrap to the last item, 3, which is Quit.
            Press(KeyCode.UpArrow);
            Press(KeyCode.UpArrow);
            Press(KeyCode.UpArrow);
            Assert.Equal(3, menu.SelectedIndex);
            Assert.False(EngineLoop.QuitRequested);
            // Quit is seen only through the request flag.
            Press(KeyCode.Return);
            Assert.True(EngineLoop.QuitRequested);
        }

        // Play opens the save slots; Right and Return pick the second, which blinks; the dialog closes after 2 s
        // and the title loads GameMain, where the first stage starts.
        [Fact]
        public void PlayPicksASaveSlotAndStartsTheGame()
        {
            LoadTitle();
            Press(KeyCode.Return);
            XDialog slots = Opened;
            Assert.Equal(DialogNames.SelectSaveSlot, slots.DialogName);
            UCSelectSaveSlotCard[] cards = ((DialogSelectSaveSlot)slots).Cards;
            Assert.True(cards[0].SelectedImage.ActiveSelf);

            Press(KeyCode.RightArrow);
            Assert.False(cards[0].SelectedImage.ActiveSelf);
            Assert.True(cards[1].SelectedImage.ActiveSelf);
            Press(KeyCode.Return);
            // Right after the pick the title is still the active scene.
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            // The dialog is gone after 120 frames and GameMain is active 5 frames later, with the
            // player created.
            Step(120);
            Assert.Null(Opened);
            Step(5);
            Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
            Assert.NotNull(CharacterManager.playerCharacter);
        }
    }
}
