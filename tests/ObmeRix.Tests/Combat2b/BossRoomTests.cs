using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // J51: the boss room (XBossRoom) of the boss stage.
    public class BossRoomTests : WorldTest
    {
        // The boss's death turns the camera black and white and slows the game down, both for their real-time spans.
        [Fact]
        public void BossDeathTurnsTheCameraBlackAndWhiteAndSlowsTimeDown()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            Step(300);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            Camera blackAndWhite = XCameraManager.Instance.BlackNWhiteCamera;
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(1f, Time.timeScale);

            boss.MyVital.Suicide(Player);
            Step(2);
            Assert.True(blackAndWhite.enabled);
            Assert.Equal(0.2f, Time.timeScale, 3);

            Step(100);
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(0.2f, Time.timeScale, 3);
            Step(30);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
