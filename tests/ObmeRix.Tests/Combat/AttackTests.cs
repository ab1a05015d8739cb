using System.Collections.Generic;
using System.Linq;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class AttackTests : CombatTest
    {
        // The attack key, the clip's hit event, the Blade's area attack entity, XDamage, the
        // monster's Vital; a critical hit multiplies the damage by 1 + the critical damage stat.
        [Fact]
        public void PlayerAttackHitLowersMonsterHealthAndACriticalHitMultipliesIt()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_ATTACK_ENEMY);
            // A RedHairRat starts with 30 health.
            Assert.Equal(30, monster.MyVital.CurrentHealth);
            // Kill's critical chance (0.05) off for the first hit, then certain.
            StatModifier noCritical = new StatModifier(0f, StatModType.Mult);
            // The Mult 0 modifier zeroes the critical chance, so this hit cannot be critical.
            Player.statSystem.Add(StatNames.CriticalTotalChance, noCritical);

            PlayerAttack();

            // 30 - 10 = 20: the Blade's hit deals 10.
            Assert.Equal(20, monster.MyVital.CurrentHealth);
            Assert.Single(hits);
            Assert.False(hits[0].IsCritical);
            // Single: this hit's text is the only floaty text at this point.
            XFloatyText text = Object.FindObjectsOfType<XFloatyText>().Single();
            Assert.Equal("10", text.NumberText.GetContent());
            Assert.Equal(FloatyTextTypes.Damage, text.Type);

            // Kill's critical damage is 0.5: 10 * 1.5.
            Player.statSystem.Replace(StatNames.CriticalTotalChance, noCritical, new StatModifier(1f, StatModType.Add));
            PlayerAttack();

            // 10 * 1.5 = 15, and 20 - 15 = 5.
            Assert.Equal(5, monster.MyVital.CurrentHealth);
            Assert.True(hits[1].IsCritical);
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), t => t.Type == FloatyTextTypes.CriticalDamage && t.NumberText.GetContent() == "15");
        }

        // The target's damage reduction takes its part of the hit, but a hit keeps at least a quarter.
        [Theory]
        [InlineData(0.2f, 8)]
        [InlineData(0.9f, 2)]
        public void DamageReductionLowersAHitButNeverBelowAQuarter(float reduction, int damage)
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            monster.statSystem.Add(StatNames.DamageReduction, new StatModifier(reduction, StatModType.Add));

            PlayerAttack();

            Assert.Equal(30 - damage, monster.MyVital.CurrentHealth);
        }

        // A templar (UseDefence) blocks a weapon hit coming from the side it faces (when it is not attacking: after
        // its attack it cools down facing the player) and takes one from behind.
        [Fact]
        public void ShieldBlocksAHitFromTheFrontButNotFromBehind()
        {
            MonsterCharacter templar = SpawnMonster(CharacterNames.BlackTempler);
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));

            templar.ForceSetFlip(false);
            // The templar must first attack and finish its attack: it blocks only while not
            // attacking.
            MonsterAttack(templar);
            StepWhile(60, () => IsPlaying(templar, "Attack"));
            PlayerAttack();
            // Health unchanged: the hit from the side it faces was blocked.
            Assert.Equal(30, templar.MyVital.CurrentHealth);

            templar.ForceSetFlip(true);
            // Flipped, the templar turns its back to the player, who then takes the full hit: 30 -
            // 10 = 20.
            PlayerAttack();
            Assert.Equal(20, templar.MyVital.CurrentHealth);
        }
    }
}
