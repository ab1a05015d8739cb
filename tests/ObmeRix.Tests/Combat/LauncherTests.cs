using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ObmeRix.Tests
{
    public class LauncherTests : Combat2Test
    {
        // The prison's projectile launcher, placed in the stage 3 units left of the player and facing it, fires
        // after its delay and then every interval; each projectile flies to the player and hurts it.
        [Fact]
        public void LauncherInTheStageFiresEveryIntervalAtThePlayer()
        {
            StartStage();
            List<Projectile> spawned = new List<Projectile>();
            Listen(GlobalEventType.PROJECTILE_SPAWNED, spawned);
            GameObject launcher = Object.Instantiate(Resources.Load<GameObject>("Prefabs/MapObjects/ProjectileLauncher"), Object.FindObjectOfType<StageSystem>().transform);
            launcher.transform.position = Player.position - new Vector3(3f, 0f, 0f);

            // No projectile in the first 170 steps; the first one comes within the next 20.
            Step(170);
            Assert.Empty(spawned);
            Step(20);
            Projectile first = Assert.Single(spawned);
            Step(30);
            // 30 more steps let it reach the player and hit for 10; once it has hit, it is no
            // longer active.
            Assert.Equal(90, Player.MyVital.CurrentHealth);
            Assert.False(first.gameObject.activeInHierarchy);

            // One interval later a second projectile has been fired and has hit: 100 - 10 - 10 =
            // 80.
            Step(120);
            Assert.Equal(2, spawned.Count);
            Assert.Equal(80, Player.MyVital.CurrentHealth);
        }
    }
}
