using System.Linq;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class FXTests : CombatTest
    {
        // A hit on the player spawns its Damage effect (the renderer's CharacterVFX), which follows the player
        // and despawns after its duration.
        [Fact]
        public void AHitSpawnsThePlayersDamageEffect()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);

            MonsterAttack(monster);

            // Single: exactly one such effect is expected.
            XVisualEffect effect = Object.FindObjectsOfType<XVisualEffect>().Single(e => e.name.StartsWith("fx_kill_damage"));
            Assert.Same(Player.characterRenderer.transform.Find("FX/Damage"), effect.transform.parent);
            // Still active 4 frames on and gone by 19, so its duration falls between them.
            Step(4);
            Assert.True(effect.gameObject.activeSelf);
            Step(15);
            Assert.False(effect.gameObject.activeSelf);
        }
    }
}
