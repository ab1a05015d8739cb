using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class ProjectileTests : CombatTest
    {
        // B5 and the projectile: the sub weapon key (A) plays the sub weapon clip, whose event fires Kill's sub
        // weapon; its projectile flies the way the player faces, hits the first monster it meets with its own
        // hitmark (15) and, going through no one, is despawned there.
        [Fact]
        public void SubWeaponFiresAProjectileThatHitsTheMonsterInFront()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 4f);
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));

            Input.SetKey(KeyCode.A, true);
            Step(1);
            Input.SetKey(KeyCode.A, false);
            PlayClip(Player.characterAnimator, null, ("CallSubWeaponAnimationEvent", null));
            Projectile projectile = Object.FindObjectOfType<Projectile>();
            float x = projectile.position.x;
            Step(10);

            Assert.True(projectile.position.x > x + 1f);
            Assert.Equal(30, monster.MyVital.CurrentHealth);
            Step(20);
            Assert.Equal(15, monster.MyVital.CurrentHealth);
            Assert.False(projectile.gameObject.activeSelf);
        }
    }
}
