using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Tests
{
    // The first stage started as a new game starts it, with the player driven by the keyboard (the default key
    // bindings), the monsters by their patterns, and the animator controllers playing their clips.
    public abstract class Combat2Test : GameTest, IDisposable
    {
        protected PlayerCharacter Player;
        protected readonly List<GlobalEventType> Events = new List<GlobalEventType>();
        /// <summary>
        /// Every registration this test made is undone through these actions at Dispose.
        /// </summary>
        readonly List<Action> unregister = new List<Action>();

        protected Combat2Test()
        {
            // Exceptions the engine catches and logs print their stack to the test output.
            Application.logMessageReceived += OnLog;
            unregister.Add(() => Application.logMessageReceived -= OnLog);
        }

        void OnLog(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                Console.WriteLine(stackTrace);
            }
        }

        void IDisposable.Dispose()
        {
            // Registrations are undone before the base Dispose tears the game down.
            unregister.ForEach(action => action());
            Dispose();
        }

        // Records the events of these types as they are sent (in Events).
        protected void Listen(params GlobalEventType[] types)
        {
            foreach (GlobalEventType type in types)
            {
                // C# gives each foreach iteration its own type variable, so each callback records
                // its own type.
                GlobalCallback callback = () => Events.Add(type);
                GlobalEvent.Register(type, callback);
                // The same delegate instance is kept, so Unregister can find it.
                unregister.Add(() => GlobalEvent.Unregister(type, callback));
            }
        }

        /// <summary>
        /// Each sent event adds its type to Events and its argument to args, in the order they are
        /// sent.
        /// </summary>
        protected void Listen<T>(GlobalEventType type, List<T> args)
        {
            GlobalCallback<T> callback = arg => { Events.Add(type); args.Add(arg); };
            GlobalEvent<T>.Register(type, callback);
            unregister.Add(() => GlobalEvent<T>.Unregister(type, callback));
        }

        protected PlayerCharacter StartStage()
        {
            LoadGameMain();
            // The stage locks the player's input for its first 2 s.
            Step(150);
            // Read only after the wait, once the stage has spawned the player.
            Player = (PlayerCharacter)CharacterManager.playerCharacter;
            // Hits of a known size: Kill's 5 % critical chance off.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            return Player;
        }

        // A stage spawner dx from the player spawns the monster (without the spawn-point VFX wait) and its spawn
        // clip plays out.
        protected MonsterCharacter SpawnMonster(CharacterNames name, float dx = 1.5f)
        {
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.position = Player.position + new Vector3(dx, 0f, 0f);
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = new[] { name };
            // Skips the spawn-point effect's wait, so the spawn fits in the 10 frames below.
            spawner.BlockSpawnVFX = true;
            spawner.StartSpawn();
            // The first wait is for the Spawn clip to start. Without it, the wait for the clip to
            // end below would stop at once.
            StepWhile(10, () => spawner.SpawnedCharacter == null || !IsPlaying(spawner.SpawnedCharacter, "Spawn"));
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            StepWhile(60, () => IsPlaying(monster, "Spawn"));
            return monster;
        }

        // The player's attack key (again while he can't attack: a hit stops him a moment), then the attack clip plays
        // out: it hits at its order.
        protected void PlayerAttack()
        {
            // Up to 30 presses of 2 frames each, 60 frames, until the Attack clip starts.
            for (int i = 0; i < 30 && !IsPlaying(Player, "Attack"); i++)
            {
                Press(KeyCode.X);
            }
            StepWhile(60, () => IsPlaying(Player, "Attack"));
        }

        protected static void Press(KeyCode key)
        {
            // The key is released for a frame after each press, so the next press is a fresh
            // key-down.
            Input.SetKey(key, true);
            Step(1);
            Input.SetKey(key, false);
            Step(1);
        }

        /// <summary>
        /// Holds the key down for that many frames, then one frame up.
        /// </summary>
        protected static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            Step(frames);
            Input.SetKey(key, false);
            Step(1);
        }

    }
}
