using System;
using System.IO;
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
            DataPath = Path.Combine(Path.GetTempPath(), "obmerix-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("OBMERIX_DATA_PATH", DataPath);
            EngineLoop.Reset();
            Program.InstallScenes();
            GameApp.Initialize();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("OBMERIX_DATA_PATH", null);
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        protected static void Step(int frames)
        {
            EngineLoop.Step(frames);
        }

        // Loads the GameMain scene, as a new game does: the current stage is put in the scene and started.
        protected static void LoadGameMain()
        {
            SceneManager.LoadScene(GameApp.GAME_MAIN_SCENE_NAME);
            Step(3);
        }
    }
}
