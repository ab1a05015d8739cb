using System.Linq;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ObmeRix.Tests
{
    public class HUDTests : UITest
    {
        // The HUD bars bind to the spawned player's health and mana; falling out of the world empties the
        // health bar, and the screen flashes.
        [Fact]
        public void HealthBarFollowsThePlayerAndTheScreenFlashesOnDeath()
        {
            Enter();
            HUDPlayerHealthProgressBar health = Find<HUDPlayerHealthProgressBar>();
            HUDPlayerManaProgressBar mana = Find<HUDPlayerManaProgressBar>();
            Assert.Equal(1f, health.FillAmount);
            Assert.Equal(Player.MyVital.CurrentHealth.ToString(), health.ValueText.GetContent());
            Assert.Equal(Player.MyVital.MaxHealth.ToString(), health.MaxValueText.GetContent());
            Assert.Equal(Player.MyVital.MaxMana.ToString(), mana.MaxValueText.GetContent());
            // The flash Animator stays disabled until the player dies.
            Animator flash = Find<UIPlayerVFX>().GetComponent<Animator>();
            Assert.False(flash.enabled);

            // Below the physics floor the player falls out of the world and dies.
            Player.position = new Vector3(0f, GameDefine.DEFAULT_PHYSICS_MIN_POSITION_Y - 1f, 0f);
            Step(60);
            Assert.Equal(0f, health.FillAmount);
            Assert.Equal("0", health.ValueText.GetContent());
            Assert.True(flash.enabled);
            Assert.True(flash.GetCurrentAnimatorStateInfo(0).IsName("Damage"));
        }

        // The Aircraft starts with one of the loading tips on screen, its title and text from its strings; the
        // hub starts with none.
        [Fact]
        public void TheAircraftStartsWithALoadingTip()
        {
            EnterStage(StageNames.HankRoom);
            // The hub is HankRoom, which shows no tip.
            Assert.Empty(Object.FindObjectsOfType<LoadingTip>());

            EnterStage(StageNames.Aircraft);
            LoadingTip tip = Assert.Single(Object.FindObjectsOfType<LoadingTip>());
            // The tip's Index picks both its title key and its text key.
            Assert.Equal(JsonDataManager.FindStringClone("Loading_Title" + tip.Index), tip.TipTitleText.GetContent());
            Assert.Equal(JsonDataManager.FindStringClone("Loading_Description" + tip.Index), tip.TipDescText.GetContent());
            Assert.NotEmpty(tip.TipDescText.GetContent());
        }

        // A stage with a fade duration starts behind a black curtain that clears over that time.
        [Fact]
        public void StageStartFadesInFromBlack()
        {
            // Loading the main scene directly starts a stage with its fade.
            SceneManager.LoadScene(GameApp.GAME_MAIN_SCENE_NAME);
            Step(5);
            Image curtain = UICinematicManager.Instance.Fade.CurtainImage.Image;
            Assert.Equal(Color.black.r, curtain.color.r);
            // Nearly opaque black a few frames in; fully clear by 70 frames.
            Assert.True(curtain.color.a > 0.8f);
            Step(65);
            Assert.Equal(0f, curtain.color.a, 2);
        }

        // In battle the risk timer counts on from the run's elapsed time; its last seconds show a warning notice,
        // then the risk level rises: the notice of the new risk trait shows and the level's icon lights.
        [Fact]
        public void RiskTimerWarnsThenRaisesTheRiskLevel()
        {
            // 55 seconds of elapsed time put the run near the risk timer's end, so the warning
            // shows as the battle starts.
            GameApp.data.stage.ElapsedTime = 55f;
            EnterStage(StageNames.Stage_01_01);
            OperatePort();
            UIGameNotice notice = UIGameNotice.Instance;
            Assert.StartsWith("Risk level rises in ", notice.NoticeText.GetContent());
            Assert.Equal(0, GameApp.data.stage.RiskLevel);

            // 300 frames are enough for the timer to run out and the risk level to rise.
            Step(300);
            Assert.Equal(1, GameApp.data.stage.RiskLevel);
            LevelData trait = GameApp.data.stage.FindCurrentRiskTrait();
            Assert.Equal(StringGetter.GetRiskTraitName(JsonDataManager.FindRiskTraitDataClone(trait.TID).Name), Find<DangerNotice>().NameText.GetContent());
            UIDangerLevelIcon[] icons = Find<UIDangerLevelIconGroup>().Icons;
            // Only the lit level's icon shows a different sprite than the next one.
            Assert.NotEqual(icons[0].ActivedIconImage.Image.sprite, icons[1].ActivedIconImage.Image.sprite);
        }

        // The sub-weapon slot shows its mana cost, covered while the player's mana can't pay it; recovered mana
        // uncovers it, and the sub-weapon key spends it and covers the slot again. (The cooldown starts with the
        // attack's clip, which nothing plays here.)
        [Fact]
        public void SubWeaponSlotShowsItsManaCostAndCover()
        {
            Enter();
            HUDPlayerAttackItem slot = Object.FindObjectsOfType<HUDPlayerAttack>().Single(h => h.AttackType == PlayerAttackTypes.SubWeapon).Item;
            int cost = Player.attackSystem.GetAttackEntity(CharacterAttackTypes.SubWeapon).GetManaCost();
            Assert.True(cost > 0);
            Assert.Equal(cost.ToString(), slot.ManaCostText.GetContent());
            // The player starts with too little mana for the cost, so the slot begins covered.
            Assert.True(slot.CoverImage.ActiveSelf);

            // Recovering exactly the cost is enough to uncover the slot.
            Player.MyVital.mana.Recovery(cost);
            Assert.False(slot.CoverImage.ActiveSelf);
            // A is the sub-weapon key; the cast spends all the recovered mana, leaving 0.
            Press(KeyCode.A, 5);
            Assert.Equal(0, Player.MyVital.CurrentMana);
            Assert.True(slot.CoverImage.ActiveSelf);
        }

        // The EXP gauge shows the character's level and experience of the run when the HUD comes up.
        [Fact]
        public void ExpGaugeShowsTheLevelAndExperience()
        {
            // Set before Enter, since the gauge reads them when the HUD comes up.
            GameApp.data.character.Level = 2;
            GameApp.data.character.ExperiencePoint = 30;
            Enter();
            UIProgressBar exp = Find<UCCharacterExpGauge>().ProgressBarEXP;
            Assert.Equal("LEVEL 2", exp.LevelTextPro.GetContent());
            Assert.Equal("30", exp.ValueText.GetContent());
            Assert.Equal(GameApp.data.character.GetMaxEXP(2).ToString(), exp.MaxValueText.GetContent());
            Assert.Equal(GameApp.data.character.GetEXPRate(), exp.FillAmount, 3);
        }

        // The currencies show when the stage starts and follow every change of the player's wallet.
        [Fact]
        public void CurrencyHUDFollowsTheWallet()
        {
            Enter();
            HUDCurrency hud = Find<HUDCurrency>();
            UCCurrency[] currencies = hud.GetComponentsInChildren<UCCurrency>();
            // Five currencies, Gem among them.
            Assert.Equal(5, currencies.Length);
            UCCurrency gem = currencies.Single(c => c.Name == CurrencyNames.Gem);
            Assert.Equal("0", gem.Text.GetContent());

            // The text changes with no frame stepped: the HUD follows each Add and Use as it
            // happens.
            GameApp.data.currency.Add(CurrencyNames.Gem, 30);
            Assert.Equal("30", gem.Text.GetContent());
            GameApp.data.currency.Use(CurrencyNames.Gem, 12);
            Assert.Equal("18", gem.Text.GetContent());
        }

        static string[] Missions()
        {
            return Find<HUDMission>().GetComponentsInChildren<UCMissionText>().Select(m => m.Text.GetContent()).ToArray();
        }

        // The stage's name shows when it starts, with the mission to operate its port; operating it ticks that
        // mission off (gone a second later) and shows the battle's; the last monster's death ends that one too.
        [Fact]
        public void StageNameAndMissionsShow()
        {
            EnterStage(StageNames.Stage_01_01);
            Assert.Equal("Stage 01 01", Find<UIStageName>().StageNameText.GetContent());
            Assert.Equal(new[] { "Operate Port" }, Missions());

            OperatePort();
            Step(10);
            Assert.Equal(new[] { "Kill All Monsters" }, Missions());
            KillWaves(2);
            // Killing both waves ends the battle, which clears the last mission.
            Assert.True(GameApp.data.progress.IsBattleEnd);
            Assert.Empty(Missions());
        }
    }
}
