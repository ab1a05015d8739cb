using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    // The run's state in the save: wiped when the player dies, kept by a resurrection, resumed from the save.
    public class RunStateTests : Combat2Test
    {
        // The player is killed where he stands; his Suicide clip ends in Dead, which despawns him (as VitalTests pins).
        private void KillAndDespawnPlayer()
        {
            Player.MyVital.Suicide();
            Step(2);
            // Two frames after Suicide the player is marked dead; despawning can take up to 600
            // more.
            Assert.True(Player.IsDied);
            StepWhile(600, () => Player.gameObject.activeSelf);
        }

        // A death without resurrection wipes the run (run currencies, cores, in-run PlayerPrefs), keeps the
        // rest (coins, traits), notes the first death and saves.
        [Fact]
        public void DeathWipesTheRunAndSavesIt()
        {
            StartStage();
            GameData data = GameApp.data;
            // Gems are a run currency and are wiped; coins are kept.
            data.currency.Add(CurrencyNames.Gem, 50);
            data.currency.Add(CurrencyNames.Coin, 5);
            data.core.Add(CoreNames.ElectricWeapon_A, GradeNames.Normal, 1);
            GamePrefs.SetInt("DiceBuff", 1);
            // AddLocalKey marks DiceBuff as an in-run key, which the death deletes.
            GamePrefs.AddLocalKey("DiceBuff");

            KillAndDespawnPlayer();

            Assert.Equal(0, data.currency.Get(CurrencyNames.Gem));
            Assert.Equal(5, data.currency.Get(CurrencyNames.Coin));
            Assert.Equal(0, data.core.CoreCount);
            Assert.False(GamePrefs.HasKey("DiceBuff"));
            Assert.True(data.tutorial.CheckCompleted(TutorialNames.FirstDeath));
            // A fresh manager reads the file, so the checks below see what was saved, not what is
            // in memory.
            GameDataManager saved = new GameDataManager();
            Assert.True(saved.LoadAndSetup(GameDataManager.GetSaveFilePath(0)));
            Assert.Equal(0, saved.Data.currency.Get(CurrencyNames.Gem));
            Assert.Equal(5, saved.Data.currency.Get(CurrencyNames.Coin));
        }

        // With the Resurrection trait a new run has one resurrection: the death keeps the run, the despawned
        // player comes back in the same stage, and the next death wipes the run.
        [Fact]
        public void TheResurrectionTraitBringsThePlayerBackOnce()
        {
            CharacterTraitData resurrection = JsonDataManager.FindCharacterTraitDataClone(TraitNames.Resurrection);
            // The trait is put in the preset before the stage starts, so the new run starts with
            // one resurrection.
            GameApp.data.trait.SetTraitInPreset(resurrection.Type.ToInt(), resurrection.Step, resurrection.TID);
            GameApp.data.stage.MoveCustomStage((int)StageNames.Stage_01_01);
            StartStage();
            GameDataResurrection resurrections = GameApp.data.resurrection;
            Assert.Equal(1, resurrections.Max);
            Assert.Equal(1, resurrections.Current);
            GameApp.data.currency.Add(CurrencyNames.Gem, 50);
            Listen(GlobalEventType.PLAYER_CHARACTER_RESURRECTION, GlobalEventType.PLAYER_CHARACTER_SPAWNED);

            KillAndDespawnPlayer();

            Assert.Equal(50, GameApp.data.currency.Get(CurrencyNames.Gem));
            Assert.Equal(0, resurrections.Current);
            Assert.Equal((int)StageNames.Stage_01_01, resurrections.StageTID);
            // 150 frames for the resurrection and the respawn; the events must come in this order.
            Step(150);
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_RESURRECTION, GlobalEventType.PLAYER_CHARACTER_SPAWNED }, Events);
            // Read again from CharacterManager so the checks below use the player now in play.
            Player = (PlayerCharacter)CharacterManager.playerCharacter;
            Assert.False(Player.IsDied);

            KillAndDespawnPlayer();
            Assert.Equal(0, GameApp.data.currency.Get(CurrencyNames.Gem));
        }

        // GameMain with a gacha (a gear box's spot) placed in the stage before it starts, as a level has it.
        private static MapObjectGacha EnterWithGacha()
        {
            SceneManager.LoadScene(GameApp.GAME_MAIN_SCENE_NAME);
            // One frame for the scene to load before its StageSystem is looked up.
            Step(1);
            StageSystem stage = Object.FindObjectOfType<StageSystem>();
            GameObject gacha = Object.Instantiate(Resources.Load<GameObject>("Prefabs/MapObjects/MapObjectGacha"), stage.transform);
            // Placed at the first spawn point, so the player spawns within reach of it.
            gacha.transform.position = stage.PlayerCharacterSpawnerPositionGroup.transform.GetChild(0).position;
            Step(150);
            return gacha.GetComponent<MapObjectGacha>();
        }

        // The stage's start is saved, and an object used in the run (kept by its SID) stays used when the game
        // starts again from the save: the same object in the reloaded stage has the same SID and spawns no box.
        [Fact]
        public void AUsedObjectStaysUsedWhenTheRunResumes()
        {
            MapObjectGacha gacha = EnterWithGacha();
            Assert.NotNull(gacha.GetSpawnedMapObject());
            SID sid = gacha.SID;
            // Marked used directly, then saved with the run.
            GameApp.data.progress.AddUsedObject(sid);
            GameApp.SaveGameData();

            // Initialize loads the save back; the stage's start must have been kept in it.
            GameApp.Initialize();
            Assert.True(GameApp.data.progress.IsStageStart);
            gacha = EnterWithGacha();

            Assert.Equal(sid, gacha.SID);
            Assert.True(GameApp.data.progress.ContainsUsedObject(gacha.SID));
            Assert.Null(gacha.GetSpawnedMapObject());
        }

        // A paid map object the player can't afford refuses him: a warning over his head, the failure told
        // to the currency displays, nothing paid or opened.
        [Fact]
        public void AShortPurseRefusesAPurchaseWithAWarning()
        {
            MapObjectGacha gacha = EnterWithGacha();
            Player = (PlayerCharacter)CharacterManager.playerCharacter;
            List<CurrencyNames> failed = new List<CurrencyNames>();
            Listen(GlobalEventType.CURRENCY_UPDATE_FAILED, failed);
            // 10 gems, fewer than the gacha asks.
            GameApp.data.currency.Set(CurrencyNames.Gem, 10);

            Press(KeyCode.E);
            Step(10);

            Assert.Equal(new[] { CurrencyNames.Gem }, failed);
            Assert.Equal(10, GameApp.data.currency.Get(CurrencyNames.Gem));
            Assert.False(gacha.GetSpawnedMapObject().IsOperated);
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), text => text.ContentText.GetContent() == "Not enough currency");
        }

        // With an Xbox pad in use, the player's death rumbles it for the configured time; not with the
        // vibration option off.
        [Fact]
        public void ThePlayersDeathRumblesTheXboxPad()
        {
            StartStage();
            try
            {
                Input.SetJoystickNames("Controller (Xbox One For Windows)");
                Step(5 * 60 + 1);
                Input.SetButton("joystick 1 button 0", true);
                Step(1);
                Input.SetButton("joystick 1 button 0", false);
                Assert.Equal(InputDevices.XBoxPad, GameApp.data.input.InputDevice);

                Player.MyVital.Suicide();
                // The rumble starts in the same frame as the death.
                Assert.Equal(1f, XInputDotNetPure.XInputGamePad.LeftMotor(0));
                // 0.5 s of game time, slowed down by the death's slow motion.
                Step(300);
                Assert.Equal(0f, XInputDotNetPure.XInputGamePad.LeftMotor(0));

                GameApp.data.setting.SetVibration(false);
                // With vibration off the request is ignored and the motor stays at 0.
                JoystickVibrate.Instance.SetVibration(VibrateTypes.PlayerDie);
                Assert.Equal(0f, XInputDotNetPure.XInputGamePad.RightMotor(0));
            }
            finally
            {
                // The pad is detached even if an assert fails, so the next test starts on the
                // keyboard.
                GameOption.RemoveJoystickID(InputDevices.XBoxPad);
            }
        }
    }
}
