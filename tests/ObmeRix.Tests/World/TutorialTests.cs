using System.Collections.Generic;
using System.IO;
using ObmeRix;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using Steamworks;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §5: tutorials, missions, achievements, utilities.
    public class TutorialTests : WorldTest
    {
        // A stage's tutorial sequence not done yet prepares its guide (the dash manual over its point); the
        // stage's controller completing it (as a battle sequence does) saves it, pays its reward and ends the guide;
        // in the next scene the done tutorial shows nothing.
        [Fact]
        public void TutorialSequenceGuidesUntilItsTutorialIsCompleted()
        {
            TutorialSequence sequence = Enter<TutorialSequence>("Prefabs/Tutorials/ShowManualDash");
            UITutorialManual manual = Object.FindObjectOfType<UITutorialManual>();
            Assert.Equal("Dash", manual.ManualName.GetContent());

            // Completing through the controller is what saves the tutorial, pays the reward and
            // ends the guide. Adding the name to the data would skip all three.
            sequence.GetComponentInChildren<TutorialController>().CompleteTutorial();
            Assert.Equal(10, Gems);
            // A fresh manager reads slot 0's file, so this checks what reached disk, not only
            // GameApp.data.
            GameDataManager saved = new GameDataManager();
            Assert.True(saved.LoadAndSetup(GameDataManager.GetSaveFilePath(0)));
            Assert.True(saved.Data.tutorial.CheckCompleted(TutorialNames.ShowManualDash));
            // 200 frames give the guide time to close before the check.
            Step(200);
            Assert.Null(Object.FindObjectOfType<UITutorialManual>());

            // Entering again reloads GameMain. The save now marks the tutorial done, so no manual
            // is built.
            Enter("Prefabs/Tutorials/ShowManualDash");
            Assert.Null(Object.FindObjectOfType<UITutorialManual>());
        }
        // A sign's sensor shows its manual while the player stands by it; the down jump's shows the jump key under
        // the down arrow. Walking away takes it down.
        [Fact]
        public void ManualSignShowsTheDownJumpKeysWhileThePlayerIsNear()
        {
            Enter("Prefabs/MapObjects/ManualSign");
            UITutorialManual manual = Object.FindObjectOfType<UITutorialManual>();
            Assert.Equal("Down Jump", manual.ManualDesc.GetContent());
            Assert.Equal("Z", manual.InputIcon.Image.sprite.name);
            Assert.True(manual.DirectionalInputGroup.gameObject.activeSelf);
            Assert.Equal("DownArrow", manual.DirectionalInputIcon.Image.sprite.name);

            // Ten units right takes the player out of the sign's sensor. The 200 frames let the
            // manual close.
            Player.position += Vector3.right * 10f;
            Step(200);
            Assert.Null(Object.FindObjectOfType<UITutorialManual>());
        }
        // A stage's achievement controller unlocks its achievement on Steam (the stand-in keeps it in the save
        // folder's steam_achievements.txt) and can lock it again; the game's own rule unlocks "all gears" once every
        // gear has been owned.
        [Fact]
        public void AchievementsAreUnlockedOnSteam()
        {
            // Steam is restarted before the stage loads, so the file read below holds only what
            // this test unlocks.
            SteamAPI.Shutdown();
            SteamAPI.Init();
            string steamFile = Path.Combine(Application.persistentDataPath, "steam_achievements.txt");
            AchievementController controller = Enter<AchievementController>("Prefabs/Missions/AchievementController");
            Assert.Equal(new[] { "SUMMON_ZIRA" }, File.ReadAllLines(steamFile));
            Assert.True(GameApp.data.achievements.Contains(GameAchievements.Summon_Zira));
            controller.RemoveAchievement();
            Assert.Empty(File.ReadAllLines(steamFile));

            GearData[] gears = JsonDataManager.GetAllGearDataClone();
            for (int i = 0; i < gears.Length; i++)
            {
                // Checked before each add: the "all gears" rule must not fire until the last gear
                // is owned.
                Assert.Empty(File.ReadAllLines(steamFile));
                GameApp.data.gear.Add(gears[i].Name);
            }
            Assert.Equal(new[] { "GETALLGEARS_ALL_GEARS" }, File.ReadAllLines(steamFile));
        }
        // The stage's helpers: currencies zeroed and stage rewards cleared at start, a global event sent after
        // its delay; an event sequence called by index has its mission sender report success, which the mission's
        // receiver turns into its callback (here: the player's input held).
        [Fact]
        public void StageHelpersRelayEventsAndMissions()
        {
            GameApp.data.currency.Set(CurrencyNames.Coin, 5);
            GameApp.data.stageReward.RewardTypes.Add(StageRewardTypes.Currency);
            // Listeners go in before Enter, because Enter steps frames and the delayed HUD event
            // fires during them.
            List<GlobalEventType> hud = Listen(GlobalEventType.UI_DISAPPEAR_HUD);
            List<BattleMissions> missions = Listen<BattleMissions>(GlobalEventType.UI_MISSION_SUCCESS);
            Enter("Prefabs/Missions/MissionRelay");
            Assert.Equal(0, GameApp.data.currency.Get(CurrencyNames.Coin));
            Assert.Empty(GameApp.data.stageReward.RewardTypes);
            Assert.Single(hud);

            // Index 1 makes the sender report nothing; only index 2 reports LockedDoor.
            GlobalEvent<int>.Send(GlobalEventType.EVENT_SEQEUNCE_CALLED, 1);
            Assert.Empty(missions);
            GlobalEvent<int>.Send(GlobalEventType.EVENT_SEQEUNCE_CALLED, 2);
            Assert.Equal(new[] { BattleMissions.LockedDoor }, missions);
            Assert.True(GameOption.IsLockCharacterInput);
        }
        // combat1 L5: a tutorial sequence started after its delay plays the player's animation through its animation
        // player (here the equip clip of the armory's first visit), which holds the player until it ends.
        [Fact]
        public void TutorialPlaysThePlayersAnimation()
        {
            Enter("Prefabs/Tutorials/EquipInArmory");
            Animator animator = Player.characterAnimator.Animator;
            // Equip is not playing at frame 40 but is at frame 70, so the sequence's delay ends
            // between the two.
            Step(40);
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Equip"));
            Step(30);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Equip"));
            Assert.True(GameOption.IsLockCharacterInput);
            // 60 more frames let the clip end; the input lock ends with it.
            Step(60);
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Equip"));
            Assert.False(GameOption.IsLockCharacterInput);
        }
    }
}
