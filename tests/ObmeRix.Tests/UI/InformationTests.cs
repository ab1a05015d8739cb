using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class InformationTests : UITest
    {
        // Tab opens the information screen with the player's health and mana and an item per owned core;
        // Return enters the cores, whose first one is selected and described; Escape goes back; Tab closes it.
        [Fact]
        public void TabShowsThePlayersStatsAndDescribesACore()
        {
            // Any core of the Frozen type will do; its id is turned into a CoreNames value so the
            // item below can be matched to it.
            CoreNames coreName = BitConvert.IntToEnum32<CoreNames>(JsonDataManager.FindCoreTIDCloneWithType(CoreTypes.Frozen)[0]);
            // One owned core, so the scroll view must hold exactly one item.
            GameApp.data.core.Add(coreName, GradeNames.Rare, 2);
            Enter();
            Press(KeyCode.Tab);
            DialogInformation dialog = Assert.IsType<DialogInformation>(Opened);
            Assert.Equal(Player.MyVital.MaxHealth.ToString(), dialog.HPProgressBar.ValueText.GetContent());
            Assert.Equal("Kill", dialog.Portrait.NameText.GetContent());
            Assert.False(string.IsNullOrEmpty(dialog.StatTexts[1].GetContent()));
            UCCoreItem item = Assert.Single(dialog.CoreItemScrollView.MyCoreItems);
            Assert.Equal(coreName, item.CoreName);
            Assert.True(dialog.SelectedImages[0].enabled);

            Press(KeyCode.Return);
            // While the cores take the keys, the menu's first selection mark is off; Escape turns
            // it on again.
            Assert.False(dialog.SelectedImages[0].enabled);
            UCCoreItemDesc desc = dialog.CoreItemScrollView.Decription;
            Assert.Equal(StringGetter.GetCoreName(coreName), desc.NameText.GetContent());
            Press(KeyCode.Escape);
            Assert.Same(dialog, Opened);
            Assert.Null(dialog.CoreItemScrollView.Decription);
            Assert.True(dialog.SelectedImages[0].enabled);

            Press(KeyCode.Tab);
            Assert.Null(Opened);
        }
    }
}
