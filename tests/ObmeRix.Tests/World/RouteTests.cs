using System.Linq;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace ObmeRix.Tests
{
    // The route a new game takes through the stage data (Tutorial_Prison to the hub HankRoom, the bar, the
    // armory, chapter 1 to its boss, the aircraft, the final boss and the ending's credits), the NPCs and map objects
    // standing in its stages, and the final death that sends the player back where the run's removal names.
    public class RouteTests : WorldTest
    {
        // The confirm key types the talk box's line out, then closes it.
        static void CloseTalkBox()
        {
            Press(KeyCode.Return);
            Press(KeyCode.Return);
        }

        // The way on of the stage the player is in (its elevator or the armory's sortie port), operated with the
        // interaction key; returns the next stage once its player can play.
        StageNames GoOn()
        {
            StageSystem stage = Object.FindObjectOfType<StageSystem>();
            // The cast to MapObject gives ?? one type for both searches; the elevator is used
            // first and the sortie port only when there is none.
            MapObject way = (MapObject)Object.FindObjectOfType<Elevator>() ?? Object.FindObjectOfType<ArmoryPort>();
            MovePlayerTo(way);
            Interact();
            // The loop runs until the old StageSystem is gone, a player exists and his input is
            // free, for at most 600 frames.
            for (int i = 0; i < 600 && (stage != null || Player == null || GameOption.IsLockCharacterInput); i++) Step(1);
            return Object.FindObjectOfType<StageSystem>().StageName;
        }

        // A new game starts in Tutorial_Prison; each stage's way on leads along the stage data through the prologue to
        // the hub, the bar, the armory and from its sortie port into chapter 1.
        [Fact]
        public void ANewGameGoesThroughTheHubIntoChapterOne()
        {
            LoadGameMain();
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++) Step(1);
            Assert.Equal(StageNames.Tutorial_Prison, Object.FindObjectOfType<StageSystem>().StageName);

            Assert.Equal(StageNames.Tutorial_PrisonWeapon, GoOn());
            Assert.Equal(StageNames.Tutorial_Esperanza, GoOn());
            Assert.Equal(StageNames.HankRoom, GoOn());
            Assert.Equal(StageNames.JazzBar, GoOn());
            Assert.Equal(StageNames.Armory, GoOn());
            Assert.Equal(StageNames.Stage_01_01, GoOn());
            // Entering chapter 1 from the sortie port completes its tutorial.
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.EnterChapter1));
        }

        // After chapter 1's boss, taking a core at a reward showcase brings the aircraft down: Armstrong's talk (set up as
        // the player passed it in the boss's arena) flies the player to the Aircraft (the boss stage leads there), where his talk unlocks the teleporter to the final
        // boss, Stage_04_FinalBoss.
        [Fact]
        public void AfterTheBossTheAircraftFliesOnToTheFinalBoss()
        {
            EnterStage(StageNames.Stage_01_Boss);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            // The boss is killed only once it can take damage, after its entrance.
            for (int i = 0; i < 600 && !boss.MyVital.TryDamage(); i++) Step(1);
            boss.MyVital.Suicide(Player);
            // Three hundred frames let the battle end and the rewards appear.
            Step(300);
            // Where the boss fell the aircraft waits, unseen; then back to a reward showcase.
            MovePlayerTo(Object.FindObjectOfType<AircraftInStage>());
            MovePlayerTo(Object.FindObjectOfType<CoreShowcase>());
            Interact();
            Step(15);
            // Return takes the focused core, which brings the aircraft down.
            Press(KeyCode.Return);
            for (int i = 0; i < 600 && UITalkBoxManager.Instance.Talkbox == null; i++) Step(1);
            Assert.Equal("Armstrong", UITalkBoxManager.Instance.Talkbox.Portrait.NameText.GetContent());
            // (The aircraft moves on when its talk closes after its spawn clip.)
            Step(60);
            CloseTalkBox();
            // The Aircraft stage counts as loaded once its Armstrong is found.
            for (int i = 0; i < 600 && Object.FindObjectOfType<ArmstrongInAircraft>() == null; i++) Step(1);
            Assert.Equal(StageNames.Aircraft, GameApp.data.stage.CurrentStageName);
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++) Step(1);

            MovePlayerTo(Object.FindObjectOfType<ArmstrongInAircraft>());
            Talk();
            CloseTalkBox();
            Step(70);
            // The aircraft's port opens at the first press, its teleporter goes at the second.
            MovePlayerTo(Object.FindObjectOfType<StageTeleport>());
            Interact();
            Step(120);
            Interact();
            for (int i = 0; i < 600 && Object.FindObjectOfType<StageSystem>().StageName != StageNames.Stage_04_FinalBoss; i++) Step(1);
            Assert.Equal(StageNames.Stage_04_FinalBoss, Object.FindObjectOfType<StageSystem>().StageName);
        }

        // The final boss's battle starts as the player comes; once his attacks have brought the boss down, the
        // game is cleared: the run's data is removed (its gems, its time), the clear time is kept and the next assault
        // level opens; the credits of Ending roll and the game goes on to the hub.
        [Fact]
        public void WinningTheFinalBossClearsTheGame()
        {
            CompleteThePrologue();
            // The 50 gems stay through the boss's death and are removed only with the run's data
            // at Ending.
            Gems = 50;
            EnterStage(StageNames.Stage_04_FinalBoss);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            for (int i = 0; i < 200 && !boss.IsDied; i++)
            {
                // One attack every 8 frames, at most 200 attacks, until the boss dies.
                Press(KeyCode.X);
                Step(8);
            }
            Assert.True(boss.IsDied);
            Assert.Equal(50, Gems);

            for (int i = 0; i < 600 && Object.FindObjectOfType<StageSystem>().StageName != StageNames.Ending; i++) Step(1);
            Assert.Equal(StageNames.Ending, Object.FindObjectOfType<StageSystem>().StageName);
            Assert.Equal(0, Gems);
            Assert.Equal(0f, GameApp.data.statistics.GetGameElaspedTime());
            GameClearStatistic clear = Assert.Single(GameApp.data.statistics.GameClearTimes);
            Assert.Equal(GameDefine.DEFAULT_LAST_STAGE, clear.ClearStageTID);
            // The clear is at difficulty 0, and the next level, 1, opens.
            Assert.Equal(0, clear.Difficulty);
            Assert.True(clear.ClearTime > 0f);
            Assert.True(GameApp.data.stage.CheckClearedStage(GameDefine.DEFAULT_LAST_STAGE));
            Assert.Equal(1, GameApp.data.stage.GetMaxDifficulty());

            // The credits get up to 1200 frames to scroll and hand the game on to the hub.
            for (int i = 0; i < 1200 && GameApp.data.stage.CurrentStageName == StageNames.Ending; i++) Step(1);
            Assert.Equal(StageNames.HankRoom, GameApp.data.stage.CurrentStageName);
        }

        // The player, with the prologue's tutorials done, waits in the prison launcher's line of fire until he dies; his
        // Dead state despawns him, and the game loads GameMain again at the hub, the stage the run's removal names.
        [Fact]
        public void TheFinalDeathReturnsToTheStageTheRunsRemovalNames()
        {
            // With the prologue done, the run's removal names the hub rather than the prison.
            CompleteThePrologue();
            EnterStage(StageNames.Tutorial_PrisonWeapon);
            PlayerCharacter player = Player;

            // Up to 3000 frames are allowed for the launcher to kill the player.
            for (int i = 0; i < 3000 && !player.IsDied; i++) Step(1);
            Assert.True(player.IsDied);
            // The loop waits for a new player object, not the dead one.
            for (int i = 0; i < 600 && (Player == null || Player == player); i++) Step(1);

            Assert.Equal(GameApp.GAME_MAIN_SCENE_NAME, SceneManager.GetActiveScene().name);
            Assert.Equal(StageNames.HankRoom, GameApp.data.stage.CurrentStageName);
            Assert.Equal(StageNames.HankRoom, Object.FindObjectOfType<StageSystem>().StageName);
            // The new run starts the player at 100 health.
            Assert.Equal(100, Player.MyVital.CurrentHealth);
        }

        // Tutorial_Esperanza: arriving completes the Electra office; walking on to Electra opens her talk, whose closing
        // reports the escape, so from now on the run's removal names the hub.
        [Fact]
        public void ElectraTakesTheEscapeReportInEsperanza()
        {
            EnterStage(StageNames.Tutorial_Esperanza);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.ElectraOffice));

            Input.SetKey(KeyCode.RightArrow, true);
            // Right is held until a talk box opens, for at most 300 frames.
            for (int i = 0; i < 300 && UITalkBoxManager.Instance.Talkbox == null; i++) Step(1);
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.Equal("Electra", UITalkBoxManager.Instance.Talkbox.Portrait.NameText.GetContent());
            CloseTalkBox();

            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.MeetElectra));
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.ReportEscape));
        }

        // The route's last stage, Ending, rolls the credits (the in-game canvas's credit prefab); once they have
        // scrolled by, they move the game on to the hub.
        [Fact]
        public void TheEndingRollsTheCreditsAndGoesBackToTheHub()
        {
            EnterStage(StageNames.Ending);
            CreditController credits = Object.FindObjectOfType<IngameCanvas>().CreditGroup.GetComponentInChildren<CreditController>();
            Assert.NotNull(credits);

            for (int i = 0; i < 1200 && GameApp.data.stage.CurrentStageName == StageNames.Ending; i++) Step(1);
            Assert.Equal(StageNames.HankRoom, GameApp.data.stage.CurrentStageName);
            // A few frames after the hub loads, the credits are gone.
            Step(5);
            Assert.Null(Object.FindObjectOfType<CreditController>());
        }

        // Sophia, in her laboratory, talks as the player comes; her closing fills her shelf with three risk gears, and
        // one of them is bought at its price in coins, less her discount for each affinity point past the first.
        [Fact]
        public void SophiaFillsHerShelfWithRiskGears()
        {
            // Affinity 2 is one point past the first, so one discount applies; 15 - 7 = 8 coins
            // are paid.
            GameApp.data.affinity.Add(NpcNames.Sophia, 2);
            Coins = 15;
            EnterStage(StageNames.SophiaLaboratory);
            Assert.True(UITalkBoxManager.Instance.Talkbox.IsOpened);
            CloseTalkBox();
            Step(90);

            ShopGear[] gears = Object.FindObjectOfType<Sophia>().LinkedShopGearGroup.Gears;
            Assert.All(gears, g => Assert.Equal(GearTypes.Risk, JsonDataManager.FindGearDataClone(g.GearName).Type));
            Assert.Equal(3, gears.Select(g => g.GearName).Distinct().Count());
            MovePlayerTo(gears[0]);
            Interact();
            Assert.Equal(1, GameApp.data.gear.Find(gears[0].GearName).Level);
            Assert.Equal(7, Coins);
        }

        // Honk, in his car, fills his shelf as his greeting closes; a gear is paid in coins less 15 % for each affinity
        // point, and his restock (E at him) costs 5 coins more each time: the one the coins can't pay is refused.
        [Fact]
        public void HonkSellsHisGearsForCoinsAndRaisesHisRestock()
        {
            // Affinity 2 takes 2 × 15 % = 30 % off: a gear of 10 costs 7, so 20 coins become 13.
            GameApp.data.affinity.Add(NpcNames.Honk, 2);
            Coins = 20;
            EnterStage(StageNames.HonkCar);
            CloseTalkBox();
            Step(90);

            Honk honk = Object.FindObjectOfType<Honk>();
            ShopGear gear = honk.LinkedShopGearGroup.Gears[0];
            MovePlayerTo(gear);
            Interact();
            Assert.Equal(1, GameApp.data.gear.Find(gear.GearName).Level);
            Assert.Equal(13, Coins);
            MovePlayerTo(honk);
            // The first restock costs 5 (13 → 8); the next costs 10, more than the 8 left, so it
            // is refused.
            Interact();
            Assert.Equal(8, Coins);
            Step(100);
            Interact();
            Assert.Equal(8, Coins);
        }

        // In Stage_01_01, once Sophia's affinity is bought, the phone booth's second operation (the talk key) opens the
        // manhole, which leads down to Sophia's laboratory.
        [Fact]
        public void ThePhoneBoothsManholeLeadsToSophiasLaboratory()
        {
            // One Sophia affinity point is enough for the phone booth to open the manhole.
            GameApp.data.affinity.Add(NpcNames.Sophia, 1);
            EnterStage(StageNames.Stage_01_01);
            MovePlayerTo(Object.FindObjectOfType<PhoneBooth>());
            // Talk is the booth's second operation, which opens the manhole.
            Talk();

            for (int i = 0; i < 120 && Object.FindObjectOfType<Sophia>() == null; i++) Step(1);
            Assert.Equal(StageNames.SophiaLaboratory, Object.FindObjectOfType<StageSystem>().StageName);
        }

        // Randolph outside (the chapter stage's outside-NPC manager brings him once his affinity is bought): his first
        // talk lays out one elixir per affinity point, a normal, a rare and an epic one, each paid in chips.
        [Fact]
        public void RandolphOutsideLaysOutAnElixirPerAffinityPoint()
        {
            GameApp.data.affinity.Add(NpcNames.Randolph, 3);
            // The pref makes the outside-NPC manager bring Randolph to this stage.
            GamePrefs.SetInt("OutsideNPC", (int)NpcNames.Randolph);
            EnterStage(StageNames.Stage_01_01);
            RandolphOutside randolph = Object.FindObjectOfType<RandolphOutside>();
            MovePlayerTo(randolph);
            Talk();
            CloseTalkBox();
            Step(90);

            GearData[] elixirs = randolph.LinkedShopGearGroup.Gears.Select(g => JsonDataManager.FindGearDataClone(g.GearName)).ToArray();
            Assert.All(elixirs, g => Assert.Equal(GearTypes.Elixir, g.Type));
            Assert.Equal(new[] { GradeNames.Normal, GradeNames.Rare, GradeNames.Epic }, elixirs.Select(g => g.Grade));

            // An elixir is paid in chips, and his gear tells him of the purchase (his shelf stays closed when the stage
            // loads again); the next one, a chip short, is refused.
            Chips = 11;
            ShopGear[] gears = randolph.LinkedShopGearGroup.Gears;
            MovePlayerTo(gears[0]);
            Assert.False(GamePrefs.GetBool("Randolph_Elixires_Purchased"));
            Interact();
            Assert.Equal(5, Chips);
            Assert.True(GameApp.data.gear.ContainsKey(gears[0].GearName));
            Assert.True(GamePrefs.GetBool("Randolph_Elixires_Purchased"));
            MovePlayerTo(gears[1]);
            Interact();
            Assert.Equal(5, Chips);
            Assert.False(GameApp.data.gear.ContainsKey(gears[1].GearName));
        }

        // In MeetingPlace, Indi Jones shows his mystery dice once met; rolling it adds a buff gear and a debuff gear.
        [Fact]
        public void IndiJonesDiceAddsABuffAndADebuffGear()
        {
            EnterStage(StageNames.MeetingPlace);
            IndiJones indi = Object.FindObjectOfType<IndiJones>();
            // The dice is hidden until Indi Jones has been met.
            Assert.False(indi.Dice.ActiveSelf);
            MovePlayerTo(indi);
            Talk();
            CloseTalkBox();
            Step(70);
            Assert.True(indi.Dice.ActiveSelf);

            MovePlayerTo(indi.Dice);
            Interact();
            Assert.True(indi.Dice.IsOperated);
            GearTypes[] types = GameApp.data.gear.Keys.Select(k => JsonDataManager.FindGearDataClone(k).Type).ToArray();
            // The types are sorted, so exactly one buff gear and one debuff gear are expected, in
            // either order.
            Assert.Equal(new[] { GearTypes.DiceBuff, GearTypes.DiceDebuff }, types.OrderBy(t => t));
        }
    }
}
