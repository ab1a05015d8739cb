using Xunit;

namespace ObmeRix.Tests
{
    public class CoreGearTests : CombatTest
    {
        // A core the game adds (as the core dialog's Return does) gives the player its passive. The weapon
        // core's hits put its type's status on the monster; the skill core's passive waits for skill hits; the
        // enhanced core keeps the base passive and adds its own, so a hit puts the status on twice.
        [Fact]
        public void ATakenCoresAttackPutsItsStatusOnTheMonsterItHits()
        {
            // Critical chance is set to 0, so the hits are of a known size.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            GameApp.data.core.Add(CoreNames.ElectricWeapon_A, GradeNames.Normal, 1);
            // The skill core is taken too, to show its passive ignores sword hits: no Frozen
            // below.
            GameApp.data.core.Add(CoreNames.FrostBarrier, GradeNames.Normal, 1);
            Assert.True(Player.passiveSystem.ContainsKey(PassiveNames.ElectricWeapon));

            PlayerAttack();
            // One hit from the weapon core's passive puts on level 1.
            Assert.Equal(1, monster.buffSystem.FindEntity(BuffNames.ElectricShock).Level);
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.Frozen));

            GameApp.data.core.Add(CoreNames.ElectricWeapon_Enhanced_A2, GradeNames.Normal, 1);
            // Taking the enhanced core keeps the base passive.
            Assert.True(Player.passiveSystem.ContainsKey(PassiveNames.ElectricWeapon));
            PlayerAttack();
            // The second attack adds 2, one from each passive: 1 + 2 = 3.
            Assert.Equal(3, monster.buffSystem.FindEntity(BuffNames.ElectricShock).Level);
        }

        // A gear the game adds gives its buff and the buff its stat: HealthElixir +20 % max health
        // (100 -> 120); the dice's buff grows with its level: CursedDice at level 10, -5 % (-> 115).
        [Fact]
        public void AGearsBuffChangesItsStat()
        {
            GameApp.data.gear.Add(GearNames.HealthElixir);
            Assert.Equal(120, Player.MyVital.MaxHealth);

            GameApp.data.gear.Add(GearNames.CursedDice, 10);
            // The percents add on base 100: +20 % - 5 % = +15 %, 115, not 120 * 0.95 = 114.
            Assert.Equal(115, Player.MyVital.MaxHealth);
        }

        // A Toughness core the game adds gives its buff: StrengthenStamina +20 max health (100 -> 120), and
        // its buff grows with the core's level: taken again, level 2, +30 (-> 130).
        [Fact]
        public void ATakenToughnessCoreRaisesItsStat()
        {
            GameApp.data.core.Add(CoreNames.StrengthenStamina, GradeNames.Normal, 1);
            Assert.Equal(120, Player.MyVital.MaxHealth);

            // Taken a second time, the same core goes up a level rather than adding a second buff:
            // 100 + 30, not 120 + 30.
            GameApp.data.core.Add(CoreNames.StrengthenStamina, GradeNames.Normal, 1);
            Assert.Equal(130, Player.MyVital.MaxHealth);
        }
    }
}
