using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    /// <summary>
    /// The sub-weapon projectile fired by the player.
    /// </summary>
    public class ProjectileTests : CombatTest
    {
        // The sub weapon key (A) plays the sub weapon clip, whose event fires Kill's sub
        // weapon; its projectile flies the way the player faces, hits the first monster it meets with its own
        // hitmark (15) and, going through no one, is despawned there; facing left, it flies left (its data's mirrored angle).
        [Theory]
        [InlineData(1f)]
        [InlineData(-1f)]
        public void SubWeaponFiresAProjectileThatHitsTheMonsterInFront(float side)
        {
            // Two frames of the left arrow turn the player before the monster is put on his left.
            if (side < 0f)
            {
                Input.SetKey(KeyCode.LeftArrow, true);
                Step(2);
                Input.SetKey(KeyCode.LeftArrow, false);
                Step(10);
            }
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 4f * side);
            // A critical-chance multiplier of 0 makes the hit do exactly 15.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            // The sub-weapon costs 20 mana, and a run starts with none.
            Player.MyVital.RecoveryMana(50);

            Input.SetKey(KeyCode.A, true);
            Step(1);
            Input.SetKey(KeyCode.A, false);
            // The sub weapon clip's event fires it.
            StepWhile(30, () => Object.FindObjectOfType<Projectile>() == null);
            Projectile projectile = Object.FindObjectOfType<Projectile>();
            float x = projectile.position.x;
            // The projectile exists before any damage is done, so the rat is still at its full 30.
            Assert.Equal(30, monster.MyVital.CurrentHealth);
            Step(5);

            // In five frames it has moved more than half a unit toward the side the player faces.
            Assert.True((projectile.position.x - x) * side > 0.5f);
            StepWhile(60, () => projectile.gameObject.activeSelf);
            Assert.Equal(15, monster.MyVital.CurrentHealth);
            Assert.False(projectile.gameObject.activeSelf);
        }
    }
}
