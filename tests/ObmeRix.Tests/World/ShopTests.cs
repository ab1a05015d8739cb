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
        // J20: the gacha puts a multishop gear box in the section when the stage starts (its pick kept in GamePrefs);
        // the paid box shows three gears of one grade; taking one adds it, retires the others and uses the gacha up.
        [Fact]
        public void MultishopGearBoxSellsOneOfThreeGears()
        {
            MapObjectGacha gacha = Enter<MapObjectGacha>("Prefabs/MapObjects/MapObjectGacha");
            MultishopGearBox box = (MultishopGearBox)gacha.GetSpawnedMapObject();
            Assert.Equal(0, GamePrefs.GetInt("MapObjectGacha", -1));

            Gems = 60;
            Interact();
            Assert.Equal(10, Gems);
            box.GetComponentInChildren<MapObjectAnimator>().AnimationOperateEvent();
            Step(3);
            Interact();

            XGear gear = Assert.Single(GameApp.data.gear.Values);
            Assert.Equal(1, gear.Level);
            Assert.All(box.Gears, g => Assert.True(g.IsOperated == (g.Index == 1)));
            Assert.All(box.Gears, g => Assert.Equal(0, g.gameObject.layer));
            Assert.True(GameApp.data.progress.ContainsUsedObject(gacha.SID));
            Assert.False(GamePrefs.HasKey("MapObjectGacha"));
        }

        // J21: with the RefreshGearList stat the opened box's list can be drawn again (talk key) that many times.
        [Fact]
        public void GearListChangerRedrawsTheListAsOftenAsTheStatAllows()
        {
            SpawnPlayerWith(StatNames.RefreshGearList, 2);
            MapObjectGacha gacha = Enter<MapObjectGacha>("Prefabs/MapObjects/MapObjectGacha");
            MultishopGearBox box = (MultishopGearBox)gacha.GetSpawnedMapObject();
            Gems = 50;
            Interact();
            box.GetComponentInChildren<MapObjectAnimator>().AnimationOperateEvent();

            GamePrefs.Delete("RefreshGearListResult1");
            Talk();
            Assert.True(GamePrefs.HasKey("RefreshGearListResult1"));
            Assert.Equal(1, GamePrefs.GetInt("RefreshGearListCount"));
            Step(2);
            Talk();
            Assert.Equal(0, GamePrefs.GetInt("RefreshGearListCount"));
            Step(2);
            Talk();
            Assert.Equal(0, GamePrefs.GetInt("RefreshGearListCount"));
            Assert.False(box.TrySecondaryOperate(Player));
            Assert.Equal(0, GameApp.data.gear.Count);
        }
    }
}
