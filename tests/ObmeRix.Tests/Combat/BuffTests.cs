using System.Collections.Generic;
using Xunit;

namespace ObmeRix.Tests
{
    public class BuffTests : CombatTest
    {
        // C1-C4, D1-D2, A5: a monster with the stage's EchoOfCold risk trait freezes the player it hits (its
        // passive's target buff): the Frozen buff halves the move speed and blocks the attack key; a hit makes the
        // player invulnerable for 1 s; another hit stacks the freeze (next level, timer restarted); it thaws 2 s
        // after the last hit and everything comes back.
        [Fact]
        public void FreezeFromAHitStacksOnTheNextHitAndThawsWhenItExpires()
        {
            AddStageRiskTrait(RiskTraitNames.EchoOfCold);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, -1f);
            List<int> added = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED);
            List<int> removed = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED);
            BuffSystem buffs = Player.buffSystem;
            Assert.Equal(7f, Player.physicsController.MoveSpeed);

            MonsterAttack(monster);

            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Equal(1, buffs.FindEntity(BuffNames.Frozen).Level);
            Assert.Contains(BuffNames.Frozen.Enum32ToInt(), added);
            Assert.Equal(3.5f, Player.physicsController.MoveSpeed);
            Assert.True(Player.IsBlockedState(BuffState.NormalAttack));
            int order = Player.attackSystem.WeaponAttackOrder.current;
            PressAttack();
            Step(1);
            Assert.False(Player.characterAnimator.Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"));

            // Invulnerable after a hit: the next one does nothing until the buff's second is over.
            Assert.True(buffs.ContainsKey(BuffNames.InvulnerabilityOnPlayerDamage));
            MonsterAttack(monster);
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Step(60);
            Assert.False(buffs.ContainsKey(BuffNames.InvulnerabilityOnPlayerDamage));
            Assert.Contains(BuffNames.InvulnerabilityOnPlayerDamage.Enum32ToInt(), removed);

            BuffEntity frozen = buffs.FindEntity(BuffNames.Frozen);
            MonsterAttack(monster);
            Assert.Equal(90, Player.MyVital.CurrentHealth);
            Assert.Same(frozen, buffs.FindEntity(BuffNames.Frozen));
            Assert.Equal(2, frozen.Level);

            // 2 s after the second hit (3 s after the first) it thaws.
            Step(100);
            Assert.True(buffs.ContainsKey(BuffNames.Frozen));
            Step(30);
            Assert.False(buffs.ContainsKey(BuffNames.Frozen));
            Assert.Contains(BuffNames.Frozen.Enum32ToInt(), removed);
            Assert.Equal(7f, Player.physicsController.MoveSpeed);
            Assert.False(Player.IsBlockedState(BuffState.NormalAttack));
        }
    }
}
