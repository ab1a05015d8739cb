using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class MonsterCommandTests : Combat2Test
    {
        [Fact]
        public void MonsterAttacksOnCommandWhenGroundedAndItsSuicideEventKillsIt()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Animator animator = monster.characterAnimator.Animator;
            List<XDamage> hits = new List<XDamage>();
            List<MonsterCharacter> deaths = new List<MonsterCharacter>();
            Listen(GlobalEventType.MONSTER_CHARACTER_ATTACK_ENEMY, hits);
            Listen(GlobalEventType.MONSTER_CHARACTER_DIED, deaths);
            Assert.InRange(animator.speed, 0.9f, 1.1f);
            Step(70);

            MonsterAttack(monster);
            Assert.False(monster.FacingRight);
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Same(monster, Assert.Single(hits).Attacker);

            // In the air a walking monster does not attack.
            monster.position += new Vector3(0f, 3f, 0f);
            Step(2);
            monster.commandSystem.CurrentCommand.attackDown = true;
            monster.commandSystem.ExecuteCommand();
            Assert.False(animator.GetBool("Attack"));

            AnimationEvent(monster.characterAnimator, "CallAnimationEvent", AnimationEventTypes.Suicide);
            Assert.True(monster.IsDied);
            Assert.Same(monster, Assert.Single(deaths));
            Assert.Equal(1, GameApp.data.result.NumberOfMonsterKilled);
        }
    
        // What its behaviour tree asks before attacking: is the target in the attack's attackable box, and within
        // the attackable angle of the way the monster faces.
        [Fact]
        public void AttackableAreaHoldsATargetInItsBoxAndAngleFromTheFacing()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Step(70);
            monster.commandSystem.CurrentCommand.face = true;
            monster.commandSystem.ExecuteCommand();
            Assert.False(monster.FacingRight);
            Assert.True(monster.attackSystem.CheckTargetInAttackableArea());

            // Turned away from the player, it is out of angle.
            monster.ForceSetFlip(true);
            Assert.False(monster.attackSystem.CheckTargetInAttackableArea());
            monster.ForceSetFlip(false);

            Hold(KeyCode.LeftArrow, 20);
            Assert.Same(Player.MyVital, monster.TargetVital);
            Assert.False(monster.attackSystem.CheckTargetInAttackableArea());
        }
    }
}
