using System.Collections.Generic;
using System.Linq;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class UncleMaxCookingTests : UITest
    {
        // Uncle Max's dialog offers four tiers of cooking (the first costs 10 gems, each next one 10 more); a tier
        // above his affinity is refused, one within it is paid in gems and adds its buffs, and he is sold out until the
        // next stage, whose player gets the bought buffs again.
        [Fact]
        public void UncleMaxSellsACookingBuffWithinHisAffinity()
        {
            // With affinity 1, tiers cost 10, 20, 30 and 40 gems.
            DialogUncleMaxCooking dialog = OpenUncleMaxsDialog(200);
            Assert.Equal("10", dialog.PriceCurrency.Text.GetContent());

            Press(KeyCode.RightArrow);
            Press(KeyCode.RightArrow);
            // The third tier, 30 gems, lies above the affinity: Return takes no gems and adds no
            // cooking.
            Assert.Equal("30", dialog.PriceCurrency.Text.GetContent());
            Press(KeyCode.Return);
            Assert.Equal(200, Gems);
            Assert.Equal(0, GameApp.data.cooking.Count);

            Press(KeyCode.LeftArrow);
            // The second tier is within it: 20 gems are paid, leaving 180.
            Press(KeyCode.Return);
            Assert.Equal(180, Gems);
            // Only one cooking is bought, so the first buff key is the one just bought.
            int bought = GameApp.data.cooking.Buffs.Keys.First();
            Assert.True(GameApp.data.cooking.IsSoldOut);
            // Sold out, the dialog closes within 30 frames.
            Step(30);
            Assert.Null(Opened);

            // The cooking lasts the run: the next stage's player gets its buff again, and Uncle Max sells again.
            List<int> added = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED);
            // Listening starts before the stage is entered, so buff events raised while it loads
            // are caught.
            EnterStage(StageNames.Stage_01_01);
            Assert.Contains(bought, added);
            Assert.False(GameApp.data.cooking.IsSoldOut);
        }

        // Every dish lists the buffs it gives (no None); the ★★ dish bought puts its two buffs on the player,
        // each raising its stat.
        [Fact]
        public void ABoughtDishPutsTheBuffsItListsOnThePlayer()
        {
            DialogUncleMaxCooking dialog = OpenUncleMaxsDialog(100);
            UCBaseText desc = dialog.Detail.GetComponentInChildren<UICookingDescText>().Text;
            // Each of the four tiers is checked once; the fourth Right stays on the last tier.
            for (int i = 0; i < 4; i++)
            {
                Assert.DoesNotContain("None", desc.GetContent());
                Press(KeyCode.RightArrow);
            }

            // Two Lefts end on the second tier, whose buffs index 1 gives.
            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            BuffNames[] buffs = EnumConverter.ToBuffs(GameApp.data.cooking.GetPickedCookingBuffs(1).CookingBuffs);
            Assert.EndsWith(CookingEx.GetCookingDesc(buffs), desc.GetContent());
            StatNames[] stats = buffs.Select(b => ObmeRix.Data.JsonDataManager.FindBuffDataClone(b).Stats[0]).ToArray();
            // The stats are read before buying, so each rise is measured against its own value.
            float[] before = stats.Select(s => s.FindPlayerValue()).ToArray();
            Press(KeyCode.Return);
            // Two distinct buffs, so each one has to raise its own stat.
            Assert.Equal(2, buffs.Distinct().Count());
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Player.buffSystem.ContainsEntity(BitConvert.Enum32ToInt(buffs[i])));
                Assert.True(stats[i].FindPlayerValue() > before[i]);
            }
        }

        // The dialog's first view shows its own first dish, the one that a move away and back shows again
        // (not a dish of the details' editor set-up), and no string of it is missing.
        [Fact]
        public void TheFirstViewShowsTheDialogsOwnDish()
        {
            // Marked as met, so E opens the cooking dialog straight away.
            GameApp.data.tutorial.Add(TutorialNames.MeetUncleMax);
            Enter("Prefabs/NPC/UncleMax");
            // The capture covers the first view, so an error about a missing string in it fails
            // the test.
            using (LogCapture log = new LogCapture())
            {
                Interact();
                DialogUncleMaxCooking dialog = Assert.IsType<DialogUncleMaxCooking>(Opened);
                Step(15);
                string[] firstView = dialog.Detail.GetComponentsInChildren<UCBaseText>().Select(t => t.GetContent()).ToArray();

                Press(KeyCode.RightArrow);
                Press(KeyCode.LeftArrow);
                // Moving away and back must give the same texts as the first view.
                Assert.Equal(dialog.Detail.GetComponentsInChildren<UCBaseText>().Select(t => t.GetContent()), firstView);
                Assert.Empty(log.Errors);
            }
        }

        // Uncle Max, met and at affinity 1, beside the player with that many gems: E opens his cooking dialog.
        DialogUncleMaxCooking OpenUncleMaxsDialog(int gems)
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetUncleMax);
            // Affinity 1 lets the first two tiers be bought, not the third.
            GameApp.data.affinity.Add(NpcNames.UncleMax, 1);
            Gems = gems;
            Enter("Prefabs/NPC/UncleMax");
            Interact();
            DialogUncleMaxCooking dialog = Assert.IsType<DialogUncleMaxCooking>(Opened);
            Step(15);
            return dialog;
        }
    }
}
