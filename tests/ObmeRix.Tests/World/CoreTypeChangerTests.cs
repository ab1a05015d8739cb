using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class CoreTypeChangerTests : UITest
    {
        // A player with two uses of RefreshCoreType rerolls the showcase's core type with the talk key: each use
        // gives another type (kept in GamePrefs with the uses left) and recolours the light and the core's animator; with none left the key
        // does nothing, and operating the showcase offers cores of the last type.
        [Fact]
        public void TalkKeyRerollsTheShowcaseCoreTypeWhileUsesLast()
        {
            // A RefreshCoreType stat of 2 gives exactly two rerolls.
            SpawnPlayerWith(StatNames.RefreshCoreType, 2f);
            CoreShowcase showcase = WinStageAtTheCoreShowcase();

            // uses is the count expected to be left after each Talk: 1 after the first, 0 after
            // the second.
            for (int uses = 1; uses >= 0; uses--)
            {
                CoreTypes before = showcase.CoreType;
                Talk();
                Assert.NotEqual(before, showcase.CoreType);
                Assert.NotEqual(CoreTypes.None, showcase.CoreType);
                Assert.Equal(uses, GamePrefs.GetInt("RefreshCoreTypeCount"));
                Assert.Equal((int)showcase.CoreType, GamePrefs.GetInt("RefreshCoreTypeResult"));
                Assert.Equal(showcase.CoreType.ToEmissionColor(), showcase.PointLight.color);
                Assert.Equal((int)showcase.CoreType, showcase.AcquireCore.xAnimator.m_animator.GetFloat("CoreType"));
            }
            CoreTypes last = showcase.CoreType;
            // With no uses left, Talk must leave the type as it was.
            Talk();
            Assert.Equal(last, showcase.CoreType);

            Interact();
            DialogSelectCore dialog = Assert.IsType<DialogSelectCore>(Opened);
            Step(15);
            // Every card offered must be of the last rolled type.
            Assert.All(dialog.CoreCandidates, card => Assert.Equal(last, ObmeRix.Data.JsonDataManager.FindCoreDataClone(card.CoreName).Type));
            // The reroll keys are cleared from GamePrefs, so that later tests don't start with
            // them.
            GamePrefs.RemoveIngameData();
        }

        // The CoreTypeChanger and LegendaryGuardian traits (bought, in the preset) give their RefreshCoreType and
        // RefreshCoreList uses: at the battle's core showcase the talk key rerolls the core type once, and the core dialog
        // it opens offers the reroll of its cards (R) once.
        [Fact]
        public void CoreTypeChangerAndLegendaryGuardianTraitsRerollTheShowcaseTypeAndTheCoreCards()
        {
            // Each trait gives one use: the type reroll and the card reroll.
            BuyAndDecideTrait(TraitNames.CoreTypeChanger);
            BuyAndDecideTrait(TraitNames.LegendaryGuardian);
            CoreShowcase showcase = WinStageAtTheCoreShowcase();

            CoreTypes before = showcase.CoreType;
            Talk();
            Assert.NotEqual(before, showcase.CoreType);
            CoreTypes changed = showcase.CoreType;
            // The single type reroll is spent, so this Talk must change nothing.
            Talk();
            Assert.Equal(changed, showcase.CoreType);

            Interact();
            DialogSelectCore dialog = Assert.IsType<DialogSelectCore>(Opened);
            Step(15);
            // The restock text shows while a card reroll is left; pressing R spends it, and the
            // text hides.
            Assert.True(dialog.RestockText.ActiveSelf);
            Press(KeyCode.R);
            Assert.Equal(0, GamePrefs.GetInt("RerollCoreCandidates"));
            Assert.False(dialog.RestockText.ActiveSelf);
            // The rerolled cards keep the changed type.
            Assert.All(dialog.CoreCandidates, card => Assert.Equal(changed, ObmeRix.Data.JsonDataManager.FindCoreDataClone(card.CoreName).Type));
            GamePrefs.RemoveIngameData();
        }

        // Stage_01_01's battle won with a core reward; the player stands at its showcase.
        CoreShowcase WinStageAtTheCoreShowcase()
        {
            // The core reward makes the won battle leave a core showcase.
            GameApp.data.stageReward.RewardTypes.Add(StageRewardTypes.Core);
            EnterStage(StageNames.Stage_01_01);
            OperatePort();
            // Two waves are killed to end the battle before the showcase is looked for.
            KillWaves(2);
            CoreShowcase showcase = Find<CoreShowcase>();
            Player.position = showcase.position;
            // Two frames pass so that the player is noticed at his new position before the next
            // key is pressed.
            Step(2);
            return showcase;
        }
    }
}
