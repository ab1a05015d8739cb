using System;
using System.Collections.Generic;
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Tests
{
    // The first stage started as a new game starts it, monsters put there by a stage spawner as a wave would, and
    // the animator controllers playing their clips.
    public abstract class Combat2bTest : GameTest, IDisposable
    {
        private readonly List<Action> _unregister = new List<Action>();

        // An exception the engine caught in a game message is printed with its stack.
        protected Combat2bTest()
        {
            Application.LogCallback printStack = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    Console.WriteLine(stackTrace);
                }
            };
            // The same handler instance is kept, so its -= removes it.
            Application.logMessageReceived += printStack;
            _unregister.Add(() => Application.logMessageReceived -= printStack);
        }

        void IDisposable.Dispose()
        {
            // Registrations are undone before the base Dispose tears the game down.
            foreach (Action unregister in _unregister)
            {
                unregister();
            }
            Dispose();
        }

        /// <summary>
        /// There is no wait for the 2 s input lock here; callers wait it out.
        /// </summary>
        protected static PlayerCharacter StartStage()
        {
            LoadGameMain();
            return (PlayerCharacter)CharacterManager.playerCharacter;
        }

        // A spawner placed in the stage at `at`, in a spawner group (as a wave has them).
        protected static CharacterSpawnerInStage PlaceSpawner(Vector3 at, CharacterNames[] monsters, CharacterNames[] elites = null)
        {
            GameObject group = new GameObject("MonsterSpawnerGroup");
            // The group sits under the StageSystem, as a wave's groups do.
            group.transform.SetParent(UnityEngine.Object.FindObjectOfType<StageSystem>().transform);
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.SetParent(group.transform);
            go.transform.position = at;
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = monsters;
            spawner.EliteMonsters = elites;
            // Added after the spawner is parented and set up, since AddComponent on an active
            // object runs its Awake at once.
            group.AddComponent<MonsterSpawnerGroup>();
            return spawner;
        }

        // The group starts it; the monster is returned once spawned and its spawn clip has played out.
        protected static MonsterCharacter SpawnMonster(CharacterNames name, Vector3 at, CharacterNames[] elites = null)
        {
            CharacterSpawnerInStage spawner = PlaceSpawner(at, new[] { name }, elites);
            spawner.GetComponentInParent<MonsterSpawnerGroup>().Spawn(0f);
            // BlockSpawnVFX is not set here, so the spawn-point effect plays first; the wait
            // allows up to 120 frames.
            StepWhile(120, () => spawner.SpawnedCharacter == null);
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            // The clip has to start before the wait for it to end can mean anything.
            StepWhile(10, () => !IsPlaying(monster, "Spawn"));
            StepWhile(60, () => IsPlaying(monster, "Spawn"));
            return monster;
        }

        // A key down for one frame (the game reads it in Update), then up.
        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Step(1);
            Input.SetKey(key, false);
            Step(1);
        }

        // The player's attack key (again while the player can't attack: a hit on him stops him a moment); the attack clip
        // plays out (its event hits at the current order).
        protected static void PlayerAttack()
        {
            for (int i = 0; i < 30 && !IsPlaying(CharacterManager.playerCharacter, "Attack"); i++)
            {
                Press(KeyCode.X);
            }
            StepWhile(60, () => IsPlaying(CharacterManager.playerCharacter, "Attack"));
        }

        protected List<T> Listen<T>(GlobalEventType type)
        {
            List<T> sent = new List<T>();
            GlobalCallback<T> callback = value => sent.Add(value);
            GlobalEvent<T>.Register(type, callback);
            _unregister.Add(() => GlobalEvent<T>.Unregister(type, callback));
            return sent;
        }

        /// <summary>
        /// The count is captured by the closure, so the returned function reads its live value.
        /// </summary>
        protected Func<int> Count(GlobalEventType type)
        {
            int count = 0;
            GlobalCallback callback = () => count++;
            GlobalEvent.Register(type, callback);
            _unregister.Add(() => GlobalEvent.Unregister(type, callback));
            return () => count;
        }
    }
}
