using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Tests
{
    // A fight in the first stage: GameMain loaded as a new game does (the player Kill_Blade spawned by the
    // stage), monsters spawned next to the player by a stage spawner, acting by their patterns.
    public abstract class CombatTest : GameTest, IDisposable
    {
        private readonly List<Action> _unregister = new List<Action>();

        protected CombatTest()
        {
            // Every test starts with GameMain already loaded and past its lock.
            LoadGameMain();
            // The stage locks the player's input for its first 2 s.
            Step(150);
        }

        void IDisposable.Dispose()
        {
            foreach (Action unregister in _unregister)
            {
                unregister();
            }
            // Registrations are undone before the base Dispose tears the game down.
            base.Dispose();
        }

        protected static PlayerCharacter Player
        {
            // Read fresh each time, so it is the player the stage spawned.
            get { return (PlayerCharacter)CharacterManager.playerCharacter; }
        }

        // A stage spawner at dx from the player spawns the monster (no spawn-point VFX wait), and the
        // monster's spawn clip plays out.
        protected static MonsterCharacter SpawnMonster(CharacterNames name, float dx = 1f)
        {
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.position = Player.position + new Vector3(dx, 0f, 0f);
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = new[] { name };
            spawner.BlockSpawnVFX = true;
            spawner.StartSpawn();
            StepWhile(10, () => spawner.SpawnedCharacter == null || !IsPlaying(spawner.SpawnedCharacter, "Spawn"));
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            StepWhile(60, () => IsPlaying(monster, "Spawn"));
            return monster;
        }

        // A risk trait of the stage, as the risk level dialog adds it: monsters spawned next get it.
        protected static void AddStageRiskTrait(RiskTraitNames name)
        {
            // Only monsters spawned after this call get the trait, so call it before SpawnMonster.
            GameApp.data.stage.DangerLevelUp(1, name.Enum32ToInt());
        }

        // The player's attack key for one frame, as the keyboard gives it.
        protected static void PressAttack()
        {
            Input.SetKey(KeyCode.X, true);
            Step(1);
            // Released without a step; the frame the caller steps next sees the key up.
            Input.SetKey(KeyCode.X, false);
        }

        // The player's attack: the key (again while the player can't attack: a hit on him stops him a moment), then the
        // attack clip plays out (its event hits at its order).
        protected static void PlayerAttack()
        {
            for (int i = 0; i < 30 && !IsPlaying(Player, "Attack"); i++)
            {
                PressAttack();
                // The extra frame keeps the key up between presses, so each press is a new
                // key-down.
                Step(1);
            }
            StepWhile(60, () => IsPlaying(Player, "Attack"));
        }

        // Everything sent with the event until the test ends. T is the type the game sends it with: GlobalEvent keeps
        // one list of callbacks a type, and a list of another arity makes the game's Send throw.
        protected List<T> Listen<T>(GlobalEventType type)
        {
            List<T> received = new List<T>();
            GlobalCallback<T> handler = value => received.Add(value);
            GlobalEvent<T>.Register(type, handler);
            // The same handler instance is kept, so Unregister can find it.
            _unregister.Add(() => GlobalEvent<T>.Unregister(type, handler));
            return received;
        }
    }
}
