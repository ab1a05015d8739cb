using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class MonsterCommandTests : Combat2Test
    {
        // Its pattern faces the player and attacks him when he is in the attack's area; the clip's hit hurts him. In the air
        // a walking monster does not attack.
        [Fact]
        public void MonsterAttacksByItsPatternOnlyWhenGrounded()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Animator animator = monster.characterAnimator.Animator;
            List<XDamage> hits = new List<XDamage>();
            Listen(GlobalEventType.MONSTER_CHARACTER_ATTACK_ENEMY, hits);
            // The clip plays at about normal speed, so the step counts below match its timing.
            Assert.InRange(animator.speed, 0.9f, 1.1f);

            MonsterAttack(monster);
            Assert.False(monster.FacingRight);
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Same(monster, Assert.Single(hits).Attacker);

            // Lifted as its clip ends (the player still in its attack's area), it attacks again only once landed.
            StepWhile(60, () => ClipTime(monster) < 0.95f);
            // Lifted just before its clip ends, so its next decision to attack is taken in the
            // air.
            monster.position += new Vector3(0f, 0.5f, 0f);
            // At most 3 steps for the collision controller to report it off the ground.
            StepWhile(3, () => monster.collisionController.IsGrounded);
            Assert.False(monster.collisionController.IsGrounded);
            Assert.True(monster.attackSystem.CheckTargetInAttackableArea());
            // The current clip is let run out, so any Attack seen later is a new one.
            StepWhile(10, () => IsPlaying(monster, "Attack"));
            int airborne = 0;
            for (; airborne < 60 && !monster.collisionController.IsGrounded; airborne++)
            {
                Assert.False(IsPlaying(monster, "Attack"));
                Step(1);
            }
            // It was in the air for at least one step, so the loop above did check something.
            Assert.True(airborne > 0);
            StepWhile(120, () => !IsPlaying(monster, "Attack"));
            Assert.True(IsPlaying(monster, "Attack"));
        }

        // What its pattern asks before attacking: is the target in the attack's attackable box, and within
        // the attackable angle of the way the monster faces.
        [Fact]
        public void AttackableAreaHoldsATargetInItsBoxAndAngleFromTheFacing()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            // Its pattern turns it to its target.
            Step(2);
            Assert.False(monster.FacingRight);
            Assert.True(monster.attackSystem.CheckTargetInAttackableArea());

            // Turned away from the player, it is out of angle.
            monster.ForceSetFlip(true);
            Assert.False(monster.attackSystem.CheckTargetInAttackableArea());
            monster.ForceSetFlip(false);

            // Holding left walks the player out of the attack's box; the monster keeps him as its
            // target.
            Hold(KeyCode.LeftArrow, 20);
            Assert.Same(Player.MyVital, monster.TargetVital);
            Assert.False(monster.attackSystem.CheckTargetInAttackableArea());
        }
    }
}
