using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class NPCDialogTests : UITest
    {
        // Rio offers to lower the risk level while it is above its floor; his dialog starts at one level for the
        // price, Right asks for one more, Return pays and lowers it; it refuses when the gems are short, and closes a
        // second after the last level is gone (the player moves again once the camera's closing cinematic ends).
        [Fact]
        public void RioLowersTheRiskLevelForItsPrice()
        {
            // Three levels against 50 gems: one level is 20, two are 40, so after paying for two
            // only 10 are left.
            GameApp.data.stage.RiskLevel = 3;
            Gems = 50;
            Enter("Prefabs/NPC/Rio");
            Interact();
            DialogRiskLevel dialog = Assert.IsType<DialogRiskLevel>(Opened);
            // The dialog waits the same 15 frames as a press before it takes keys.
            Step(15);
            Assert.Equal("20", dialog.PriceCurrency.Text.GetContent());

            Press(KeyCode.RightArrow);
            Assert.Equal("40", dialog.PriceCurrency.Text.GetContent());
            Press(KeyCode.Return);
            Assert.Equal(1, GameApp.data.stage.RiskLevel);
            Assert.Equal(10, Gems);
            Assert.Equal("ui_risk_icon_active", dialog.RiskIcons[0].ActivedIconImage.Image.sprite.name);
            Assert.Equal("ui_risk_icon_deactive", dialog.RiskIcons[1].ActivedIconImage.Image.sprite.name);

            // Ten gems are short of the 20 one more level costs, so the level stays at 1; with 20
            // the last level is paid.
            Press(KeyCode.Return);
            Assert.Equal(1, GameApp.data.stage.RiskLevel);
            Gems = 20;
            Press(KeyCode.Return);
            Assert.Equal(0, GameApp.data.stage.RiskLevel);
            Assert.Same(dialog, Opened);
            // The dialog stays open on its last level until these 60 frames pass; the input lock
            // lasts another 60.
            Step(60);
            Assert.Null(Opened);
            Step(60);
            Assert.False(GameOption.IsLockCharacterInput);
        }

        // The doctor's dialog pages through the assault levels (those above the highest unlocked one are locked);
        // Return on an unlocked one sets the difficulty, which the HUD shows.
        [Fact]
        public void DoctorSetsTheAssaultLevelAndTheHUDShowsIt()
        {
            GameApp.data.stage.MaxDifficulty = 2;
            Enter("Prefabs/NPC/DoctorInArmory");
            Interact();
            DialogDifficulty dialog = Assert.IsType<DialogDifficulty>(Opened);
            Step(15);
            Assert.Equal("ASSAULT LEVEL <color=#FFB400>0</color>", dialog.TitleText.GetContent());
            Assert.True(dialog.SelectedText.ActiveSelf);

            // Three Rights from level 0 reach level 3, above the highest unlocked 2, so Return
            // there changes nothing.
            for (int i = 0; i < 3; i++) Press(KeyCode.RightArrow);
            Assert.Equal("Locked", dialog.LockedPageText.GetContent());
            Assert.False(dialog.EffectTexts[0].ActiveSelf);
            Press(KeyCode.Return);
            Assert.Equal(0, GameApp.data.stage.Difficulty);

            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Assert.Equal(2, GameApp.data.stage.Difficulty);
            Assert.True(dialog.SelectedText.ActiveSelf);
            // The HUD's text carries its own color tag, not the one in the dialog's title.
            Assert.Equal("ASSAULT LEVEL <color=#F8BF24>2</color>", Find<UIDifficultyText>().Text.GetContent());
            Press(KeyCode.Escape);
            Assert.Null(Opened);
        }
    }
}
