using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class CharacterTraitTests : UITest
    {
        /// <summary>
        /// The trait the preset holds in the Attack slot at step 1.
        /// </summary>
        static TraitNames AttackStep1InPreset
        {
            get { return GameApp.data.trait.GetTraitInPreset(CharacterTraitTypes.Attack.Enum32ToInt(), 1).IntToEnum32<TraitNames>(); }
        }

        /// <summary>
        /// 70 frames of hold run past the bar's fill, then 15 more let the purchase settle.
        /// </summary>
        static void HoldReturn()
        {
            Input.SetKey(KeyCode.Return, true);
            Step(70);
            Input.SetKey(KeyCode.Return, false);
            Step(15);
        }

        // Jack's trait dialog buys the selected trait by holding the confirm key (the bar fills over the hold, then it
        // is paid in chips, which the run's clear and the final death keep, and goes into the preset's slot of its type and
        // step, its card marked); another trait of that slot takes it over, and Return on the owned one puts it back without
        // paying; one the chips can't pay is refused.
        [Fact]
        public void HoldingConfirmBuysATraitAndReturnPutsItInThePreset()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetJack);
            // 25 chips: SkillAttack costs 10 (15 left), AttackSpeed another 10 (5 left), and
            // MeleeWeaponDefense can't be paid from 5.
            Chips = 25;
            Enter("Prefabs/NPC/Jack");
            Interact();
            DialogCharacterTrait dialog = Assert.IsType<DialogCharacterTrait>(Opened);
            Step(15);
            Assert.Equal(TraitNames.SkillAttack, dialog.Information.TraitName);
            Assert.Equal("10", dialog.Information.Currency.Text.GetContent());

            Input.SetKey(KeyCode.Return, true);
            Step(30);
            Assert.InRange(dialog.Information.UpgradeProgressBar.FillAmount, 0.3f, 0.7f);
            // Mid-hold nothing is paid yet.
            Assert.Equal(25, Chips);
            Step(40);
            Input.SetKey(KeyCode.Return, false);
            Step(15);
            Assert.Equal(15, Chips);
            Assert.Equal(1, GameApp.data.trait.Find(TraitNames.SkillAttack).Level);
            Assert.Equal(TraitNames.SkillAttack, AttackStep1InPreset);
            Assert.True(dialog.Cards[1].Decided.ActiveSelf);

            Press(KeyCode.RightArrow);
            Assert.Equal(TraitNames.AttackSpeed, dialog.Information.TraitName);
            HoldReturn();
            Assert.Equal(5, Chips);
            Assert.Equal(TraitNames.AttackSpeed, AttackStep1InPreset);
            // AttackSpeed taking the slot clears SkillAttack's mark.
            Assert.False(dialog.Cards[1].Decided.ActiveSelf);

            Press(KeyCode.LeftArrow);
            // A tap, not a hold: an owned trait goes back into the slot without a new purchase.
            Press(KeyCode.Return);
            Assert.Equal(TraitNames.SkillAttack, AttackStep1InPreset);
            Assert.Equal(5, Chips);

            Press(KeyCode.RightArrow);
            Press(KeyCode.RightArrow);
            Assert.Equal(TraitNames.MeleeWeaponDefense, dialog.Information.TraitName);
            HoldReturn();
            // A refused trait never enters the owned traits.
            Assert.False(GameApp.data.trait.ContainsKey(TraitNames.MeleeWeaponDefense));
            Assert.Equal(5, Chips);
            Press(KeyCode.Escape);
            Assert.Null(Opened);
        }

        // A bought trait's buff reaches the player at once (the preset's new trait, TraitSystem): Boosting Health
        // (Defense, step 1) raises his max health by 20, on the HUD too.
        [Fact]
        public void BoughtBoostingHealthRaisesThePlayersMaxHealth()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetJack);
            // 10 chips pay exactly BoostingHealth's price, leaving 0.
            Chips = 10;
            Enter("Prefabs/NPC/Jack");
            // Base max health 100, so the trait's 20 makes 120.
            Assert.Equal(100, Player.MyVital.health.Max);
            Interact();
            DialogCharacterTrait dialog = Assert.IsType<DialogCharacterTrait>(Opened);
            Step(15);
            // Three Rights from the first trait, SkillAttack, reach BoostingHealth.
            for (int i = 0; i < 3; i++) Press(KeyCode.RightArrow);
            Assert.Equal(TraitNames.BoostingHealth, dialog.Information.TraitName);

            HoldReturn();
            Assert.Equal(0, Chips);
            Assert.True(Player.buffSystem.ContainsKey(BuffNames.TraitBoostingHealth));
            Assert.Equal(120, Player.MyVital.health.Max);
            Assert.Equal("120", Find<HUDPlayerHealthProgressBar>().MaxValueText.GetContent());
        }
    }
}
