using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class ShrineTests : WorldTest
    {
        // A Whiplanter placed in the stage carries a healing shrine that starts when the player spawns: each
        // second it heals the monsters in its range by 5, not itself nor one that left its range; when its owner dies
        // the healing stops.
        [Fact]
        public void ShrineHealsNearbyMonstersUntilItsOwnerDies()
        {
            GameObject[] placed = Enter("Prefabs/Characters/Whiplanter", "Prefabs/Characters/RedHairRat", "Prefabs/Characters/RedHairRat");
            MonsterCharacter plant = placed[0].GetComponent<MonsterCharacter>();
            MonsterCharacter near = placed[1].GetComponent<MonsterCharacter>();
            MonsterCharacter far = placed[2].GetComponent<MonsterCharacter>();
            Shrine shrine = plant.GetComponentInChildren<Shrine>();
            // Both rats start in range, listed in placement order.
            Assert.Equal(new[] { near, far }, shrine.NearbyAllies);
            // Moved 8 to the right, the far rat leaves the range within 2 steps.
            far.position += new Vector3(8f, 0f, 0f);
            Step(2);
            Assert.Equal(new[] { near }, shrine.NearbyAllies);

            plant.MyVital.health.SetCurrentValue(10);
            near.MyVital.health.SetCurrentValue(10);
            far.MyVital.health.SetCurrentValue(10);
            // The loop waits at most 61 steps for the first tick; 10 -> 15 is one heal of 5.
            for (int i = 0; i < 61 && near.MyVital.health.Current == 10; i++) Step(1);
            Assert.Equal(15, near.MyVital.health.Current);
            // 50 more steps bring no second tick, and neither the far rat nor the plant is healed.
            Step(50);
            Assert.Equal(15, near.MyVital.health.Current);
            Assert.Equal(10, far.MyVital.health.Current);
            Assert.Equal(10, plant.MyVital.health.Current);

            // The owner's death empties the list, and the near rat stays at 15 through 120 steps.
            plant.MyVital.Suicide(Player);
            Step(120);
            Assert.Empty(shrine.NearbyAllies);
            Assert.Equal(15, near.MyVital.health.Current);
        }
    }
}
