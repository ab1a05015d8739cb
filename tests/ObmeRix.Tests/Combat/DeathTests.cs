using System.Collections.Generic;
using Xunit;

namespace ObmeRix.Tests
{
    public class DeathTests : CombatTest
    {
        // The player's third hit kills the monster: kill credit and died events, the kill counter,
        // the monster's exp, and its gems, which fly to the player and are gained.
        [Fact]
        public void MonsterKilledByThePlayerCountsGivesExpAndDropsGems()
        {
            // Kill's 5 % critical chance off: the third hit kills.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            List<XDamage> kills = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_KILL_MONSTER);
            List<MonsterCharacter> died = Listen<MonsterCharacter>(GlobalEventType.MONSTER_CHARACTER_DIED);
            int exp = GameApp.data.character.ExperiencePoint;
            int gems = GameApp.data.currency.Get(CurrencyNames.Gem);

            PlayerAttack();
            PlayerAttack();
            // Two hits leave the rat alive.
            Assert.Empty(died);
            PlayerAttack();

            Assert.True(monster.IsDied);
            Assert.Same(Player, Assert.Single(kills).Attacker);
            Assert.Same(monster, Assert.Single(died));
            Assert.Equal(1, GameApp.data.result.NumberOfMonsterKilled);
            // A RedHairRat gives 3 exp.
            Assert.Equal(exp + 3, GameApp.data.character.ExperiencePoint);

            // RedHairRat drops 10 gems of 1.
            Step(120);
            // Two seconds, 120 frames, let all 10 gems fly to the player and be gained.
            Assert.Equal(gems + 10, GameApp.data.currency.Get(CurrencyNames.Gem));
        }
    }
}
