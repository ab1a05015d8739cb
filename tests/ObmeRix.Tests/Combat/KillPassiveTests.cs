using System.Collections.Generic;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class KillPassiveTests : CombatTest
    {
        // The Vampire trait set in the preset gives the player its passive, which heals the
        // player when a hit of the player kills a monster.
        [Fact]
        public void KillTriggersTheVampireTraitPassive()
        {
            int vampire = TraitNames.Vampire.Enum32ToInt();
            GameApp.data.trait.Add(CharacterNames.Kill.Enum32ToInt(), vampire);
            GameApp.data.trait.Upgrade(vampire);
            GameApp.data.trait.SetTraitInPreset((int)CharacterTraitTypes.Attack, 4, vampire);
            Assert.True(Player.passiveSystem.ContainsKey(PassiveNames.Vampire));

            // Kill's 5 % critical chance off: the third hit kills.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            List<XDamage> kills = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_KILL_MONSTER);
            // Set to 50 so the heal can show; at full health it would change nothing.
            Player.MyVital.health.SetCurrentValue(50);

            PlayerAttack();
            PlayerAttack();
            Assert.Empty(kills);
            // Hits that do not kill trigger neither the kill event nor the heal.
            Assert.Equal(50, Player.MyVital.CurrentHealth);
            PlayerAttack();

            Assert.True(monster.IsDied);
            Assert.Single(kills);
            // The kill heals 5: 50 + 5 = 55.
            Assert.Equal(55, Player.MyVital.CurrentHealth);
            // The passive's name floats over the player.
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), text => text.ContentText != null && text.ContentText.GetContent() == "Vampire");
        }
    }
}
