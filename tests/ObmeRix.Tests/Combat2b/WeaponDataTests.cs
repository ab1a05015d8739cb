using System.Collections.Generic;
using ObmeRix;
using ObmeRix.Data;
using Xunit;

namespace ObmeRix.Tests
{
    // The weapon inventory and the enhance offers (jobs-combat2 J).
    public class WeaponDataTests : Combat2bTest
    {
        // J56: a weapon joins the inventory with its weapon passives; Hank offers the enhances of the current weapon:
        // those the player has, then others of the weapon that are not blocked nor incompatible with what is had.
        [Fact]
        public void EnhanceOffersAreTheWeaponsEnhancesLessBlockedAndIncompatibleOnes()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Chainsaw);
            Assert.True(GameApp.data.weapon.ContainsWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.CriticalChain));
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Chainsaw);
            Assert.Equal(WeaponNames.Chainsaw, GameApp.data.weapon.CurrentWeaponName);
            GameApp.data.enhance.Add(BitConvert.Enum32ToInt(EnhanceNames.ChainGrinder));

            List<EnhanceNames> mine = WeaponNames.Chainsaw.GetUpgradableMyEnhances();
            EnhanceNames[] offered = WeaponNames.Chainsaw.GetUpgradableNotMyEnhances(mine.ToArray());

            Assert.Equal(new[] { EnhanceNames.ChainGrinder }, mine);
            Assert.Equal(new[] { EnhanceNames.ChainRake }, offered);
        }
    }
}
