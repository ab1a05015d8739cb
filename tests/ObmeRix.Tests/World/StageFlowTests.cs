using System.Collections.Generic;
using System.Linq;
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §1 and §6, jobs-combat1 I: a stage starts, its port starts the battle, the room's waves spawn
    // monsters, the last kill ends the battle and the stage, the reward is taken and the exit moves to the next stage.
    public class StageFlowTests : WorldTest
    {
        // The whole battle stage Stage_01_01, then GameMain reloads with Stage_01_02.
        [Fact]
        public void BattleStageRunsFromThePortToTheNextStage()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.STAGE_STARTED, GlobalEventType.STAGE_PORT_OPERATE,
                GlobalEventType.BATTLE_STARTED, GlobalEventType.BATTLE_ENDED, GlobalEventType.STAGE_ENDED,
                GlobalEventType.TREASUREBOX_OPERATED, GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            // The chapter's reward order begins with a currency reward: the stage's treasure box.
            GameApp.data.stageReward.RewardTypes.Add(StageRewardTypes.Currency);
            MoveToStage(StageNames.Stage_01_01);

            // Only the start so far; the port has not been operated.
            Assert.Equal(new[] { GlobalEventType.STAGE_STARTED }, events);
            // Not arriving from a port stage: the player starts at the first of the stage's player positions.
            Assert.Equal(Object.FindObjectOfType<StageSystem>().PlayerCharacterSpawnerPositionGroup.FindPositionAt(0).x, Player.position.x, 2);
            Assert.Contains((int)StageNames.Stage_01_01, GameApp.data.stage.EnteredStage);
            StagePort port = GameApp.port;
            Assert.False(port.IsLocked);

            // The port starts the battle: the first wave spawns its two monsters. (§0: its sensor shows the interaction
            // bubble while the player stands at it, and drops it once operated.)
            Player.position = port.position;
            // The 2 steps let the sensor see the player before the interaction.
            Step(2);
            MapObjectSensor sensor = port.GetComponentInChildren<MapObjectSensor>();
            Assert.NotNull(sensor.Interaction);
            Interact();
            Assert.Null(sensor.Interaction);
            Step(60);
            // The port's own clip is not the teleporter's: operating the port leaves the stage where it is.
            Assert.Equal(GlobalEventType.BATTLE_STARTED, events.Last());
            Assert.True(GameApp.data.progress.IsBattleStart);
            Assert.Equal(2, LiveMonsters().Length);

            // Killing them starts the second wave; killing its monster ends the battle and the stage.
            KillAll();
            Assert.Single(LiveMonsters());
            Assert.DoesNotContain(GlobalEventType.BATTLE_ENDED, events);
            KillAll();
            // Skip(3) passes STAGE_STARTED, STAGE_PORT_OPERATE and BATTLE_STARTED; the stage ends
            // right after the battle.
            Assert.Equal(new[] { GlobalEventType.BATTLE_ENDED, GlobalEventType.STAGE_ENDED }, events.Skip(3));
            Assert.True(GameApp.data.progress.IsBattleEnd);
            Assert.True(GameApp.data.stage.CheckClearedStage(StageNames.Stage_01_01));
            // The HUD's stage timer adds the stage's time to the run's.
            Assert.True(GameApp.data.statistics.GetGameElaspedTime() > 2f);
            Assert.True(port.IsOperated);
            StageTeleport teleport = port.GetComponentInChildren<StageTeleport>();
            // The teleporter stays locked until the reward is taken.
            Assert.True(teleport.IsLocked);
            LockedDoor exitDoor = Object.FindObjectOfType<LockedDoor>();
            Assert.True(exitDoor.IsLocked);

            // The reward: the treasure box (no core showcase this stage) drops its currency and unlocks the teleporter.
            TreasureBox box = Object.FindObjectOfType<TreasureBox>();
            Assert.Equal(CoreTypes.None, Object.FindObjectOfType<CoreShowcase>().CoreType);
            Player.position = box.position;
            Step(2);
            Interact();
            Assert.True(box.IsOperated);
            // Right after the interaction the box has not paid yet.
            Assert.NotEqual(GlobalEventType.TREASUREBOX_OPERATED, events.Last());
            // The box pays out at its opening clip's event.
            Step(30);
            Assert.Equal(GlobalEventType.TREASUREBOX_OPERATED, events.Last());
            Assert.True(GameApp.data.progress.IsGetReward);
            // The reward opens the locked door by itself; its collider goes at the end of the opening clip.
            Assert.True(exitDoor.IsOperated);
            // The door is open, but its collider lasts until the clip ends within the next 60
            // steps.
            Assert.True(exitDoor.GetComponent<BoxCollider2D>().enabled);
            Step(60);
            Assert.False(teleport.IsLocked);
            Assert.False(exitDoor.GetComponent<BoxCollider2D>().enabled);

            // The teleporter: at the end of its operate clip the game moves to the next stage.
            Player.position = teleport.position;
            Step(2);
            Interact();
            // Character input stays locked during the operate clip.
            Assert.True(GameOption.IsLockCharacterInput);
            Step(30);
            // No move by 30 steps; the move comes within 70.
            Assert.DoesNotContain(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, events);
            Step(40);
            // Skip(6) passes the first stage's six events; the new stage starts with the reward
            // flag cleared.
            Assert.Equal(new[] { GlobalEventType.COMMAND_MOVE_NEXT_STAGE, GlobalEventType.STAGE_STARTED }, events.Skip(6));
            Assert.Equal(StageNames.Stage_01_02, GameApp.data.stage.CurrentStageName);
            Assert.False(GameApp.data.progress.IsGetReward);
            WaitForPlayer();
            Assert.Equal(StageNames.Stage_01_02, Object.FindObjectOfType<StageSystem>().StageName);
            Assert.False(GameApp.port.IsOperated);
        }

        // Stage_01_02's hall holds pre-battle monsters; walking in spawns them and shuts the hall,
        // the locked port refuses to start the battle until they are dead, then the hall opens and the port unlocks.
        [Fact]
        public void PreBattleMonstersHoldThePortUntilKilled()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.STAGE_PORT_OPERATE, GlobalEventType.BATTLE_STARTED);
            List<BattleMissions> started = Listen<BattleMissions>(GlobalEventType.UI_MISSION_START);
            MoveToStage(StageNames.Stage_01_02);
            StagePort port = GameApp.port;
            StageSection[] sections = Object.FindObjectOfType<StageSectionGroup>().Sections;
            SectionDoor wall = Object.FindObjectOfType<SectionDoor>();
            Assert.True(port.IsLocked);
            // At the start the entrance section is entered and the hall is not.
            Assert.Equal(new[] { StageSection.SectionStates.Entered, StageSection.SectionStates.Exited }, sections.Select(x => x.State));
            Assert.Equal(new[] { BattleMissions.KillAllMonsters }, started);

            // Standing at x = -2 puts the player in the hall.
            Player.position = new Vector3(-2, 0, 0);
            Step(60);
            Assert.Equal(StageSection.SectionStates.InBattle, sections[1].State);
            Assert.True(wall.GetComponent<BoxCollider2D>().enabled);
            Assert.Equal(2, LiveMonsters().Length);

            Player.position = port.position;
            Step(2);
            Interact();
            Step(60);
            // The locked port sends nothing, not even STAGE_PORT_OPERATE.
            Assert.Empty(events);
            Assert.False(port.IsOperated);

            KillAll();
            Assert.False(port.IsLocked);
            Assert.True(GameApp.data.progress.IsBattleReady);
            Assert.Equal(StageSection.SectionStates.Completed, sections[1].State);
            Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
            Assert.True(GameApp.data.progress.ContainsUsedObject(sections[1].SID));
            // The player is still at the port, so this interaction now starts the battle.
            Interact();
            Step(60);
            Assert.Equal(new[] { GlobalEventType.STAGE_PORT_OPERATE, GlobalEventType.BATTLE_STARTED }, events);
        }

        // A stage restarted after its battle (the save says the battle is over) comes back with the port
        // spent, the pre-battle cleared and the reward waiting; the reward unlocks the stage doors, each showing a reward
        // candidate; a door reserves its candidate and leads to a door stage, whose showcase offers the reserved core.
        [Fact]
        public void StageDoorLeadsToADoorStageWithTheRewardItShowed()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.STAGE_STARTED, GlobalEventType.COMMAND_MOVE_BONUS_STAGE);
            GameApp.data.stageReward.RewardTypes.AddRange(new[] { StageRewardTypes.Currency, StageRewardTypes.Core });
            RestartAfterTheBattle(StageNames.Stage_01_02);

            // Two starts: the first move and the restart.
            Assert.Equal(new[] { GlobalEventType.STAGE_STARTED, GlobalEventType.STAGE_STARTED }, events);
            Assert.True(GameApp.port.IsOperated);
            Assert.True(GameApp.port.GetComponentInChildren<StageTeleport>().IsLocked);
            // The spawner manager is found with inactive objects included, since it is inactive
            // after the battle.
            Assert.False(Object.FindObjectOfType<MonsterSpawnerManager>(true).ActiveSelf);
            Assert.All(Object.FindObjectOfType<StageSectionGroup>().Sections, x => Assert.Equal(StageSection.SectionStates.Completed, x.State));
            StageDoor[] doors = Object.FindObjectOfType<StageDoorManager>().StageDoors;
            Assert.All(doors, door => Assert.True(door.IsLocked));

            TreasureBox box = Object.FindObjectOfType<TreasureBox>();
            Player.position = box.position;
            Step(2);
            Interact();
            Step(30);
            Assert.All(doors, door => Assert.False(door.IsLocked));
            CoreTypes[] candidates = GameApp.data.stageReward.CoreCandidates;
            // The reward draws four core candidates.
            Assert.Equal(4, candidates.Length);

            // A door's sensor comes back at the end of its unlock clip; at the end of its operate clip the game moves.
            Player.position = doors[1].position;
            Step(2);
            // No bubble while the unlock clip plays; the sensor returns within 30 steps.
            Assert.Null(doors[1].GetComponentInChildren<MapObjectSensor>().Interaction);
            Step(30);
            Assert.NotNull(doors[1].GetComponentInChildren<MapObjectSensor>().Interaction);
            Interact();
            Assert.Equal(candidates[1], GameApp.data.stageReward.ReservedCoreType);
            // Reserving one candidate clears the whole candidate list.
            Assert.Null(GameApp.data.stageReward.CoreCandidates);
            // At the interaction no move has been sent yet; it comes at the end of the operate
            // clip.
            Assert.Equal(2, events.Count);
            Step(60);
            Assert.Equal(new[] { GlobalEventType.COMMAND_MOVE_BONUS_STAGE, GlobalEventType.STAGE_STARTED }, events.Skip(2));
            StageNames doorStage = GameApp.data.stage.CurrentStageName;
            Assert.Contains(doorStage, AssetManager.GetStageAsset(StageNames.Stage_01_02).Data.DoorStageNames);
            // The door stage hands on the run's next stage, the boss.
            Assert.Equal(StageNames.Stage_01_Boss, GameApp.data.stage.NextStageName);

            WaitForPlayer();
            Assert.Equal(doorStage, Object.FindObjectOfType<StageSystem>().StageName);
            Assert.Equal(candidates[1], Object.FindObjectOfType<CoreShowcase>().CoreType);
        }

        // A new game's first stage; its elevator, at the end of its operate clip, takes the player to the next one.
        [Fact]
        public void PrisonElevatorTakesTheNewGameToTheNextStage()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.GAME_STARTED, GlobalEventType.STAGE_STARTED, GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            LoadGameMain();
            WaitForPlayer();
            Assert.Equal(new[] { GlobalEventType.STAGE_STARTED }, events);
            Elevator elevator = Object.FindObjectOfType<Elevator>();

            Player.position = elevator.position;
            Step(2);
            Interact();
            Assert.True(elevator.IsOperated);
            // The move waits for the operate clip; nothing is sent at the interaction.
            Assert.Equal(new[] { GlobalEventType.STAGE_STARTED }, events);
            Step(60);
            Assert.Equal(new[] { GlobalEventType.STAGE_STARTED, GlobalEventType.COMMAND_MOVE_NEXT_STAGE, GlobalEventType.STAGE_STARTED }, events);
            Assert.Equal(StageNames.Tutorial_Prison, GameApp.data.stage.PrevStageName);
            WaitForPlayer();
            Assert.Equal(StageNames.Tutorial_PrisonWeapon, Object.FindObjectOfType<StageSystem>().StageName);
        }

        // The prison's weapon locker hands its weapon over (owned, equipped, the main-weapon deprivation lifted) once.
        [Fact]
        public void WeaponLockerHandsOverItsWeapon()
        {
            MoveToStage(StageNames.Tutorial_PrisonWeapon);
            WeaponLocker locker = Object.FindObjectOfType<WeaponLocker>();
            // The deprivation is inserted here so its removal can be seen.
            Player.buffSystem.Insert(BuffNames.MainWeaponDeprivation);
            Assert.True(Player.buffSystem.ContainsKey(BuffNames.MainWeaponDeprivation));

            Player.position = locker.position;
            Step(2);
            Interact();
            Assert.Equal(WeaponNames.Chainsaw, GameApp.data.weapon.CurrentWeaponName);
            Assert.False(Player.buffSystem.ContainsKey(BuffNames.MainWeaponDeprivation));
            Step(60);
            // After the handover the locker is on layer 0 and refuses a second operation.
            Assert.Equal(0, locker.gameObject.layer);
            Assert.False(locker.TryOperate(Player));
        }

        // The core taken at the showcase (its dialog decided) is the stage's reward: the teleporter and the locked door open.
        [Fact]
        public void CoreTakenAtTheShowcaseOpensTheWayOut()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.CORE_SHOWCASE_OPERATED);
            // The battle's end spawns the showcase; its sensor comes at the end of the spawn clip.
            CoreShowcase showcase = WinTheBattleOfACoreStage(StageNames.Stage_01_01);
            Player.position = showcase.position;
            Step(2);

            Interact();
            // The dialog locks input; after 15 steps Return confirms taking the core.
            Assert.True(GameOption.IsLockCharacterInput);
            Step(15);
            Press(KeyCode.Return);
            Step(40);
            Assert.Equal(new[] { GlobalEventType.CORE_SHOWCASE_OPERATED }, events);
            Assert.Single(GameApp.data.core.Cores);
            Assert.True(GameApp.data.progress.IsGetReward);
            Assert.False(GameOption.IsLockCharacterInput);
            Assert.True(Object.FindObjectOfType<LockedDoor>().IsOperated);
            Step(60);
            Assert.False(GameApp.port.GetComponentInChildren<StageTeleport>().IsLocked);
        }

        // The boss stage starts its battle with the stage (the boss room's cinematic); the boss's death ends
        // the battle and the stage once; a showcase of each core type follows, and the one taken closes the others and
        // unlocks the teleporter.
        [Fact]
        public void BossDeathEndsTheBossStage()
        {
            List<GlobalEventType> events = Listen(GlobalEventType.BATTLE_STARTED, GlobalEventType.BATTLE_ENDED, GlobalEventType.STAGE_ENDED);
            List<BattleTypes> bossRooms = Listen<BattleTypes>(GlobalEventType.BOSS_ROOM_STARTED);
            List<SID> bossDeaths = Listen<SID>(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED);
            MoveToStage(StageNames.Stage_01_Boss);
            Assert.Empty(events);
            // The cinematic takes up to 150 steps; the battle starts with no port.
            Step(150);
            Assert.Equal(new[] { GlobalEventType.BATTLE_STARTED }, events);
            Assert.Equal(new[] { BattleTypes.Boss }, bossRooms);
            Assert.False(GameApp.port.IsOperated);

            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            // The boss targets the player's vital.
            Assert.Same(Player.MyVital, boss.TargetVital);
            KillAll();
            Assert.Equal(new[] { boss.SID }, bossDeaths);
            // The stage system ends the stage on the boss's death, then the boss wave ends the room's battle.
            Assert.Equal(new[] { GlobalEventType.BATTLE_STARTED, GlobalEventType.STAGE_ENDED, GlobalEventType.BATTLE_ENDED }, events);
            Assert.True(GameApp.data.stage.CheckClearedStage(StageNames.Stage_01_Boss));

            CoreShowcase[] showcases = Object.FindObjectOfType<StageRewardManager>().CoreShowcases;
            Assert.Equal(new[] { CoreTypes.Electric, CoreTypes.Ignition, CoreTypes.Frozen, CoreTypes.Toughness }, showcases.Select(x => x.CoreType));
            // They come up with their spawn clip, at whose end their sensors are on.
            Player.position = showcases[2].position;
            // The sensors are on within these 30 steps.
            Step(30);
            Interact();
            Step(15);
            Press(KeyCode.Return);
            Step(90);
            Assert.Equal(CoreTypes.Frozen, JsonDataManager.FindCoreDataClone(Assert.Single(GameApp.data.core.Cores).Name).Type);
            Assert.All(showcases, x => Assert.True(x.IsOperated));
            Assert.False(GameApp.port.GetComponentInChildren<StageTeleport>().IsLocked);
        }

        // The developer's previous-stage command goes back to the stage the current one names as its previous;
        // going to the title leaves GameMain for the Title scene with the stage move's input lock cleared.
        [Fact]
        public void PrevStageAndTitleCommandsLoadTheirScenes()
        {
            MoveToStage(StageNames.Stage_01_02);
            // No step is needed: the stage data change when the event is sent.
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_PREV_STAGE);
            Assert.Equal(StageNames.Stage_01_01, GameApp.data.stage.CurrentStageName);
            Assert.Equal(StageNames.Stage_01_02, GameApp.data.stage.PrevStageName);
            WaitForPlayer();
            Assert.Equal(StageNames.Stage_01_01, Object.FindObjectOfType<StageSystem>().StageName);

            // Input is locked here so the title move can be seen clearing it.
            GameOption.LockCharacterInput();
            GlobalEvent.Send(GlobalEventType.COMMAND_GO_TO_TITLE_SCENE);
            Step(2);
            Assert.Equal(GameApp.TITLE_SCENE_NAME, SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<StageSystem>());
            Assert.False(GameOption.IsLockCharacterInput);
        }

        // The player breaks the crate: it drops its gem, tells the passives, and stays broken when the stage restarts.
        [Fact]
        public void CrateBreaksOnceAndStaysBroken()
        {
            List<Transform> broken = Listen<Transform>(GlobalEventType.BREAKABLE_DESTROY);
            MoveToStage(StageNames.Stage_01_01);
            BreakableObject crate = Object.FindObjectOfType<BreakableObject>();

            crate.MyVital.Suicide(Player);
            // The break is announced once; the restart below must not repeat it.
            Assert.Equal(new[] { crate.transform }, broken);
            Assert.Contains(Object.FindObjectsOfType<DropObject>(), drop => drop.Currency == CurrencyNames.Gem);
            Assert.False(crate.GetComponent<BoxCollider2D>().enabled);
            Assert.True(GameApp.data.progress.ContainsUsedObject(crate.MyVital.SID));

            GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            Step(1);
            WaitForPlayer();
            // true includes inactive objects; the broken crate comes back inactive.
            Assert.False(Object.FindObjectOfType<BreakableObject>(true).ActiveSelf);
            Assert.Single(broken);
        }

        // Once the stage has started, a character leaving its bounds dies.
        [Fact]
        public void LeavingTheStageBoundsKills()
        {
            MoveToStage(StageNames.Stage_01_01);
            Assert.True(Object.FindObjectOfType<StageBoundary>().BoundaryCollider.enabled);

            // x = 30 is outside Stage_01_01's bounds.
            Player.position = new Vector3(30, 0, 0);
            Step(2);
            Assert.True(Player.IsDied);
        }

        // Walls hold the player on the stage's ground at both ends: in Stage_01_02 from the entrance's west end
        // to past Randolph's gears, in Stage_01_Boss out to the risk gear box's west gear, which he takes there once the
        // box is open.
        [Fact]
        public void WalkingToAStagesEndsKeepsThePlayerOnItsGround()
        {
            RestartAfterTheBattle(StageNames.Stage_01_02);
            Assert.InRange(WalkToTheEnd(KeyCode.LeftArrow), -20f, -19f);
            Assert.InRange(WalkToTheEnd(KeyCode.RightArrow), 47f, 48f);

            RestartAfterTheBattle(StageNames.Stage_01_Boss);
            Assert.InRange(WalkToTheEnd(KeyCode.RightArrow), 23f, 24f);
            Assert.InRange(WalkToTheEnd(KeyCode.LeftArrow), -24f, -23f);
            GearBoxWithRisk box = Object.FindObjectOfType<GearBoxWithRisk>();
            // The walk stops once the player reaches the box's x; the next interaction opens it.
            WalkWhile(KeyCode.RightArrow, () => Player.position.x < box.position.x);
            Interact();
            Step(30);
            // The walk back stops at the box's west gear, which he then takes.
            WalkWhile(KeyCode.LeftArrow, () => Player.position.x > box.Gears[0].position.x);
            Interact();
            Assert.True(box.Gears[0].IsOperated);
            Assert.Single(GameApp.data.gear.Values);
        }

        // A room behind Stage_01_02's doors won and its core taken, its teleporter leads to MeetingPlace (the
        // run's gem shops), whose elevator goes on to the stage the run was going to, Stage_01_Boss.
        [Fact]
        public void ARoomsTeleporterLeadsToMeetingPlaceWhoseElevatorGoesOnToTheBoss()
        {
            CoreShowcase showcase = WinTheBattleOfACoreStage(StageNames.Stage01_02_A);
            Player.position = showcase.position;
            Step(2);
            Interact();
            Step(15);
            Press(KeyCode.Return);
            Step(120);

            Player.position = GameApp.port.position;
            Step(2);
            Interact();
            StepWhile(600, () => GameApp.data.stage.CurrentStageName != StageNames.MeetingPlace);
            WaitForPlayer();
            Assert.Equal(StageNames.MeetingPlace, Object.FindObjectOfType<StageSystem>().StageName);
            Assert.NotNull(Object.FindObjectOfType<UncleMax>());
            Assert.NotNull(Object.FindObjectOfType<TradingMachine>());

            Player.position = Object.FindObjectOfType<Elevator>().position;
            Step(2);
            Interact();
            StepWhile(600, () => GameApp.data.stage.CurrentStageName != StageNames.Stage_01_Boss);
            WaitForPlayer();
            Assert.Equal(StageNames.Stage_01_Boss, Object.FindObjectOfType<StageSystem>().StageName);
        }

        /// <summary>
        /// Holds the arrow for at most 120 steps while the condition holds, then releases it.
        /// </summary>
        static void WalkWhile(KeyCode arrow, System.Func<bool> condition)
        {
            Input.SetKey(arrow, true);
            StepWhile(120, condition);
            Input.SetKey(arrow, false);
        }

        // Holds the arrow until the player stops; he stands on the ground there.
        float WalkToTheEnd(KeyCode arrow)
        {
            Input.SetKey(arrow, true);
            // NaN never equals a position, so the loop runs at least once; it ends when 10 steps
            // bring no move, or after 100 checks.
            float x = float.NaN;
            for (int i = 0; i < 100 && x != Player.position.x; i++)
            {
                x = Player.position.x;
                Step(10);
            }
            Input.SetKey(arrow, false);
            // The 30 steps let the player settle before the ground checks.
            Step(30);
            Assert.True(Player.collisionController.IsGrounded);
            Assert.Equal(0f, Player.position.y, 2);
            return Player.position.x;
        }

        // Moves to a stage as the game's stage movers do (COMMAND_MOVE_CUSTOM_STAGE) and waits until the player can play.
        void MoveToStage(StageNames stageName)
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)stageName);
            // One step lets the move begin before the wait.
            Step(1);
            WaitForPlayer();
        }

        // The stage as the game restarts it after its battle (the save says the battle is over).
        void RestartAfterTheBattle(StageNames stageName)
        {
            MoveToStage(stageName);
            // The battle is marked over before the restart, so the stage comes back as after its
            // battle.
            GameApp.data.progress.OnEndBattle();
            GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            Step(1);
            WaitForPlayer();
        }

        /// <summary>
        /// Five steps, then up to 600 more until a player exists and input is unlocked, then five
        /// steps to settle.
        /// </summary>
        void WaitForPlayer()
        {
            Step(5);
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++)
            {
                Step(1);
            }
            Step(5);
        }

        static MonsterCharacter[] LiveMonsters()
        {
            return Object.FindObjectsOfType<MonsterCharacter>().Where(m => !m.IsDied).ToArray();
        }

        // A stage whose reward is a core: the player starts its battle at the port and kills its two waves; returns the
        // reward's showcase.
        CoreShowcase WinTheBattleOfACoreStage(StageNames stageName)
        {
            // The core reward makes the stage's reward a showcase.
            GameApp.data.stageReward.RewardTypes.Add(StageRewardTypes.Core);
            MoveToStage(stageName);
            Player.position = GameApp.port.position;
            Step(2);
            Interact();
            Step(60);
            // Two calls: one per wave.
            KillAll();
            KillAll();
            return Object.FindObjectOfType<CoreShowcase>();
        }

        // The player kills every live monster (with the greatest damage, once each can be hurt), then the next wave spawns.
        void KillAll()
        {
            foreach (MonsterCharacter monster in LiveMonsters())
            {
                // Waits up to 600 steps until the monster can take damage, then kills it on the
                // player's behalf.
                for (int i = 0; i < 600 && !monster.MyVital.TryDamage(); i++)
                {
                    Step(1);
                }
                monster.MyVital.Suicide(Player);
            }
            // Waits 120 steps so the next wave can spawn before anything is counted.
            Step(120);
        }
    }
}
