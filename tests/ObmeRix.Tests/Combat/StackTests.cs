using System.Collections.Generic;
using Xunit;

namespace ObmeRix.Tests
{
    /// <summary>
    /// Stacks that buffs and passives put on the player.
    /// </summary>
    public class StackTests : CombatTest
    {
        // Each freeze of an EchoOfCold monster's hit that hurts adds to the player's Frozen stack (its first one counts
        // twice: the stack entity starts at 1, then the buff adds one); at BuffStackCount (5) the stack puts the
        // full freeze Frozen100 on the player, which stops him (a Frozen alone only slows), and at its max the count is reset.
        [Fact]
        public void FreezesFillTheFrozenStackWhichFreezesThePlayerSolid()
        {
            AddStageRiskTrait(RiskTraitNames.EchoOfCold);
            // A rat one unit behind, whose hits land without any input.
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, -1f);
            List<StackNames> stacked = Listen<StackNames>(GlobalEventType.PLAYER_CHARACTER_STACK_LEVELUP);
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_DAMAGED);

            List<int> counts = new List<int>();
            for (int hit = 0; hit < 4; hit++)
            {
                // Each pass waits for the next hit that hurts.
                StepWhile(300, () => hits.Count == hit);
                counts.Add(Player.stackSystem.Find(StackNames.Frozen).Count);
                Assert.Equal(hit == 3, Player.buffSystem.ContainsKey(BuffNames.Frozen100));
                Assert.Equal(hit == 3, Player.IsBlockedState(BuffState.Move));
            }

            // The first hit counts twice (1 + 1 = 2), then 3 and 4. The fourth reaches 5, which
            // puts Frozen100 on him and resets the count to 0.
            Assert.Equal(new[] { 2, 3, 4, 0 }, counts);
            Assert.Equal(3, stacked.Count);
            // Frozen100 blocks turning as well as moving.
            Assert.True(Player.IsBlockedState(BuffState.Face));
        }
    

        // The Zealous trait's passive adds to the player's Zealous stack on a kill; the stack is saved when the
        // player leaves the stage and loaded back into the player of the next stage while the trait is owned.
        [Fact]
        public void SavedStackFollowsThePlayerToTheNextStageWhileItsTraitIsOwned()
        {
            int zealous = TraitNames.Zealous.Enum32ToInt();
            // The trait is owned, upgraded and put in the attack preset so its passive is active.
            GameApp.data.trait.Add(CharacterNames.Kill.Enum32ToInt(), zealous);
            GameApp.data.trait.Upgrade(zealous);
            GameApp.data.trait.SetTraitInPreset((int)CharacterTraitTypes.Attack, 2, zealous);
            // Kill's 5 % critical chance off: the third hit kills.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            SpawnMonster(CharacterNames.RedHairRat);
            PlayerAttack();
            PlayerAttack();
            PlayerAttack();
            // After the one kill the stack reads 2.
            Assert.Equal(2, Player.stackSystem.GetStackCount(StackNames.Zealous));

            MoveStage(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            Assert.Equal(StageNames.Tutorial_PrisonWeapon, GameApp.data.stage.CurrentStageName);
            Assert.Equal(2, Player.stackSystem.GetStackCount(StackNames.Zealous));

            // Without the trait, the next stage neither loads the stack nor keeps its saved key.
            GameApp.data.trait.Remove(zealous);
            MoveStage(GlobalEventType.COMMAND_MOVE_PREV_STAGE);
            Assert.Equal(StageNames.Tutorial_Prison, GameApp.data.stage.CurrentStageName);
            Assert.False(Player.stackSystem.ContainsKey(StackNames.Zealous));
            Assert.False(GamePrefs.HasKey("Player_Stack_Zealous"));
        }

        // A way out of the stage, once its battle and reward are over.
        private static void MoveStage(GlobalEventType command)
        {
            // Both flags must be set, or the stage refuses the move.
            GameApp.data.progress.IsBattleEnd = true;
            GameApp.data.progress.IsGetReward = true;
            GlobalEvent.Send(command);
            Step(4);
            // The stage locks the player's input for its first 2 s.
            Step(150);
        }
    }
}
