using System.Linq;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class FXTests : CombatTest
    {
        // H1, H3: a hit on the player flashes its sprite with the damage blend colour for the colour's 0.1 s and
        // spawns its Damage effect (the renderer's CharacterVFX), which follows the player and despawns after
        // its duration.
        [Fact]
        public void AHitFlashesThePlayerAndSpawnsItsDamageEffect()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            Material material = Player.characterRenderer.spriteRenderer.material;

            MonsterAttack(monster);

            XVisualEffect effect = Object.FindObjectsOfType<XVisualEffect>().Single(e => e.name.StartsWith("fx_kill_damage"));
            Assert.Same(Player.characterRenderer.transform.Find("FX/Damage"), effect.transform.parent);
            Assert.Equal(Color.white, material.GetColor("_BlendColor"));
            Step(4);
            Assert.Equal(Color.clear, material.GetColor("_BlendColor"));
            Assert.True(effect.gameObject.activeSelf);
            Step(12);
            Assert.False(effect.gameObject.activeSelf);
        }
    }
}
