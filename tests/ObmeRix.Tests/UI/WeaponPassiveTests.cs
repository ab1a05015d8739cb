using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class WeaponPassiveTests : UITest
    {
        // The armory locker of the weapon in hand opens the weapon passive dialog, which equips the selected
        // passive on open; Down and Return equip another; Right then Return buys its next level for coins (the card shows
        // it); a level past the passive's last, or one the coins can't pay, is refused. Escape closes it and frees the player.
        [Fact]
        public void ArmoryLockerEquipsAndUpgradesTheWeaponPassive()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Gun);
            GameApp.data.weapon.SetWeapon(WeaponNames.Gun);
            // 25 coins pay two levels of 10: Lv.2 leaves 15 and Lv.3 leaves 5.
            Coins = 25;
            EnterStage(StageNames.Armory);
            MovePlayerTo(Find<ArmoryLocker>());
            Interact();
            DialogSelectWeaponPassive dialog = Assert.IsType<DialogSelectWeaponPassive>(Opened);
            // Opening the dialog equips the selected passive, the first one, before any key is
            // pressed.
            Assert.Equal(WeaponPassiveNames.BrutalShooting, GameApp.data.weapon.CurrentWeaponPassiveName);
            Step(15);

            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.Equal(WeaponPassiveNames.CalmShooting, GameApp.data.weapon.CurrentWeaponPassiveName);

            // Right moves focus to the price button, so the next Returns buy levels instead of
            // equipping.
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Assert.Equal(2, GameApp.data.weapon.GetWeaponPassiveLevel(WeaponNames.Gun, WeaponPassiveNames.CalmShooting));
            Assert.Equal(15, Coins);
            Assert.Equal("15", dialog.Currency.Text.GetContent());
            Press(KeyCode.Return);
            Assert.Equal(3, GameApp.data.weapon.GetWeaponPassiveLevel(WeaponNames.Gun, WeaponPassiveNames.CalmShooting));
            // Lv.3 is Calm Shooting's last level, so this Return takes no coins and adds no level.
            Press(KeyCode.Return);
            Assert.Equal(3, GameApp.data.weapon.GetWeaponPassiveLevel(WeaponNames.Gun, WeaponPassiveNames.CalmShooting));
            Assert.Equal(5, Coins);
            UCWeaponPassiveCandidateCard calm = dialog.WeaponPassiveCandidates[1];
            Assert.Equal("Calm Shooting <color=#FFB400>Lv.3</color>", calm.NameText.GetContent());
            Assert.Equal("<color=#FFB400>Lv.Max</color>", calm.PriceButton.PriceText.GetContent());

            // Focus stays on the price column, so Return asks for Chasing's next level; with 5
            // coins it stays at 1.
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.Equal(1, GameApp.data.weapon.GetWeaponPassiveLevel(WeaponNames.Gun, WeaponPassiveNames.Chasing));
            Assert.Equal(5, Coins);

            Press(KeyCode.Escape);
            Assert.Null(Opened);
            Assert.False(GameOption.IsLockCharacterInput);
        }
    }
}
