using ObmeRix;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §3 (hub, armory and story NPCs) and jobs-combat1 §L (NPCs and map objects).
    public class NPCTests : WorldTest
    {
        // The talk key opens the NPC's talk box (its tutorial line while the tutorial is not done) and holds the
        // player; the confirm key closes it, which completes the NPC's tutorial (saved, TUTORIAL_COMPLETED) and, after the camera's closing cinematic, frees him.
        [Fact]
        public void TalkingToAnNPCCompletesItsTutorial()
        {
            Enter("Prefabs/NPC/Angela");
            var completed = Listen<TutorialNames>(GlobalEventType.TUTORIAL_COMPLETED);

            Talk();
            UITalkBox talkBox = UITalkBoxManager.Instance.Talkbox;
            Assert.True(talkBox.IsOpened);
            Assert.True(GameOption.IsLockCharacterInput);
            Press(KeyCode.Return);
            Assert.Equal("Nice to meet you.", talkBox.TypingText.FullText);
            Press(KeyCode.Return);

            Assert.False(talkBox.IsOpened);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.MeetAngela));
            Assert.Equal(new[] { TutorialNames.MeetAngela }, completed);
            Assert.True(GameOption.IsLockCharacterInput);
            Step(70);
            Assert.False(GameOption.IsLockCharacterInput);
        }

        // Once met, Angela heals a hurt player (more with affinity) and can heal again a second later; a player at
        // full health gets her completed talk instead.
        [Fact]
        public void AngelaHealsAHurtPlayer()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetAngela);
            GameApp.data.affinity.Add(NpcNames.Angela, 2);
            Enter("Prefabs/NPC/Angela");
            Vital vital = Player.MyVital;
            vital.health.SetCurrentValue(10);

            Interact();
            Assert.Equal(10 + 20 + 2 * 10, vital.CurrentHealth);
            Step(2);
            Interact();
            Assert.Equal(50, vital.CurrentHealth);

            Step(60);
            vital.health.SetCurrentValue(vital.MaxHealth);
            Interact();
            Assert.True(UITalkBoxManager.Instance.Talkbox.IsOpened);
        }
        // combat1 L1: once met, Haley offers a drone per affinity point (Rare, then Epic, then Legendary), kept for the
        // stage; buying one ends her shop for the run and shows her own drone.
        [Fact]
        public void HaleySellsDronesByAffinity()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetHaley);
            GameApp.data.affinity.Add(NpcNames.Haley, 2);
            Chips = 150;
            Haley haley = Enter<Haley>("Prefabs/NPC/Haley");
            Step(90);
            ShopGear[] drones = haley.LinkedShopGearGroup.Gears;
            Assert.Equal(GradeNames.Rare, JsonDataManager.FindGearDataClone(drones[0].GearName).Grade);
            Assert.Equal(GradeNames.Epic, JsonDataManager.FindGearDataClone(drones[1].GearName).Grade);
            Assert.Equal(GearNames.None, drones[2].GearName);
            Assert.Equal((int)drones[1].GearName, GamePrefs.GetInt("Haley_Drones2"));

            MovePlayerTo(drones[1]);
            Interact();
            Assert.True(GameApp.data.gear.ContainsKey(drones[1].GearName));
            Assert.Equal(140, Chips);
            Assert.True(GamePrefs.GetBool("Haley_Drones_Purchased"));
            Assert.True(haley.DefaultDroneRenderer.ActiveSelf);
        }
        // The armory locker of a weapon the player lacks is locked: it is bought at its price (owned, unlocked,
        // offered for equipping); one short of coins is refused. A locker of another character is not there.
        [Fact]
        public void ArmoryLockerSellsItsWeapon()
        {
            EnterStage(StageNames.Armory);
            ArmoryLocker locker = Object.FindObjectOfType<ArmoryLocker>();
            MovePlayerTo(locker);
            Assert.True(locker.IsLocked);
            GameApp.data.currency.Set(CurrencyNames.Coin, 19);
            Interact();
            Assert.False(GameApp.data.weapon.ContainsWeapon(WeaponNames.Gun));

            GameApp.data.currency.Set(CurrencyNames.Coin, 100);
            Step(2);
            Interact();
            Assert.True(GameApp.data.weapon.ContainsWeapon(WeaponNames.Gun));
            Assert.Equal(80, GameApp.data.currency.Get(CurrencyNames.Coin));
            Assert.False(locker.IsLocked);
            Assert.Equal("Interaction_Equip", locker.GetComponentInChildren<MapObjectSensor>().InteractionTitle);

            GameApp.data.character.CurrentCharacterTID = (int)CharacterNames.Darcy;
            EnterStage(StageNames.Armory);
            Assert.False(Object.FindObjectOfType<StageSystem>().transform.Find("ArmoryLocker").gameObject.activeSelf);
        }

        // The Armory's locker of an owned weapon equips it, and the Armory's spawner puts the player back as the
        // character holding it (the Equip clip) where he stood, before any stage change.
        [Fact]
        public void ArmoryLockerEquipsItsWeaponOnThePlayer()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Gun);
            EnterStage(StageNames.Armory);
            Assert.Equal("Kill_Blade(Clone)", Player.name);
            MovePlayerTo(Object.FindObjectOfType<ArmoryLocker>());
            int characterCount = CharacterManager.Instance.CharacterCount;
            Interact();
            Step(5);
            Assert.Equal(WeaponNames.Gun, GameApp.data.weapon.CurrentWeaponName);
            Assert.Equal("Kill_Gun(Clone)", Player.name);
            Assert.True(IsPlaying(Player, "Equip"));
            Assert.Equal(4f, Player.position.x, 1);
            Assert.Single(Object.FindObjectsOfType<PlayerCharacter>());
            // The old body leaves the character manager with its despawn.
            Assert.Equal(characterCount, CharacterManager.Instance.CharacterCount);
        }

        // combat1 L4: the weapon locker gives its weapon and equips it at once, lifting the main-weapon deprivation.
        [Fact]
        public void WeaponLockerGivesAndEquipsItsWeapon()
        {
            Enter("Prefabs/MapObjects/WeaponLocker");
            Player.buffSystem.Insert(BuffNames.MainWeaponDeprivation);
            Interact();
            Assert.Equal(WeaponNames.Gun, GameApp.data.weapon.CurrentWeaponName);
            Assert.False(Player.buffSystem.ContainsKey(BuffNames.MainWeaponDeprivation));
        }
        // Back from the cleared mid-boss stage, Armstrong in the aircraft holds the teleporter until he is heard;
        // closing his talk completes its story tutorial and unlocks the teleporter.
        [Fact]
        public void ArmstrongInTheAircraftHoldsTheTeleporterUntilHeard()
        {
            GameApp.data.stage.ClearedStage.Add((int)StageNames.Stage_01_MidBoss);
            GameApp.data.stage.PrevStageTID = (int)StageNames.Stage_01_MidBoss;
            ArmstrongInAircraft armstrong = Enter<ArmstrongInAircraft>("Prefabs/NPC/ArmstrongInAircraft");
            Assert.True(armstrong.LinkedStageTeleport.IsLocked);

            Talk();
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.GetOffAircraft));
            Assert.False(armstrong.LinkedStageTeleport.IsLocked);
        }
        // combat1 L3: an NPC with appearance conditions is gone when the player comes while they fail (no affinity
        // yet), and there once the affinity that meets them is gained.
        [Fact]
        public void NPCAppearsWhenItsConditionsAreMet()
        {
            Assert.False(Enter<NPC>("Prefabs/NPC/Soldier").gameObject.activeSelf);
            GameApp.data.affinity.Add(NpcNames.Soliders, 1);
            Assert.True(Enter<NPC>("Prefabs/NPC/Soldier").gameObject.activeSelf);
        }

        // combat1 L3: walking into an NPC trigger plays its talk controller's talk (the doctor's first words in the
        // prison, with the camera's cinematic) and completes its tutorial on closing; walking in again plays nothing.
        [Fact]
        public void NPCTriggerPlaysItsTalkOnce()
        {
            GameObject talk = Enter("Prefabs/NPC/DoctorInPrisonTalk")[0];
            NPCTrigger trigger = talk.GetComponentInChildren<NPCTrigger>();
            MovePlayerTo(trigger);
            UITalkBox talkBox = UITalkBoxManager.Instance.Talkbox;
            Assert.True(talkBox.IsOpened);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.MeetDoctorInPrison));
            Step(70);

            MovePlayerTo(talk.transform);
            MovePlayerTo(trigger);
            Assert.Null(UITalkBoxManager.Instance.Talkbox);
            Assert.False(GameOption.IsLockCharacterInput);
        }
        // combat1 L2: Honk at the wheel of his car drives the player on to the next stage.
        [Fact]
        public void HonkCarDriverDrivesToTheNextStage()
        {
            Enter("Prefabs/NPC/HonkCarDriver");
            Interact();
            Assert.Equal(StageNames.Tutorial_PrisonWeapon, GameApp.data.stage.CurrentStageName);
        }
    }
}
