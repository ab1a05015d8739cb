using System.IO;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // What the run adds to the player's progress: levels, Steam achievements, the run's time.
    public class ProgressTests : Combat2bTest
    {
        // A monster's exp past the level's maximum (100, then 50 more a level) levels the character up and gives
        // a trait point; the rest is kept toward the next level.
        [Fact]
        public void AKillPastTheExpMaximumLevelsTheCharacterUp()
        {
            PlayerCharacter player = StartStage();
            GameDataCharacter character = GameApp.data.character;
            Assert.Equal(100, character.GetMaxEXP(1));
            // One exp short of the level 1 maximum of 100, so any kill with exp levels up.
            character.ExperiencePoint = 99;
            int points = GameApp.data.trait.Point;

            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(3f, 1f, 0f));
            monster.MyVital.Suicide(player);

            Assert.Equal(2, character.Level);
            // With a monster exp of 5, for example, 99 + 5 - 100 = 4 is carried into level 2.
            Assert.Equal(99 + monster.Exp - 100, character.ExperiencePoint);
            Assert.Equal(points + 1, GameApp.data.trait.Point);
            // Level 2's maximum is 100 + 50 = 150.
            Assert.Equal(150, character.GetMaxEXP(2));
        }

        // Owning every core of a type, every enhance of a weapon at levels 1 and 5, every NPC's
        // affinity at its maximum unlocks the Steam achievement, kept by Steam (here its file) after the last one.
        [Fact]
        public void CompletingACollectionUnlocksItsSteamAchievement()
        {
            GameData data = GameApp.data;
            try
            {
                CoreNames[] frozen = JsonDataManager.FindCoreNamesWithType(CoreTypes.Frozen);
                for (int i = 0; i < frozen.Length; i++)
                {
                    // Checked before each add: the achievement must come only with the last frozen
                    // core.
                    Assert.False(data.achievements.Contains(GameAchievements.Obtain_All_Frozen_Cores));
                    data.core.Add(frozen[i], GradeNames.Normal, 1);
                }
                Assert.True(data.achievements.Contains(GameAchievements.Obtain_All_Frozen_Cores));

                EnhanceNames[] enhances = JsonDataManager.FindWeaponDataClone(WeaponNames.Chainsaw).WeaponEnhances;
                foreach (EnhanceNames enhance in enhances)
                {
                    data.enhance.Add(enhance.ToInt());
                }
                Assert.False(data.achievements.Contains(GameAchievements.Achieve_Chainsaw_Enhance));
                foreach (EnhanceNames enhance in enhances)
                {
                    // ToInt() + 4 is each enhance at level 5; level 1 alone didn't unlock the
                    // achievement.
                    data.enhance.Add(enhance.ToInt() + 4);
                }
                Assert.True(data.achievements.Contains(GameAchievements.Achieve_Chainsaw_Enhance));

                foreach (NpcNames npc in GameDefine.AFFINITY_NPCS)
                {
                    data.affinity.Add(npc, 1);
                    // Three upgrades from 1 reach each NPC's maximum, and the maximum caps them:
                    // Darcy stays at 1, Django stops at 3.
                    for (int i = 0; i < 3; i++)
                    {
                        data.affinity.Upgrade(npc);
                    }
                    Assert.True(data.affinity.CheckMaxAffinity(npc));
                    // The achievement is only checked in TryAddAchievements, and must not be given
                    // before the last NPC.
                    Assert.False(data.achievements.Contains(GameAchievements.Upgrade_All_Affinity));
                    data.affinity.TryAddAchievements();
                }
                Assert.Equal(1, data.affinity.FindAffinity(NpcNames.Darcy));
                Assert.Equal(3, data.affinity.FindAffinity(NpcNames.Django));
                Assert.True(data.achievements.Contains(GameAchievements.Upgrade_All_Affinity));
                Assert.Contains("UPGRADE_ALL_AFFINITY", File.ReadAllLines(Path.Combine(DataPath, "steam_achievements.txt")));
            }
            finally
            {
                // Steam's achievements belong to the user, not to a save: the next test starts without them.
                data.achievements.Clear();
            }
        }

        // The HUD's stage timer adds a battle stage's time to the run's time when the stage ends.
        [Fact]
        public void TheStageTimerAddsABattleStagesTimeToTheRun()
        {
            GameApp.data.stage.MoveCustomStage((int)StageNames.Stage_01_01);
            StartStage();
            // 600 frames is 10 s at 60 frames a second; GamePlayTime counts whole seconds.
            Step(600);
            GlobalEvent.Send(GlobalEventType.STAGE_ENDED);

            Assert.InRange(GameApp.data.statistics.GetGameElaspedTime(), 9.9f, 10.1f);
            Assert.Equal(10, GameApp.data.statistics.GamePlayTime);
        }
    }
}
