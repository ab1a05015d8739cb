using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The animator's state tracking that gates the player's actions, and the renderer's colours (jobs-combat2 H).
    public class AnimationTests : Combat2bTest
    {
        // A monster's hit plays the player's Damage state: while it plays the player may walk but not jump or attack, and
        // the damage blend flashes on its renderer for the colour's duration; once the state is left the player jumps again.
        [Fact]
        public void DamageStateBlocksJumpAndAttackUntilItEndsWhileTheDamageBlendFlashes()
        {
            PlayerCharacter player = StartStage();
            Step(150);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(1f, 1f, 0f));
            monster.ForceSetFlip(false);
            Material material = player.characterRenderer.spriteRenderer.material;

            MonsterAttack(monster);
            // The monster's hit takes 5.
            Assert.Equal(95, player.MyVital.CurrentHealth);
            Assert.True(player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Damage));
            // Right after the hit the damage blend is white; 4 steps later it is clear again.
            Assert.Equal(Color.white, material.GetColor("_BlendColor"));
            Assert.True(player.characterAnimator.TryMove());
            Assert.False(player.characterAnimator.TryDash());

            float groundY = player.position.y;
            // Z jumps and X attacks; while Damage plays, neither may take effect.
            Press(KeyCode.Z);
            Press(KeyCode.X);
            Step(4);
            // The height must not change (to 2 decimals): no jump started.
            Assert.Equal(groundY, player.position.y, 2);
            Assert.False(player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Attack));
            Assert.Equal(Color.clear, material.GetColor("_BlendColor"));

            // Waits up to 30 steps for the Damage state to be left.
            StepWhile(30, () => player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Damage));
            Press(KeyCode.Z);
            Step(5);
            // The 0.1 margin shows a real jump, not a small settling.
            Assert.True(player.position.y > groundY + 0.1f);

            // Each kind draws on its own sorting layer.
            Assert.Equal("Player", player.characterRenderer.spriteRenderer.sortingLayerName);
            Assert.Equal("Monster", monster.characterRenderer.spriteRenderer.sortingLayerName);
        }

        // A buff with a renderer colour tints its owner while it lasts (Frozen: 2 s).
        [Fact]
        public void FrozenBuffTintsTheMonsterUntilItEnds()
        {
            PlayerCharacter player = StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(2f, 1f, 0f));
            SpriteRenderer sprite = monster.characterRenderer.spriteRenderer;
            Assert.Equal(Color.white, sprite.color);

            monster.buffSystem.Insert(BuffNames.Frozen);
            // Frozen's renderer colour replaces white as soon as the buff is inserted.
            Assert.Equal(ColorEx.HexToColor("80C0FF"), sprite.color);
            // Frozen's 2 s falls between the 100th and 130th step, so the tint is checked once
            // inside the buff and once past it.
            Step(100);
            Assert.Equal(ColorEx.HexToColor("80C0FF"), sprite.color);
            Step(30);
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.Frozen));
            Assert.Equal(Color.white, sprite.color);
        }
    }
}
