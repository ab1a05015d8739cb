using System;
using System.Collections;
using System.IO;
using System.Reflection;
using ObmeRix.Data;
using ObmeRix.Host;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObmeRix.Tests
{
    // A test that starts the game as the host does: a clean engine, a save folder of its own, the scenes'
    // root objects, and GameApp's start (the save, the assets, the options).
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            // A new folder for each test keeps saves from different tests apart.
            DataPath = Path.Combine(Path.GetTempPath(), "obmerix-test-" + Guid.NewGuid().ToString("N"));
            // Set before GameApp.Initialize, so the save goes under DataPath.
            Environment.SetEnvironmentVariable("OBMERIX_DATA_PATH", DataPath);
            // Order matters: the engine reset drops the assets, the tables are then emptied, and
            // the scenes are installed before GameApp starts in them.
            EngineLoop.Reset();
            ClearLoadedAssets();
            ClearInputLocks();
            Program.InstallScenes();
            GameApp.Initialize();
        }

        // GameOption and InputManager keep the input state in statics (a new process starts with none; a scene change
        // by GameApp clears the character's lock): a test that ended with a dialog open, the stage's start lock on or a
        // key read for rebinding left it set.
        static void ClearInputLocks()
        {
            GameOption.ClearCharacterInput();
            GameOption.UnlockUIInput();
            GameOption.SetChangingCommandInput(false);
            InputManager.ResetChangeInput();
            InputManager.SetUICommand(null);
            InputManager.SetCharacterCommand(null);
        }

        // AssetManager keeps the assets it loaded in static tables and adds only those it has not got yet; a new
        // process starts with them empty. The engine reset above dropped the loaded assets (a stage asset's prefab
        // is destroyed with them), so the tables are emptied for GameApp's start to load them again.
        static void ClearLoadedAssets()
        {
            foreach (FieldInfo field in typeof(ObmeRix.Data.AssetManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (field.GetValue(null) is IDictionary table)
                {
                    table.Clear();
                }
            }
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            // Cleared so the next test does not reuse this folder.
            Environment.SetEnvironmentVariable("OBMERIX_DATA_PATH", null);
            if (Directory.Exists(DataPath))
            {
                // Recursive: the save folder may hold files.
                Directory.Delete(DataPath, true);
            }
        }

        protected static void Step(int frames)
        {
            EngineLoop.Step(frames);
        }

        // Steps frames while the condition holds, at most that many.
        protected static void StepWhile(int frames, Func<bool> condition)
        {
            // The condition is checked before every step; if it is false at the start, no frame is
            // stepped.
            for (int i = 0; i < frames && condition(); i++)
            {
                Step(1);
            }
        }

        // The state the character's animator controller plays, and how far its clip is (normalized).
        protected static bool IsPlaying(Character character, string state)
        {
            return character.characterAnimator.Animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        protected static float ClipTime(Character character)
        {
            return character.characterAnimator.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }

        // The monster's next attack, as its pattern orders it: its Attack clip plays up to its hit, halfway through.
        protected static void MonsterAttack(MonsterCharacter monster)
        {
            // First the rest of a current attack past its hit is stepped over, then the wait for
            // the next Attack, then the steps up to its halfway hit.
            StepWhile(60, () => IsPlaying(monster, "Attack") && ClipTime(monster) >= 0.5f);
            StepWhile(300, () => !IsPlaying(monster, "Attack"));
            StepWhile(60, () => IsPlaying(monster, "Attack") && ClipTime(monster) < 0.5f);
        }

        // Loads the GameMain scene, as a new game does: the current stage is put in the scene and started.
        protected static void LoadGameMain()
        {
            SceneManager.LoadScene(GameApp.GAME_MAIN_SCENE_NAME);
            // Three frames for the scene to load and the stage to start.
            Step(3);
        }

        // As the character dialog does: buy the trait (add, level up) and decide it (its slot of the preset).
        protected static void BuyAndDecideTrait(TraitNames traitName)
        {
            CharacterTraitData data = JsonDataManager.FindCharacterTraitDataClone(traitName);
            // Added only if not owned; each call upgrades, so buying again raises the level.
            if (!GameApp.data.trait.ContainsKey(traitName))
            {
                GameApp.data.trait.Add(BitConvert.Enum32ToInt(GameApp.data.character.CurrentCharacterName), traitName);
            }
            GameApp.data.trait.Upgrade(traitName);
            // The slot is chosen by the trait's type and step.
            GameApp.data.trait.SetTraitInPreset(data.Type.Enum32ToInt(), data.Step, data.TID);
        }
    }
}
