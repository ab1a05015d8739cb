using System.Collections.Generic;
using System.Linq;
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
        // The vending machine shows a gear picked by its gacha when the player spawns; each buy pays and adds
        // or upgrades that gear, until its max level locks the machine; a player short of gems is refused.
        [Fact]
        public void VendingMachineSellsItsGearUntilMaxLevel()
        {
            GearVendingMachine machine = Enter<GearVendingMachine>("Prefabs/MapObjects/GearVendingMachine");

             // Nine gems is one short of the 10-gem price that the loop's 100 - 10 * level shows,
             // so this buy is refused and adds no gear.
             Gems = 9;
            Interact();
            Assert.False(machine.IsOperated);
            Assert.Equal(0, GameApp.data.gear.Count);

            // With 100 gems, the three buys leave 90, 80 and 70.
            Gems = 100; 
            for (int level = 1; level <= 3; level++)
            {
                Interact();
                // The gear is read only 60 steps after each buy.
                Step(60);
                // Single gear on every pass: the second and third buys upgrade the first one
                // instead of adding another.
                XGear gear = Assert.Single(GameApp.data.gear.Values);
                Assert.Equal(GradeNames.Epic, JsonDataManager.FindGearDataClone(gear.TID).Grade);
                Assert.Equal(level, gear.Level);
                Assert.Equal(100 - 10 * level, Gems);
            }
            // The lock comes with level 3, the max here.
            Assert.True(machine.IsLocked);
            // A buy at the locked machine charges nothing, so gems stay at 70 (100 - 3 * 10).
            Interact();
            Assert.Equal(70, Gems);
        }
        // The gacha puts a multishop gear box in the section when the stage starts (its pick kept in GamePrefs);
        // the paid box shows three gears of one grade; taking one adds it, retires the others and uses the gacha up.
        [Fact]
        public void MultishopGearBoxSellsOneOfThreeGears()
        {
            MapObjectGacha gacha = Enter<MapObjectGacha>("Prefabs/MapObjects/MapObjectGacha");
            MultishopGearBox box = (MultishopGearBox)gacha.GetSpawnedMapObject();
            // The -1 default tells a missing key from the stored pick, which is 0 here.
            Assert.Equal(0, GamePrefs.GetInt("MapObjectGacha", -1));

            // The box costs 30 gems (60 -> 30).
            Gems = 60;
            Interact();
            Assert.Equal(30, Gems);
            // The three gears are shown only after these 30 steps; the next interaction takes the
            // one the player faces.
            Step(30);
            Interact();

            XGear gear = Assert.Single(GameApp.data.gear.Values);
            Assert.Equal(1, gear.Level);
            // Only the gear at index 1 counts as taken; the others end on layer 0 as well.
            Assert.All(box.Gears, g => Assert.True(g.IsOperated == (g.Index == 1)));
            Assert.All(box.Gears, g => Assert.Equal(0, g.gameObject.layer));
            Assert.True(GameApp.data.progress.ContainsUsedObject(gacha.SID));
            // The pick is removed once the gacha is used up.
            Assert.False(GamePrefs.HasKey("MapObjectGacha"));
        }

        // With the RefreshGearList stat the opened box's list can be drawn again (talk key) that many times.
        [Fact]
        public void GearListChangerRedrawsTheListAsOftenAsTheStatAllows()
        {
            // A stat of 2 allows two redraws; the third talk must change nothing.
            SpawnPlayerWith(StatNames.RefreshGearList, 2);
            MapObjectGacha gacha = Enter<MapObjectGacha>("Prefabs/MapObjects/MapObjectGacha");
            MultishopGearBox box = (MultishopGearBox)gacha.GetSpawnedMapObject();
            Gems = 50;
            Interact();
            Step(30);

            // The result key is deleted first, so HasKey proves the redraw wrote it.
            GamePrefs.Delete("RefreshGearListResult1");
            Talk();
            Assert.True(GamePrefs.HasKey("RefreshGearListResult1"));
            // The count goes 2 -> 1 -> 0 and stays at 0 after the third talk.
            Assert.Equal(1, GamePrefs.GetInt("RefreshGearListCount"));
            Step(2);
            Talk();
            Assert.Equal(0, GamePrefs.GetInt("RefreshGearListCount"));
            Step(2);
            Talk();
            Assert.Equal(0, GamePrefs.GetInt("RefreshGearListCount"));
            // After the redraws the box refuses its secondary operation, and nothing has been
            // bought.
            Assert.False(box.TrySecondaryOperate(Player));
            Assert.Equal(0, GameApp.data.gear.Count);
        }
        // Once Django is met, his jazz-bar shop shows the gears drawn for the run (kept in the save), one open slot
        // per affinity point; a gear bought there is paid and added; a slot past the affinity stays locked.
        [Fact]
        public void DjangoSellsAsManyGearsAsHisAffinity()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetDjango);
            // Affinity 2 opens slots 0 and 1; slot 2 stays locked.
            GameApp.data.affinity.Add(NpcNames.Django, 2);
            // The gear at slot 1 costs 10 (25 -> 15).
            Coins = 25;
            Django django = Enter<Django>("Prefabs/NPC/Django");
            Step(90);
            ShopGear[] gears = django.LinkedShopGearGroup.Gears;
            Assert.Equal(3, gears.Select(g => g.GearName).Distinct().Count());
            // The shop shows the same gears, in the same order, as the list kept in the save.
            Assert.Equal(gears.Select(g => g.GearName), GameApp.data.gear.GetDjangoGearListInJazzBar());
            Assert.False(gears[1].IsLocked);
            Assert.True(gears[2].IsLocked);

            MovePlayerTo(gears[1]);
            Interact();
            Assert.Equal(1, GameApp.data.gear.Find(gears[1].GearName).Level);
            Assert.Equal(15, Coins);
            // A locked slot sells nothing: still one gear and 15 coins.
            MovePlayerTo(gears[2]);
            Interact();
            Assert.Equal(1, GameApp.data.gear.Count);
            Assert.Equal(15, Coins);
        }
        // Django outside (the NPC the stage's outside-NPC manager keeps for the run) trades one owned gear of his
        // grade, never the one he gives, for his gear, at his price; without another gear of that grade he refuses.
        [Fact]
        public void DjangoOutsideTradesAGearOfHisGradeForHisGear()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetDjango);
            // This key makes the outside-NPC manager bring Django.
            GamePrefs.SetInt("OutsideNPC", (int)NpcNames.Django);
            Coins = 10;
            DjangoOutside django = Enter("Prefabs/NPC/NPCOutsideManager")[0].GetComponentInChildren<DjangoOutside>();
            Assert.Equal(GradeNames.Epic, django.InputGradeName);
            GearNames output = django.OutputGearName;
            // The first gear-type entry other than his output, so it is never the gear he gives.
            GearNames input = JsonDataManager.GetAllGearDataClone().First(g => g.Type == GearTypes.Gear && g.Name != output).Name;

            // Owning nothing, then owning only his own gear: both interactions are refused, with
            // no coins taken.
            Interact();
            GameApp.data.gear.Add(output);
            Step(2);
            Interact();
            Assert.Equal(10, Coins);
            Assert.Equal(1, GameApp.data.gear.Find(output).Level);

            GameApp.data.gear.Add(input);
            Step(2);
            Interact();
            // The trade costs 3 (10 -> 7), takes the input gear and raises his gear to level 2.
            Assert.Equal(7, Coins);
            Assert.False(GameApp.data.gear.ContainsKey(input));
            Assert.Equal(2, GameApp.data.gear.Find(output).Level);
        }
        // Leda outside swaps a level of one owned core of her input type for a core of her output type of the same
        // grade, paid once. The owned core has no attack method: a weapon core she may give would replace a weapon core.
        [Fact]
        public void LedaOutsideSwapsACoreOfHerInputTypeForOneOfHerOutputType()
        {
            GamePrefs.SetInt("OutsideNPC", (int)NpcNames.Leda);
            // Electric in, Frozen out; the owned core matches the input type.
            GamePrefs.SetInt("Leda_InputCoreType", (int)CoreTypes.Electric);
            GamePrefs.SetInt("Leda_OutputCoreType", (int)CoreTypes.Frozen);
            // The Rare core at level 2 gives up one level (2 -> 1), and the Frozen core comes at
            // Rare.
            GameApp.data.core.Add(CoreNames.ElectricDashAttack, GradeNames.Rare, 2);
            Coins = 10;
            Enter("Prefabs/NPC/NPCOutsideManager");

            Interact();
            // The swap costs 4 (10 -> 6).
            Assert.Equal(6, Coins);
            Assert.Equal(1, GameApp.data.core.Find(CoreNames.ElectricDashAttack).Level);
            XCore frozen = Assert.Single(GameApp.data.core.FindCoresByType(CoreTypes.Frozen));
            Assert.Equal((int)GradeNames.Rare, frozen.Grade);
        }
        // Jack outside, met, raises the run's minimum risk (and the risk with it) by his deal's levels; with the
        // minimum risk at its max the outside-NPC manager does not bring him.
        [Fact]
        public void JackOutsideRaisesTheMinimumRisk()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetJack);
            GamePrefs.SetInt("OutsideNPC", (int)NpcNames.Jack);
            // The deal's two levels raise both the minimum risk and the risk to 2.
            GamePrefs.SetInt("Limited_Add_Danger_Level", 2);
            Enter("Prefabs/NPC/NPCOutsideManager");

            Interact();
            Assert.Equal(2, GameApp.data.stage.RiskMinLevel);
            Assert.Equal(2, GameApp.data.stage.RiskLevel);

            // At the max minimum risk, entering the manager again brings no Jack.
            GameApp.data.stage.RiskMinLevel = GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
            Enter("Prefabs/NPC/NPCOutsideManager");
            Assert.Null(Object.FindObjectOfType<JackOutside>());
        }
        // A health pack heals a hurt player 60-120 points and (here always) raises the risk; at full health it
        // is refused and stays.
        [Fact]
        public void HealthPackHealsAHurtPlayerAtARisk()
        {
            HealthPack pack = Enter<HealthPack>("Prefabs/MapObjects/HealthPack");
            // At full health the pack is refused and stays unoperated.
            Interact();
            Assert.False(pack.IsOperated);

            // From 1 health, a heal of at least 60 reaches at least 61.
            Player.MyVital.health.SetCurrentValue(1);
            Interact();
            Assert.InRange(Player.MyVital.CurrentHealth, 61, 120);
            // Using the pack raises the risk by one.
            Assert.Equal(1, GameApp.data.stage.RiskLevel);
            Assert.True(pack.IsOperated);
        }

        // A priced item box is paid, and at its opening clip's event drops its data's reward (a health food),
        // which flies to the hurt player and heals him.
        [Fact]
        public void ItemBoxDropsItsRewardForItsPrice()
        {
            ItemBox box = Enter<ItemBox>("Prefabs/MapObjects/ItemBox");
            Player.MyVital.health.SetCurrentValue(10);
            // The box costs 5 (25 -> 20).
            Gems = 25;
            Interact();
            Assert.Equal(20, Gems);

            // 120 steps cover the clip event and the food's flight; 10 -> 30 is a 20-point heal.
            Step(120);
            Assert.Equal(30, Player.MyVital.CurrentHealth);
        }
        // Calling from the phone booth (interaction) brings Honk's limousine, unlocked when its arrival clip
        // ends, which takes the player to Honk's car stage (the manhole, its second operation: RouteTests).
        [Fact]
        public void PhoneBoothCallsTheLimousine()
        {
            PhoneBooth booth = Enter<PhoneBooth>("Prefabs/MapObjects/PhoneBooth");
            Interact();
            // Calling locks the booth's second operation, the manhole.
            Assert.True(booth.SecondOperation.IsLocked);
            HonkLimousine limousine = booth.Limousine;
            Assert.True(limousine.IsLocked);
            // The arrival clip ends within 30 steps.
            Step(30);
            Assert.False(limousine.IsLocked);
            MovePlayerTo(limousine);
            Interact();
            Assert.Equal(StageNames.HonkCar, GameApp.data.stage.CurrentStageName);
        }
        // Uncle Max's delivery shows the dish it picked (by the chapter's tier, kept in GamePrefs) when the player
        // comes; eating it heals (the Cooking_Heal buff), keeps the dish's buffs for the run, may raise the risk
        // (here always) and forgets the dish.
        [Fact]
        public void UncleMaxDeliveryFeedsThePlayer()
        {
            Enter("Prefabs/MapObjects/UncleMaxDelivery");
            // This chapter's tier is 2.
            Assert.Equal(2, GamePrefs.GetInt("DeliveryCookingTier"));
            // Read before eating, since eating forgets the dish.
            int buff = GamePrefs.GetInt("DeliveryCookingBuff_0");
            // Listening starts before the interaction so the Cooking_Heal event is caught.
            List<int> buffs = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED);
            Player.MyVital.health.SetCurrentValue(40);

            Interact();
            Assert.Contains((int)BuffNames.Cooking_Heal, buffs);
            Step(5);
            Assert.True(Player.MyVital.CurrentHealth > 40);
            Assert.True(GameApp.data.cooking.Buffs.ContainsKey(buff));
            Assert.Equal(1, GameApp.data.stage.RiskLevel);
            Assert.False(GamePrefs.HasKey("DeliveryCookingTier"));
        }
        // A moving platform goes back and forth between its waypoints and carries the player standing on it.
        [Fact]
        public void MovingPlatformCarriesThePlayer()
        {
            PlatformController platform = Enter<PlatformController>("Prefabs/MapObjects/MovingPlatform");
            // Four legs of 30 steps each: every leg moves the platform more than 0.5, and the
            // player stays within 0.1 of it.
            for (int i = 0; i < 4; i++)
            {
                float from = platform.position.x;
                Step(30);
                Assert.True(Mathf.Abs(platform.position.x - from) > 0.5f);
                Assert.InRange(Player.position.x - platform.position.x, -0.1f, 0.1f);
            }
        }

        // Stage_01_02's moving platform stands where the stage places it ([35, 1.5]) from the stage's first frame
        // (it waits 0.5 s before its first move), then goes between its waypoints from there (4 to the right).
        [Fact]
        public void StagePlatformStandsWhereTheStagePlacesItFromTheStart()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_02);
            PlatformController platform = null;
            // The platform appears only once the stage has loaded; it is looked for every step,
            // for up to 60 steps.
            for (int i = 0; i < 60 && platform == null; i++)
            {
                Step(1);
                platform = Object.FindObjectOfType<PlatformController>();
            }
            for (int i = 0; i < 90; i++)
            {
                // It starts at 35 and goes 4 to the right, so it stays in [35, 39] at a constant
                // 1.5 height, checked to 3 decimals.
                Assert.InRange(platform.position.x, 35f, 39f);
                Assert.Equal(1.5f, platform.position.y, 3);
                Step(1);
            }
        }
    }
}
