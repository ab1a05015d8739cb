using System;
using System.Collections.Generic;
using ObmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    // A stage of the world as the game runs it: GameMain loads, the current stage's prefab is put in the scene,
    // the map objects and NPCs of the test are put in that stage (where the level designer would have placed
    // them, beside the player's start) before the stage starts, then the player spawns and gets the input.
    public abstract class WorldTest : GameTest, IDisposable
    {
        /// <summary>
        /// Each hook adds its undo here. Dispose runs them before asserting, so static events and
        /// the log callback are unhooked even when the test fails.
        /// </summary>
        readonly List<Action> _unregisters = new List<Action>();

        // What the game logs as an exception (Unity's loop logs it and goes on): the test fails at the end.
        protected readonly List<string> Exceptions = new List<string>();

        protected WorldTest()
        {
            Application.LogCallback log = (message, stackTrace, type) =>
            {
                // Only exceptions are collected; logged errors and asserts do not fail the test.
                if (type == LogType.Exception) Exceptions.Add(message + "\n" + stackTrace);
            };
            Application.logMessageReceived += log;
            _unregisters.Add(() => Application.logMessageReceived -= log);
        }

        void IDisposable.Dispose()
        {
            foreach (Action unregister in _unregisters) unregister();
            Dispose();
            // Asserted last, so a failure does not skip the unhooking or the base Dispose.
            Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
        }

        // The values sent with a global event while the test runs.
        protected List<T> Listen<T>(GlobalEventType type)
        {
            List<T> sent = new List<T>();
            GlobalCallback<T> callback = value => sent.Add(value);
            GlobalEvent<T>.Register(type, callback);
            // Unregistering needs the same delegate instance, so the callback is kept in a local
            // and captured.
            _unregisters.Add(() => GlobalEvent<T>.Unregister(type, callback));
            return sent;
        }

        protected List<GlobalEventType> Listen(params GlobalEventType[] types)
        {
            List<GlobalEventType> sent = new List<GlobalEventType>();
            foreach (GlobalEventType type in types)
            {
                // The foreach variable is fresh on each pass, so each callback records its own
                // event type.
                GlobalCallback callback = () => sent.Add(type);
                GlobalEvent.Register(type, callback);
                _unregisters.Add(() => GlobalEvent.Unregister(type, callback));
            }
            return sent;
        }

        protected PlayerCharacter Player { get { return CharacterManager.playerCharacter as PlayerCharacter; } }

        // Gives the player a stat as he spawns (as an owned gear or passive would), before the stage's objects hear of it.
        protected void SpawnPlayerWith(StatNames statName, float value)
        {
            GlobalCallback callback = () => Player.statSystem.Add(statName, new StatModifier(value, StatModType.Add));
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, callback);
            _unregisters.Add(() => GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, callback));
        }

        // Loads GameMain as the game changes scene (which also frees the character input a previous scene held) with these prefabs (Resources paths) placed in the stage at the player's start; returns them.
        protected GameObject[] Enter(params string[] prefabs)
        {
            GameApp.ChangeScene(GameApp.GAME_MAIN_SCENE_NAME);
            StageSystem stage = null;
            // The scene change takes frames. If no StageSystem appears within 10 frames, stage
            // stays null and placing a prefab throws.
            for (int i = 0; i < 10 && stage == null; i++)
            {
                Step(1);
                stage = UnityEngine.Object.FindObjectOfType<StageSystem>();
            }
            List<GameObject> placed = new List<GameObject>();
            foreach (string prefab in prefabs)
            {
                // Every prefab goes to the first spawner's position, so several prefabs overlap at
                // the player's start.
                Vector3 start = stage.PlayerCharacterSpawnerPositionGroup.transform.GetChild(0).position;
                GameObject placedObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), start, Quaternion.identity, stage.transform);
                placed.Add(placedObject);
            }
            // The stage holds the player's input while it starts (the spawn animation, the enter cinematic).
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++)
            {
                Step(1);
            }
            // After 600 frames the objects are returned even if the input is still locked.
            return placed.ToArray();
        }

        protected T Enter<T>(string prefab) where T : Component
        {
            // Only the first placed object is searched. GetComponent returns null when its root
            // lacks T.
            return Enter(prefab)[0].GetComponent<T>();
        }

        // Moves to a stage as the stage movers do (COMMAND_MOVE_CUSTOM_STAGE: GameMain reloads) and waits for the player.
        protected void EnterStage(StageNames stageName)
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)stageName);
            // Five frames let the reload begin first. Otherwise the old scene's player, with input
            // free, would end the wait at once.
            Step(5);
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++) Step(1);
        }

        // A key down for one frame (the game reads it in Update), then up.
        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Step(1);
            // The frame with the key up lets a following Press count as a new press.
            Input.SetKey(key, false);
            Step(1);
        }

        // The player steps on the ground below that place (his detector leaves the sensors behind, enters those there).
        protected void MovePlayerTo(Component target)
        {
            // Height is kept and z set to 0. Two frames let the detector's trigger exits and
            // enters run.
            Player.position = new Vector3(target.transform.position.x, Player.position.y, 0f);
            Step(2);
        }

        // The interaction key (E) and the talk key (Space) of the keyboard profile.
        protected static void Interact() { Press(KeyCode.E); }

        protected static void Talk() { Press(KeyCode.Space); }

        // The prologue's tutorials done, as after Tutorial_Esperanza: the run's removal then names the hub.
        protected static void CompleteThePrologue()
        {
            GameApp.data.tutorial.Add(TutorialNames.ElectraOffice);
            GameApp.data.tutorial.Add(TutorialNames.ReportEscape);
            GameApp.data.tutorial.Add(TutorialNames.MeetElectra);
        }

        protected static int Gems
        {
            get { return GameApp.data.currency.Get(CurrencyNames.Gem); }
            set { GameApp.data.currency.Set(CurrencyNames.Gem, value); }
        }

        protected static int Coins
        {
            get { return GameApp.data.currency.Get(CurrencyNames.Coin); }
            set { GameApp.data.currency.Set(CurrencyNames.Coin, value); }
        }

        protected static int Chips
        {
            get { return GameApp.data.currency.Get(CurrencyNames.Chip); }
            set { GameApp.data.currency.Set(CurrencyNames.Chip, value); }
        }
    }
}
