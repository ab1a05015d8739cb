using Xunit;

namespace ObmeRix.Tests
{
    public class StatTests : CombatTest
    {
        // At difficulty 12 a spawned monster gets the difficulty buffs: max health -10 % a level
        // above 10 (30 -> 24) and +10 % gems a level (capped at level 10: 10 gems -> 20).
        [Fact]
        public void DifficultyBuffsLowerASpawnedMonstersMaxHealthAndRaiseItsGems()
        {
            GameApp.data.stage.SetDifficulty(12);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            int gems = GameApp.data.currency.Get(CurrencyNames.Gem);

            // Level 2 is the two difficulty levels above 10; each level takes 10 % off, so 30 ×
            // 0.8 = 24.
            Assert.Equal(2, monster.buffSystem.FindEntity(BuffNames.StageDifficultyMaxHealth).Level);
            Assert.Equal(0.8f, monster.statSystem.FindValue(StatNames.MaxHealth), 3);
            Assert.Equal(24, monster.MyVital.MaxHealth);
            Assert.Equal(24, monster.MyVital.CurrentHealth);
            // The gem buff stops at level 10 even at difficulty 12: 10 gems × (1 + 10 × 10 %) =
            // 20.
            Assert.Equal(10, monster.buffSystem.FindEntity(BuffNames.StageDifficultyAmountOfGemDropped).Level);

            // Multiplying the critical chance by 0 keeps every hit at its plain damage, so the
            // kill takes a known number of attacks.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            PlayerAttack();
            PlayerAttack();
            PlayerAttack();
            Assert.True(monster.IsDied);
            // The dropped gems need these frames to fly to the player before the count is read.
            Step(120);

            Assert.Equal(gems + 20, GameApp.data.currency.Get(CurrencyNames.Gem));
        }

        // At assault level 1 an elite carries the level's coin buff; killed by the player it drops its row's
        // coins (2) and the buff's one more, which fly to the player and are kept (the run's end keeps coins).
        [Fact]
        public void AtAssaultLevelOneAnEliteDropsItsCoinsAndTheLevelsCoin()
        {
            GameApp.data.stage.SetDifficulty(1);
            MonsterCharacter elite = SpawnMonster(CharacterNames.RedHairRatElite);
            int coins = GameApp.data.currency.Get(CurrencyNames.Coin);
            Assert.Equal(1, elite.buffSystem.FindEntity(BuffNames.StageDifficultyAmountOfCoinDropped).Level);

            // Bounded at 20 attacks so a surviving elite fails the assert below instead of looping
            // forever.
            for (int i = 0; i < 20 && !elite.IsDied; i++)
            {
                PlayerAttack();
            }
            Assert.True(elite.IsDied);
            Step(120);

            // 2 coins from the elite's row plus 1 from the level-1 coin buff.
            Assert.Equal(coins + 3, GameApp.data.currency.Get(CurrencyNames.Coin));
        }
    }
}
