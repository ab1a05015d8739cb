using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObmeRix;
using ObmeRix.Data;
using Xunit;

namespace ObmeRix.Tests
{
    // The weapon inventory and the enhance offers (jobs-combat2 J).
    public class WeaponDataTests : Combat2bTest
    {
        // A weapon joins the inventory with its weapon passives; Hank offers the enhances of the current weapon:
        // those the player has, then others of the weapon that are not blocked nor incompatible with what is had.
        // The rules are read on rows of the test's own: TopBlade blocked, ChainGrinder incompatible with Riptide.
        [Fact]
        public void EnhanceOffersAreTheWeaponsEnhancesLessBlockedAndIncompatibleOnes()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Chainsaw);
            Assert.True(GameApp.data.weapon.ContainsWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.CriticalChain));
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Chainsaw);
            Assert.Equal(WeaponNames.Chainsaw, GameApp.data.weapon.CurrentWeaponName);
            // The enhance is stored by its int.
            GameApp.data.enhance.Add(BitConvert.Enum32ToInt(EnhanceNames.ChainGrinder));

            WeaponEnhanceData topBlade = LoadedRow(EnhanceNames.TopBlade);
            WeaponEnhanceData riptide = LoadedRow(EnhanceNames.Riptide);
            WeaponEnhanceData chainGrinder = LoadedRow(EnhanceNames.ChainGrinder);
            // The originals are kept for the finally block: these are the loaded table's own rows,
            // and the changes must not reach later tests.
            EnhanceNames[] riptideIncompatible = riptide.Incompatible;
            EnhanceNames[] chainGrinderIncompatible = chainGrinder.Incompatible;
            bool topBladeIsBlock = topBlade.IsBlock;
            topBlade.IsBlock = true;
            // Riptide keeps only a single default entry, so only ChainGrinder's rule decides their
            // incompatibility.
            riptide.Incompatible = new EnhanceNames[1];
            chainGrinder.Incompatible = new[] { EnhanceNames.Riptide };
            try
            {
                List<EnhanceNames> mine = WeaponNames.Chainsaw.GetUpgradableMyEnhances();
                EnhanceNames[] offered = WeaponNames.Chainsaw.GetUpgradableNotMyEnhances(mine.ToArray());

                // Held: only ChainGrinder. Offered: ChainRake, with TopBlade blocked and Riptide
                // incompatible with ChainGrinder.
                Assert.Equal(new[] { EnhanceNames.ChainGrinder }, mine);
                Assert.Equal(new[] { EnhanceNames.ChainRake }, offered);
            }
            finally
            {
                topBlade.IsBlock = topBladeIsBlock;
                riptide.Incompatible = riptideIncompatible;
                chainGrinder.Incompatible = chainGrinderIncompatible;
            }
        }

        // Hank's dialogs take 3 less the held enhances from the offer: for each weapon the player can hold, whichever of
        // its enhances he holds (never two incompatible ones), the offer fills the three cards, whatever the shuffle.
        [Theory]
        [InlineData(WeaponNames.Blade)]
        [InlineData(WeaponNames.Gun)]
        [InlineData(WeaponNames.Chainsaw)]
        public void EachWeaponsEnhancesFillHanksThreeCards(WeaponNames weaponName)
        {
            EnhanceNames[] enhances = JsonDataManager.FindWeaponDataClone(weaponName).WeaponEnhances;
            // Each bit of held marks one enhance, so every subset is tried: 3 enhances give 1 << 3
            // = 8 subsets.
            for (int held = 0; held < 1 << enhances.Length; held++)
            {
                EnhanceNames[] mine = enhances.Where((e, i) => (held & 1 << i) != 0).ToArray();
                // Subsets that hold an incompatible pair are skipped, since the player cannot hold
                // them.
                if (mine.Any(e => JsonDataManager.FindWeaponEnhanceDataClone(e).Incompatible.Intersect(mine).Any()))
                {
                    continue;
                }

                // The offer is shuffled, so it is drawn 10 times.
                for (int shuffle = 0; shuffle < 10; shuffle++)
                {
                    EnhanceNames[] offered = weaponName.GetUpgradableNotMyEnhances(mine);
                    // On failure the message lists what was held and what was offered.
                    Assert.True(mine.Length + offered.Length >= 3,
                        string.Join(", ", mine) + " held: " + string.Join(", ", offered) + " offered");
                }
            }
        }

        // The row that JsonDataManager loaded and clones (its table is private to it).
        static WeaponEnhanceData LoadedRow(EnhanceNames enhanceName)
        {
            // The private static table is read by its property name; after a rename GetProperty
            // returns null.
            object table = typeof(JsonDataManager).GetProperty("WeaponEnhances", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Find takes the enhance's int.
            return (WeaponEnhanceData)table.GetType().GetMethod("Find").Invoke(table, new object[] { BitConvert.Enum32ToInt(enhanceName) });
        }
    }
}
