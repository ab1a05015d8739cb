using System.IO;
using ObmeRix;
using ObmeRix.Data.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    public class GameAppTests : GameTest
    {
        [Fact]
        public void MoveNextStageMovesTheStageSavesAndLoadsGameMain()
        {
            string saveFilePath = GameDataManager.GetSaveFilePath(0);
            // The test's own save folder holds no save yet.
            Assert.False(File.Exists(saveFilePath));
            Assert.Equal(StageNames.Tutorial_Prison, GameApp.data.stage.CurrentStageName);
            // Both flags are set so the asserts below show that the move clears them.
            GameApp.data.progress.IsBattleEnd = true;
            GameApp.data.progress.IsGetReward = true;

            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);

            // The next stage of the prison is the one its stage asset names as its port stage.
            Assert.Equal(StageNames.Tutorial_PrisonWeapon, GameApp.data.stage.CurrentStageName);
            Assert.Equal(StageNames.Tutorial_Prison, GameApp.data.stage.PrevStageName);
            Assert.False(GameApp.data.progress.IsBattleEnd);
            Assert.False(GameApp.data.progress.IsGetReward);

            // Saved: the file is there and loads back the moved stage.
            Assert.True(File.Exists(saveFilePath));
            // A new manager reads the file on its own, not the game's data in memory.
            GameDataManager loaded = new GameDataManager();
            Assert.True(loaded.LoadAndSetup(saveFilePath));
            Assert.Equal(StageNames.Tutorial_PrisonWeapon, loaded.Data.stage.CurrentStageName);

            // The GameMain scene is loaded at the next frame.
            EngineLoop.Step();
            Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
        }
    }
}
