using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class MissionTests : UITest
    {
        // A map object's operate event has its mission sender fail the stage's mission: the HUD's line of it turns
        // red, then gray, and goes a second later; the mission's receiver runs its failure callback (the input held).
        [Fact]
        public void MissionSenderFailsTheHUDsMission()
        {
            EnterStage(StageNames.Stage_01_01);
            UCMissionText port = Find<HUDMission>().GetComponentInChildren<UCMissionText>();
            Assert.Equal("Operate Port", port.Text.GetContent());
            // The lever is placed on the player and under the stage system, so the interaction
            // below reaches it; two frames let it register.
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Missions/MissionLever"), Player.position, Quaternion.identity, Find<StageSystem>().transform);
            Step(2);

            Interact();
            Assert.Equal(Color.red, port.Text.Text.color);
            Assert.True(GameOption.IsLockCharacterInput);
            // The red lasts less than 40 frames, and the line is removed within the next 30.
            Step(40);
            Assert.Equal(Color.gray, port.Text.Text.color);
            Step(30);
            Assert.Empty(Find<HUDMission>().GetComponentsInChildren<UCMissionText>());
        }
    }
}
