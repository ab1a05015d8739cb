using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class SettingsTests : GameTest
    {
        // The settings dialog's easy mode item (UCSettingOption).
        private static UCSettingOption AddEasyModeItem()
        {
            // Built on its own, outside the dialog; Decide toggles easy mode and returns the new
            // state.
            UCSettingOption item = new GameObject("EasyMode").AddComponent<UCSettingOption>();
            item.Option = UCSettingOption.Options.EasyMode;
            return item;
        }

        // Easy mode puts its buff on the player at once and on every player spawned after; off takes it away.
        [Fact]
        public void EasyModeBuffsThePlayerNowAndAfterRespawn()
        {
            LoadGameMain();
            Step(60);
            Assert.True(AddEasyModeItem().Decide());
            Assert.True(CharacterManager.playerCharacter.buffSystem.ContainsKey(BuffNames.EasyMode));

            // Reloading GameMain spawns a new player, who gets the buff again.
            LoadGameMain();
            Step(60);
            Assert.True(CharacterManager.playerCharacter.buffSystem.ContainsKey(BuffNames.EasyMode));

            Assert.False(AddEasyModeItem().Decide());
            Assert.False(CharacterManager.playerCharacter.buffSystem.ContainsKey(BuffNames.EasyMode));
        }

        // The display settings kept in PlayerPrefs are applied again at the next start (GameOption.Initialize).
        [Fact]
        public void DisplaySettingsAreRestoredAtTheNextStart()
        {
            GameOption.SetScreenSize(1280, 720);
            GameOption.SetFullScreen(false);
            GameOption.SetVSync(false);
            GameOption.SetBorderless(false);
            // The screen is changed directly; Initialize must apply the stored 1280x720 windowed
            // setting again.
            Screen.SetResolution(1920, 1080, true);

            GameApp.Initialize();

            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.False(Screen.fullScreen);
            Assert.False(GameOption.IsBorderless);
            Assert.False(GameOption.IsVSync);
            Assert.Equal(0, QualitySettings.vSyncCount);

            // After a reset the next start uses the defaults: 1920 wide and full screen.
            GameOption.ResetDisplayValues();
            GameApp.Initialize();
            Assert.Equal(1920, GameOption.ScreenWidth);
            Assert.True(Screen.fullScreen);
        }
    }
}
