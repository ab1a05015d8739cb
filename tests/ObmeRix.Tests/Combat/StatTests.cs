using System.Collections.Generic;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class StatTests : CombatTest
    {
        // C6, D1, D2: at difficulty 12 a spawned monster gets the difficulty buffs: max health -10 % a level
        // above 10 (30 -> 24) and +10 % gems a level (capped at level 10: 3 gems -> 6).
        [Fact]
        public void DifficultyBuffsLowerASpawnedMonstersMaxHealthAndRaiseItsGems()
        {
            GameApp.data.stage.SetDifficulty(12);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            int gems = GameApp.data.currency.Get(CurrencyNames.Gem);

            Assert.Equal(2, monster.buffSystem.FindEntity(BuffNames.StageDifficultyMaxHealth).Level);
            Assert.Equal(0.8f, monster.statSystem.FindValue(StatNames.MaxHealth), 3);
            Assert.Equal(24, monster.MyVital.MaxHealth);
            Assert.Equal(24, monster.MyVital.CurrentHealth);
            Assert.Equal(10, monster.buffSystem.FindEntity(BuffNames.StageDifficultyAmountOfGemDropped).Level);

            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            PlayerAttack();
            PlayerAttack();
            PlayerAttack();
            Step(120);

            Assert.True(monster.IsDied);
            Assert.Equal(gems + 6, GameApp.data.currency.Get(CurrencyNames.Gem));
        }
    

        // D4: a sure dodge turns a monster's hit into 1 damage, a sure evasion into none (and the evasion event);
        // the roll that succeeded floats over the player.
        [Theory]
        [InlineData(StatNames.Dodge, 99, 0, "Dodge")]
        [InlineData(StatNames.Evasion, 100, 1, "Evasion")]
        public void SureDodgeOrEvasionRollsTurnAHitAway(StatNames stat, int health, int evasions, string text)
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            List<XDamage> evaded = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_EVASION);
            Player.statSystem.Add(stat, new StatModifier(1f, StatModType.Add));

            MonsterAttack(monster);

            Assert.Equal(health, Player.MyVital.CurrentHealth);
            Assert.Equal(evasions, evaded.Count);
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), floaty => floaty.ContentText != null && floaty.ContentText.GetContent() == text);
        }
    }
}
