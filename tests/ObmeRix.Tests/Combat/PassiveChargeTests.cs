using Xunit;

namespace ObmeRix.Tests
{
    public class PassiveChargeTests : CombatTest
    {
        // The Absorb trait's passive charges for 1 s from its activation; a normal hit while it is charged adds
        // its own hit (5) on the target and starts the charge again, a hit while it charges adds nothing.
        [Fact]
        public void ChargedPassiveAddsItsHitOnceThenRecharges()
        {
            int absorb = TraitNames.Absorb.Enum32ToInt();
            GameApp.data.trait.Add(CharacterNames.Kill.Enum32ToInt(), absorb);
            GameApp.data.trait.Upgrade(absorb);
            GameApp.data.trait.SetTraitInPreset((int)CharacterTraitTypes.Attack, 3, absorb);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            monster.MyVital.health.SetMaxAndCurrentValue(100);
            // No critical hits, so each normal hit does exactly 10.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));

            PlayerAttack();
            // The passive is still charging: only the hit's 10, 100 - 10 = 90.
            Assert.Equal(90, monster.MyVital.CurrentHealth);

            // 60 steps cover the 1 s charge.
            Step(60);
            PlayerAttack();
            // Charged: the hit's 10 plus the passive's 5, 90 - 15 = 75.
            Assert.Equal(75, monster.MyVital.CurrentHealth);

            PlayerAttack();
            // The charge has started over: only 10 more, 75 - 10 = 65.
            Assert.Equal(65, monster.MyVital.CurrentHealth);
        }
    }
}
