using System.Collections.Generic;
using Xunit;

namespace ObmeRix.Tests
{
    public class StackTests : CombatTest
    {
        // F1: each freeze of an EchoOfCold monster's hit adds to the player's Frozen stack (its first one counts
        // twice: the stack entity starts at 1, then the buff adds one); at BuffStackCount (5) the stack puts the
        // full freeze Frozen100 on the player, and at its max the count is reset.
        [Fact]
        public void FreezesFillTheFrozenStackWhichFreezesThePlayerSolid()
        {
            AddStageRiskTrait(RiskTraitNames.EchoOfCold);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, -1f);
            List<StackNames> stacked = Listen<StackNames>(GlobalEventType.PLAYER_CHARACTER_STACK_LEVELUP);

            List<int> counts = new List<int>();
            for (int hit = 0; hit < 4; hit++)
            {
                MonsterAttack(monster);
                counts.Add(Player.stackSystem.Find(StackNames.Frozen).Count);
                Assert.Equal(hit == 3, Player.buffSystem.ContainsKey(BuffNames.Frozen100));
                Step(65);
            }

            Assert.Equal(new[] { 2, 3, 4, 0 }, counts);
            Assert.Equal(3, stacked.Count);
            Assert.True(Player.IsBlockedState(BuffState.Face));
        }
    }
}
