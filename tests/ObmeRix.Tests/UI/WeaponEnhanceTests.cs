using System.Linq;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class WeaponEnhanceTests : UITest
    {
        // The player holds the Chainsaw (the weapon with enhances) when the stage starts.
        static void HoldChainsaw()
        {
            // The Chainsaw is added before it is set, so the player owns the weapon he holds.
            GameApp.data.weapon.AddWeapon(WeaponNames.Chainsaw);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Chainsaw);
        }

        // In a stage: Hank offers three enhances of the held weapon, the owned one first, and keeps the offer for
        // the stage; Return on a card pays its next level's price in coins and adds that level: the card's level icon and
        // price move on, the wallet shows the rest; a level the coins can't pay is refused (the price turns red).
        [Fact]
        public void HankOutsideSellsTheNextLevelOfAnEnhance()
        {
            // With the WeaponEnhance tutorial already done, Interact is expected to open the
            // dialog at once; the Gun test below goes through Hank's talk first.
            GameApp.data.tutorial.Add(TutorialNames.WeaponEnhance);
            HoldChainsaw();
            // Riptide is owned at level 1, so its card is the first and asks 10 coins for Lv.2.
            GameApp.data.enhance.Add((int)EnhanceNames.Riptide);
            // 15 - 10 = 5 coins are left after the first buy, less than the 15 that Lv.3 asks, so
            // the second Return must be refused.
            Coins = 15;
            Enter("Prefabs/NPC/HankOutside");
            Interact();
            DialogSelectWeaponEnhance dialog = Assert.IsType<DialogSelectWeaponEnhance>(Opened);
            // The cards are read only after 15 frames, which give the dialog time to open before
            // any key is pressed.
            Step(15);
            Assert.Equal(3, dialog.Candidates.Length);
            Assert.Equal(EnhanceNames.Riptide, dialog.Candidates[0]);
            // The offer is kept in the enhance data for the stage, so it must match what the
            // dialog shows.
            Assert.Equal(dialog.Candidates, GameApp.data.enhance.GetHankEnhanceListInStage());
            UCWeaponEnhanceCandidateCard card = dialog.WeaponEnhanceCandidates[0];
            Assert.Equal("10", card.Currency.Text.GetContent());

            // Return acts on the focused card, the first one, Riptide.
            Press(KeyCode.Return);
            Assert.Equal(2, GameApp.data.enhance.GetLevel(EnhanceNames.Riptide));
            Assert.Equal(5, Coins);
            Assert.Equal("5", dialog.MyCurrency.Text.GetContent());
            Assert.Equal("15", card.Currency.Text.GetContent());
            Assert.Equal("<color=#FFB400>Lv.2</color>", card.EnhanceIcons[0].LevelText.GetContent());

            Press(KeyCode.Return);
            Assert.Equal(2, GameApp.data.enhance.GetLevel(EnhanceNames.Riptide));
            Assert.Equal(5, Coins);
            // A refusal changes neither the level nor the coins; only the price colour shows it.
            Assert.Equal(Color.red, card.Currency.Text.Text.color);
            Press(KeyCode.Escape);
            Assert.Null(Opened);
            // Closing the dialog must also free the player's input.
            Assert.False(GameOption.IsLockCharacterInput);
        }

        // With the Gun, Hank in Stage_01_01 offers three of the Gun's enhances, each named and at its first level's price
        // (5 coins); a wallet of 4 can't pay one: Return refuses it (the price turns red) and the coins stay.
        [Fact]
        public void HankOutsideOffersTheGunsEnhancesAndRefusesAnUnpaidOne()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Gun);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Gun);
            // Four coins are one short of the 5 that each first level asks.
            Coins = 4;
            EnterStage(StageNames.Stage_01_01);
            MovePlayerTo(Find<HankOutside>());
            Talk();
            Press(KeyCode.Space, 2);
            Press(KeyCode.Space, 30);
            DialogSelectWeaponEnhance dialog = Assert.IsType<DialogSelectWeaponEnhance>(Opened);
            Step(15);
            // The names are sorted before comparing, so the order of the three cards doesn't
            // matter.
            Assert.Equal(new[] { "Gun Charge Attack 1", "Gun Normal Attack 1", "Gun Skill Attack 1" },
                dialog.WeaponEnhanceCandidates.Select(card => card.WeaponEnhanceNameText.GetContent()).OrderBy(name => name));
            Assert.All(dialog.WeaponEnhanceCandidates, card => Assert.Equal("5", card.Currency.Text.GetContent()));

            Press(KeyCode.Return);
            Assert.Empty(GameApp.data.enhance.Enhances);
            Assert.Equal(4, Coins);
            Assert.Equal(Color.red, dialog.WeaponEnhanceCandidates[0].Currency.Text.Text.color);
            Press(KeyCode.Escape);
            Assert.Null(Opened);
        }

        // Armory: before the first run's enhance, Hank's dialog offers the held weapon's enhances with one card
        // unlocked per affinity level (a locked one names the level it needs and refuses); the unlocked card is paid at
        // Hank's price and its first level added, then the dialog closes and Hank offers no more.
        [Fact]
        public void HankInArmoryUnlocksOneCardPerAffinityLevel()
        {
            GameApp.data.tutorial.Add(TutorialNames.EnterChapter1);
            // Affinity 1 unlocks only the first card; the second names level 2.
            GameApp.data.affinity.Add(NpcNames.Hank, 1);
            HoldChainsaw();
            // 12 - 10 = 2 coins are left after the unlocked card is bought.
            Coins = 12;
            HankInArmory hank = Enter<HankInArmory>("Prefabs/NPC/HankInArmory");
            Interact();
            DialogStartWeaponEnhance dialog = Assert.IsType<DialogStartWeaponEnhance>(Opened);
            Step(15);
            Assert.Equal(dialog.Candidates, GameApp.data.enhance.GetHankEnhanceListInArmory(WeaponNames.Chainsaw));
            UCWeaponEnhanceCandidateCard first = dialog.WeaponEnhanceCandidates[0];
            UCWeaponEnhanceCandidateCard second = dialog.WeaponEnhanceCandidates[1];
            Assert.False(first.LockedGroup.activeSelf);
            Assert.Equal("10", first.Currency.Text.GetContent());
            Assert.True(second.LockedGroup.activeSelf);
            Assert.Equal("Needs Hank's affinity <color=#FF0000>2</color>", second.LockedText.GetContent());

            // Right moves to the locked second card; its Return must add nothing.
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Assert.Empty(GameApp.data.enhance.Enhances);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Assert.Equal(new[] { (int)dialog.Candidates[0] }, GameApp.data.enhance.Enhances);
            Assert.Equal(2, Coins);
            // After the buy the dialog closes on its own within these 70 frames.
            Step(70);
            Assert.Null(Opened);
            Assert.False(GameOption.IsLockCharacterInput);
            // Hank must refuse a second operation in the same run.
            Assert.False(hank.TryOperate());
        }
    }
}
