using System.Collections.Generic;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ObmeRix.Tests
{
    public class SettingTests : UITest
    {
        // The title's Settings dialog, opened as the player does, with the cursor on the given panel of its menu.
        static DialogSetting OpenSettings(int panel)
        {
            SceneManager.LoadScene(GameApp.TITLE_SCENE_NAME);
            Step(2);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // Panels in menu order: 0 Settings, 1 Controls, 2 Language, 3 Display.
            for (int i = 0; i < panel; i++) Press(KeyCode.DownArrow);
            return (DialogSetting)Opened;
        }

        // The Settings panel toggles an option and Reset restores it; Escape goes back to the menu, then closes
        // the dialog, and the title takes the keys again.
        [Fact]
        public void SettingsPanelTogglesAnOptionAndResetsIt()
        {
            DialogSetting dialog = OpenSettings(0);
            Assert.Equal(DialogNames.Setting, dialog.DialogName);
            Press(KeyCode.Return);
            // Return hands the keys to the panel; the dialog blocks its own input meanwhile.
            Assert.True(dialog.InputBlock);
            Assert.False(dialog.SettingControl.InputBlock);

            // Vibration is three rows down and starts on.
            for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
            GameObject vibrationCheck = dialog.SettingControl.transform.Find("Rect/Vibration/#Content/Selected").gameObject;
            Assert.True(vibrationCheck.activeSelf);
            Press(KeyCode.Return);
            Assert.False(GameApp.data.setting.Vibration);
            Assert.False(vibrationCheck.activeSelf);

            // One row up is the SFX volume; its bar, SettingSounds[2], must show the same value as
            // the setting.
            Press(KeyCode.UpArrow);
            Press(KeyCode.RightArrow);
            Assert.Equal(0.8f, GameApp.data.setting.SfxVolume, 3);
            Assert.Equal(0.8f, dialog.SettingControl.SettingSounds[2].ProgressBar.FillAmount, 3);

            // Five rows below the SFX volume is Reset.
            for (int i = 0; i < 5; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.True(GameApp.data.setting.Vibration);
            Assert.True(vibrationCheck.activeSelf);
            // Reset sets the SFX volume to 1, not back to its value before Right.
            Assert.Equal(1f, GameApp.data.setting.SfxVolume, 3);

            // The first Escape gives the keys back to the menu and hides the panel; the second
            // closes the dialog.
            Press(KeyCode.Escape);
            Assert.False(dialog.InputBlock);
            Assert.False(dialog.SettingControl.transform.Find("Rect").gameObject.activeSelf);
            Press(KeyCode.Escape);
            Assert.Null(Opened);
            HUDTitleScene title = Object.FindObjectOfType<HUDTitleScene>();
            // Up from Settings, the title's second item, reaches Play, which shows that the title
            // reads the keys again.
            Press(KeyCode.UpArrow);
            Assert.Equal(0, title.ToggleGroup.SelectedIndex);
        }

        // Return on a command row waits for a key; the next key pressed becomes the command's binding, and the
        // row's key glyph follows.
        [Fact]
        public void ControlsPanelRebindsACommandToTheNextKey()
        {
            DialogSetting dialog = OpenSettings(1);
            Press(KeyCode.Return);
            // The second row is Attack, bound to X.
            UIInputIcon glyph = dialog.InputControl.KeybindsItems[1].InputIcon;
            Assert.Equal("X", glyph.Image.sprite.name);
            // One Down from Jump puts the cursor on Attack.
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // While the flag is set, the next key press becomes the binding and is not used to
            // move the cursor.
            Assert.True(GameOption.IsChangigInputControl);
            Press(KeyCode.K);
            Assert.False(GameOption.IsChangigInputControl);
            Dictionary<CommandNames, XInputButton> keys = GameApp.data.input.GetInputDeviceControl(InputDevices.KeyBoard);
            Assert.Equal((int)KeyCode.K, keys[CommandNames.Attack].Key);
            // Only the edited command changes: Jump keeps Z.
            Assert.Equal((int)KeyCode.Z, keys[CommandNames.Jump].Key);
            Assert.Equal("K", glyph.Image.sprite.name);
        }

        // Return on Full Screen switches it; the resolution rows set the screen size.
        [Fact]
        public void DisplayPanelSwitchesFullScreenAndPicksAResolution()
        {
            OpenSettings(3);
            // Full Screen is the first row and starts off; each Return switches it.
            Press(KeyCode.Return);
            Assert.True(GameOption.IsFullScreen);
            Press(KeyCode.Return);
            Assert.False(GameOption.IsFullScreen);
            // Four Downs from Full Screen reach the 1600 × 900 row.
            for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.Equal(1600, GameOption.ScreenWidth);
            Assert.Equal(900, GameOption.ScreenHeight);
            // The screen itself follows the option, not only the stored size.
            Assert.Equal(1600, Screen.width);
        }

        // The Language panel starts on the current language; picking another one re-applies the texts' fonts.
        [Fact]
        public void LanguagePanelChangesTheLanguageAndTheTextsFollow()
        {
            DialogSetting dialog = OpenSettings(2);
            // The label's font is the language's own, so a change of language shows up in its
            // name.
            Text label = dialog.transform.Find("Menu/Setting/Label").GetComponent<Text>();
            Assert.Equal("Content_English", label.font.name);
            Press(KeyCode.Return);
            // Korean is one row above the current English.
            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
            Assert.Equal(GameLanguages.Korean, GameApp.data.setting.GetLanguage());
            Assert.Equal("Content_Korean", label.font.name);
        }
    }
}
