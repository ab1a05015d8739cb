using System.Linq;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.Setting;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class CoreDialogTests : UITest
    {
        // After the battle the stage's core showcase offers a core type; operating it plays that type's
        // transition and opens three cores of the type; Right and Return take the second at level 1, and the dialog
        // closes half a second later, which ends the showcase.
        [Fact]
        public void CoreShowcaseOffersThreeCoresAndTheChosenOneIsAdded()
        {
            // Core as the stage reward makes the showcase offer a core type after the battle.
            GameApp.data.stageReward.RewardTypes.Add(StageRewardTypes.Core);
            EnterStage(StageNames.Stage_01_01);
            OperatePort();
            // The stage's two waves end the battle and bring up the showcase.
            KillWaves(2);
            CoreShowcase showcase = Find<CoreShowcase>();
            CoreTypes coreType = showcase.CoreType;
            Assert.NotEqual(CoreTypes.None, coreType);

            // The player is put on the showcase so Interact reaches it.
            Player.position = showcase.position;
            Step(2);
            Interact();
            CoreTransition transition = Find<CoreTransition>();
            Assert.Equal("CoreTransition_" + coreType + "(Clone)", transition.name);
            DialogSelectCore dialog = Assert.IsType<DialogSelectCore>(Opened);
            Step(15);
            Assert.All(dialog.CoreCandidates, card => Assert.Equal(coreType, JsonDataManager.FindCoreDataClone(card.CoreName).Type));
            // The three candidates are all different cores.
            Assert.Equal(3, dialog.CoreCandidates.Select(card => card.CoreName).Distinct().Count());

            Press(KeyCode.RightArrow);
            Assert.True(dialog.CoreCandidates[1].SelectedBackgroundImage.ActiveSelf);
            Assert.False(dialog.CoreCandidates[0].SelectedBackgroundImage.ActiveSelf);
            // Nothing is added until Return.
            Assert.Empty(GameApp.data.core.Cores);
            Press(KeyCode.Return, 1);
            XCore core = Assert.Single(GameApp.data.core.Cores);
            Assert.Equal(dialog.CoreCandidates[1].CoreName, core.Name);
            Assert.Equal(1, core.Level);
            // Right after the choice the dialog is still open; it closes within the next 40
            // frames.
            Assert.Same(dialog, Opened);
            Step(40);
            Assert.Null(Opened);
            Assert.True(showcase.IsOperated);
            Assert.Equal(CoreTypes.None, showcase.CoreType);
        }

        // The price showcase of a core type the player owns offers his cores of that type; Return buys a level for
        // the price, which rises with each purchase; a purchase he can't pay is refused.
        [Fact]
        public void PriceShowcaseSellsLevelsOfAnOwnedCore()
        {
            // Any core of the Electric type; the first TID found is used.
            CoreNames owned = BitConvert.IntToEnum32<CoreNames>(JsonDataManager.FindCoreTIDCloneWithType(CoreTypes.Electric)[0]);
            GameApp.data.core.Add(owned, GradeNames.Normal, 1);
            // 20 gems: the first level costs 10, leaving 10, short of the next price of 15.
            Gems = 20;
            PriceCoreShowcase showcase = Enter<PriceCoreShowcase>("Prefabs/MapObjects/PriceCoreShowcase");
            Step(2);
            Interact();
            DialogUpgradeCore dialog = Assert.IsType<DialogUpgradeCore>(Opened);
            Step(15);
            UCUpgradeCoreCandidateCard card = dialog.CoreCandidates[0];
            Assert.Equal(owned, card.CoreName);
            Assert.Equal("10", card.Currency.Text.GetContent());

            Press(KeyCode.Return);
            Assert.Equal(2, GameApp.data.core.Find(owned).Level);
            Assert.Equal(10, Gems);
            Assert.Equal("15", card.Currency.Text.GetContent());
            Press(KeyCode.Return, 1);
            // The refusal shows the failed image and changes neither the level nor the gems.
            Assert.True(card.FailedImage.ActiveSelf);
            Assert.Equal(2, GameApp.data.core.Find(owned).Level);
            Assert.Equal(10, Gems);

            Press(KeyCode.Escape);
            Assert.Null(Opened);
        }
    }
}
