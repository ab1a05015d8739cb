using ObmeRix;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §2: shops, trades and pick-ups.
    public class ShopTests : WorldTest
    {
        // J19: the vending machine shows a gear picked by its gacha when the player spawns; each buy pays and adds
        // or upgrades that gear, until its max level locks the machine; a player short of gems is refused.
        [Fact]
        public void VendingMachineSellsItsGearUntilMaxLevel()
        {
            GearVendingMachine machine = Enter<GearVendingMachine>("Prefabs/MapObjects/GearVendingMachine");
            MapObjectAnimator animator = machine.GetComponentInChildren<MapObjectAnimator>();

             Gems = 29;
            Interact();
            Assert.False(machine.IsOperated);
            Assert.Equal(0, GameApp.data.gear.Count);

            Gems = 100; 
            for (int level = 1; level <= 3; level++)
            {
                Interact();
                animator.AnimationOperateEvent();
                XGear gear = Assert.Single(GameApp.data.gear.Values);
                Assert.Equal(GradeNames.Epic, JsonDataManager.FindGearDataClone(gear.TID).Grade);
                Assert.Equal(level, gear.Level);
                Assert.Equal(100 - 30 * level, Gems);
            }
            Assert.True(machine.IsLocked);
            Interact();
            Assert.Equal(10, Gems);
        }
    }
}
