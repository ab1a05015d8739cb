using ObmeRix;
using ObmeRix.Data.Game;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The risk gear box, put in the stage by a risk map-object gacha.
    public class RiskObjectTests : WorldTest
    {
        // Opening it costs no gems but raises the stage's danger (with a new danger trait); it shows three gears of its
        // gacha, each drawing its icon, of which the player takes the one he stands at.
        [Fact]
        public void RiskGearBoxRaisesTheDangerAndOffersThreeGears()
        {
            MapObjectGacha gacha = Enter<MapObjectGacha>("Prefabs/MapObjects/MapObjectGachaWithRisk");
            GearBoxWithRisk box = Assert.IsType<GearBoxWithRisk>(gacha.GetSpawnedMapObject());
            // Listen<int> collects the int argument of each risk trait added.
            System.Collections.Generic.List<int> added = Listen<int>(GlobalEventType.STAGE_RISK_TRAIT_ADDED);
            // Owned once the box has spawned, the two traits that would break it or make it solo (each by a coin toss)
            // can't be the one its danger adds.
            GameApp.data.stage.RiskLevel = 2;
            GameApp.data.stage.RiskTraits.Add(new LevelData(RiskTraitNames.BrokenGear.Enum32ToInt(), 1));
            GameApp.data.stage.RiskTraits.Add(new LevelData(RiskTraitNames.SoloGear.Enum32ToInt(), 1));
            int riskLevel = GameApp.data.stage.RiskLevel;
            // No gems, so the box must open free.
            Gems = 0;

            Interact();
            Assert.True(box.IsOperated);
            // One risk level up and one new trait, and the two owned above can't be that trait.
            Assert.Equal(riskLevel + 1, GameApp.data.stage.RiskLevel);
            Assert.Single(added);
            Step(30);
            // Each shown gear draws its icon (GearRenderer).
            string shown = box.Gears[1].GetComponentInChildren<GearRenderer>().Renderers[0].sprite.name;

            Interact();
            XGear gear = Assert.Single(GameApp.data.gear.Values);
            GearNames gearName = BitConvert.IntToEnum32<GearNames>(gear.TID);
            Assert.Equal("gear_icon_" + gearName.ToString().ToLower(), shown);
            Assert.Equal(GradeNames.Epic, ObmeRix.Data.JsonDataManager.FindGearDataClone(gear.TID).Grade);
            Assert.All(box.Gears, g => Assert.True(g.IsOperated == (g.Index == 1)));
            // The gacha is recorded as used by its SID.
            Assert.True(GameApp.data.progress.ContainsUsedObject(gacha.SID));
        }
    }
}
