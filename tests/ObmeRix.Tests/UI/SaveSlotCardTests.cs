using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    public class SaveSlotCardTests : UITest
    {
        // The title's save-slot dialog, opened as the player does (Return on Play).
        static DialogSelectSaveSlot OpenSaveSlots()
        {
            // A loaded scene becomes active on the next frame; two steps let the title's menu take
            // keys.
            SceneManager.LoadScene(GameApp.TITLE_SCENE_NAME);
            Step(2);
            // Play is the menu's first item.
            Press(KeyCode.Return);
            return (DialogSelectSaveSlot)Opened;
        }

        // A card reads the save file at its slot: the first shows the game saved at the stage's start, a slot
        // with no file shows its empty text.
        [Fact]
        public void CardsShowTheSaveAtTheirSlotOrTheEmptyText()
        {
            LoadGameMain();
            // LoadGameMain saves at the stage's start, so the first card must show this time.
            string saveTime = GameApp.data.statistics.GetGameSaveTimeString();
            UCSelectSaveSlotCard[] cards = OpenSaveSlots().Cards;

            Assert.Equal("Tutorial Prison", cards[0].LocationText.GetContent());
            Assert.Equal("<color=#FFB400>Lv.1</color>", cards[0].LevelText.GetContent());
            Assert.Equal("0:00", cards[0].PlayTimeText.GetContent());
            Assert.Equal(saveTime, cards[0].LastSaveTimeText.GetContent());
            Assert.False(cards[0].EmptyText.ActiveSelf);
            // The third slot has no save file.
            Assert.True(cards[2].EmptyText.ActiveSelf);
            Assert.Equal("Empty", cards[2].EmptyText.GetContent());
            Assert.False(cards[2].LevelText.ActiveSelf);
        }

        // Jump bound to B in Settings > Controls shows the B key's glyph, with no error.
        [Fact]
        public void JumpBoundToBShowsTheBGlyph()
        {
            SceneManager.LoadScene(GameApp.TITLE_SCENE_NAME);
            Step(2);
            // One Down reaches Settings and Return opens it; one more Down puts the cursor on
            // Controls, and Return enters it.
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Press(KeyCode.DownArrow);
            DialogSetting dialog = (DialogSetting)Opened;
            Press(KeyCode.Return);
            // Any error logged while the new binding's glyph is looked up fails the test.
            using (LogCapture log = new LogCapture())
            {
                // Return on the first row, Jump, waits for a key, and B becomes its binding.
                Press(KeyCode.Return);
                Press(KeyCode.B);
                Assert.Empty(log.Errors);
            }
            Assert.Equal("B", dialog.InputControl.KeybindsItems[0].InputIcon.Image.sprite.name);
        }

        // Once a slot is picked, "Loading" shows until the title changes to GameMain.
        [Fact]
        public void LoadingShowsWhileTheTitleChangesToGameMain()
        {
            OpenSaveSlots();
            Assert.Null(Find<UILoadingText>());
            Press(KeyCode.Return);
            Assert.StartsWith("Loading", Find<UILoadingText>().GetContent());
            // After 90 frames the title is still the active scene and the text still shows; by 120
            // GameMain has replaced it.
            Step(90);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.StartsWith("Loading", Find<UILoadingText>().GetContent());
            Step(30);
            Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
        }
    }
}
