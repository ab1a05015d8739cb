using System.Collections.Generic;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class AmmoTests : CombatTest
    {
        // With the gun (the armory's weapon change respawns the player as Kill_Gun) each shot takes one of its
        // 3 loaded ammos; the last one starts the 1 s reload, during which the attack key fires nothing; then
        // "Reload" floats and the gun fires again.
        [Fact]
        public void GunFiresItsMagazineThenReloadsBeforeFiringAgain()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Gun);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Gun);
            // The weapon change takes effect only by respawning the player; the steps let the new
            // Kill_Gun character appear.
            Object.FindObjectOfType<PlayerCharacterSpawner>().ChangePlayerCharacterWithWeapon();
            Step(5);
            Assert.Equal("Kill_Gun(Clone)", Player.name);
            // No shot is fired until the Equip clip has ended.
            StepWhile(120, () => IsPlaying(Player, "Equip"));
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 3f);
            monster.MyVital.health.SetMaxAndCurrentValue(100);
            // Critical chance multiplied by 0, so every shot deals its base damage: 5, 8, then 5.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            // One attack-animation start per shot fired, so the count shows whether a press became
            // a shot.
            List<int> shots = Listen<int>(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_START);

            // GunFire (5) and GunPowerFire (8), then the combo starts over.
            for (int shot = 0; shot < 3; shot++)
            {
                Assert.False(Player.ammoSystem.CheckReloading(CharacterAttackTypes.Attack));
                PlayerAttack();
                Step(20);
            }
            Assert.Equal(3, shots.Count);
            // 100 - 5 - 8 - 5 = 82: the third shot is GunFire again.
            Assert.Equal(100 - 5 - 8 - 5, monster.MyVital.CurrentHealth);
            Assert.True(Player.ammoSystem.CheckReloading(CharacterAttackTypes.Attack));

            // This press falls inside the reload, so the count stays at 3.
            PressAttack();
            Step(5);
            Assert.Equal(3, shots.Count);

            // By now the 1 s reload begun at the third shot has ended.
            Step(40);
            Assert.False(Player.ammoSystem.CheckReloading(CharacterAttackTypes.Attack));
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), text => text.ContentText != null && text.ContentText.GetContent() == "Reload");
            PlayerAttack();
            Assert.Equal(4, shots.Count);
        }
    }
}
