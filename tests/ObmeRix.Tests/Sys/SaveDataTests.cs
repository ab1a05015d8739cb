/*
 * Three tests of the save system: a full round trip through GameApp.SaveGameData and
 * GameApp.Initialize, the backup file written on the third Save, and both refusal of an unreadable
 * file and migration of an old version. Each test changes GameApp.data and saves it. It then reads
 * the save back either by reinitializing GameApp or with a separate GameDataManager that loads a
 * save path.
 */
using System.IO;
using Newtonsoft.Json;
using ObmeRix.Data.Game;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class SaveDataTests : GameTest
    {
        // A saved game with cores, weapon passives and affinity loads back equal (at the game's start).
        [Fact]
        public void SavedGameWithCoresWeaponPassivesAndAffinityLoadsBackEqual()
        {
            GameData data = GameApp.data;
            // Adding the same core twice sums its levels: 2 then 1 gives the level 3 checked after
            // loading.
            data.core.Add(CoreNames.ElectricWeapon_A, GradeNames.Rare, 2);
            data.core.Add(CoreNames.ElectricWeapon_A, GradeNames.Rare, 1);
            data.weapon.AddWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.PowerfulStrength);
            // Two adds of one passive give level 2, and SetWeaponPassive then makes it the
            // chainsaw's chosen passive, read back by GetWeaponPassiveName.
            data.weapon.AddWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.PowerfulStrength);
            data.weapon.SetWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.PowerfulStrength);
            // Adding at 1 and then upgrading once gives the affinity 2 asserted below.
            data.affinity.Add(NpcNames.Django, 1);
            data.affinity.Upgrade(NpcNames.Django);
            data.affinity.SetAffinityQuest(BitConvert.Enum32ToInt(NpcNames.Django), 2);
            data.currency.Add(CurrencyNames.Coin, 30);
            GameApp.SaveGameData();

            // Initialize loads the save into a new GameData, which NotSame confirms.
            GameApp.Initialize();

            GameData loaded = GameApp.data;
            Assert.NotSame(data, loaded);
            Assert.Equal(3, loaded.core.Find(CoreNames.ElectricWeapon_A).Level);
            Assert.Equal(CoreTypes.Electric, loaded.core.Find(CoreNames.ElectricWeapon_A).GetCoreType());
            Assert.Equal(2, loaded.weapon.GetWeaponPassiveLevel(WeaponNames.Chainsaw, WeaponPassiveNames.PowerfulStrength));
            Assert.Equal(WeaponPassiveNames.PowerfulStrength, loaded.weapon.GetWeaponPassiveName(WeaponNames.Chainsaw));
            Assert.Equal(2, loaded.affinity.FindAffinity(NpcNames.Django));
            Assert.Equal(2, loaded.affinity.FindAffinityQuest(NpcNames.Django));
            // Comparing the serialized JSON covers every serialized field, not only the ones
            // asserted above.
            Assert.Equal(JsonConvert.SerializeObject(data), JsonConvert.SerializeObject(loaded));
        }

        // The main file is written (encrypted) at every save, the backup (file 2) at every third.
        [Fact]
        public void EveryThirdSaveAlsoWritesTheBackup()
        {
            // Index 1 is the backup path; index 0 is the main file.
            string backupPath = GameDataManager.GetSaveFilePath(1);
            for (int i = 1; i <= 3; i++)
            {
                // The check runs before each save, so the backup must still be missing after the
                // first and second saves.
                Assert.False(File.Exists(backupPath));
                GameApp.data.currency.Add(CurrencyNames.Coin, 1);
                Assert.NotNull(GameApp.dataManager.Save());
            }

            Assert.True(File.Exists(backupPath));
            Assert.DoesNotContain("currency", File.ReadAllText(backupPath));   // AES, not plain JSON
            GameDataManager backup = new GameDataManager();
            Assert.True(backup.LoadAndSetup(backupPath));
            // One coin per save gives 3, so the backup holds the third save's state.
            Assert.Equal(3, backup.Data.currency.Get(CurrencyNames.Coin));
        }

        [Fact]
        public void ABrokenSaveIsRefusedAndAnOldOneIsMigrated()
        {
            string path = GameDataManager.GetSaveFilePath(0);
            File.WriteAllText(path, "not a save");
            using (LogCapture log = new LogCapture())
            {
                // Plain text makes LoadAndSetup return false and log at least one error, which
                // LogCapture collects.
                Assert.False(new GameDataManager().LoadAndSetup(path));
                Assert.NotEmpty(log.Errors);
            }

            // A save of version 90: key bindings, difficulty and clear times are reset, the run is wiped.
            GameData old = GameApp.data;
            // A version below DevVersion makes the next Initialize treat the save as old and
            // migrate it.
            old.version = 90;
            old.input.InputKeyboard.Remove(CommandNames.Jump);
            old.stage.SetDifficulty(3);
            old.statistics.GameElapsedTime = 100f;
            old.statistics.RegisterClearTime(1, 0, 1);
            old.currency.Add(CurrencyNames.Gem, 50);
            old.currency.Add(CurrencyNames.Coin, 5);
            // RunKey is registered as a local key and OptionKey is not; after migration neither is
            // left in PlayerPrefs.
            GamePrefs.SetInt("RunKey", 1);
            GamePrefs.AddLocalKey("RunKey");
            GamePrefs.SetInt("OptionKey", 1);
            GameApp.SaveGameData();

            GameApp.Initialize();

            GameData data = GameApp.data;
            Assert.Equal(GameData.DevVersion, data.version);
            Assert.True(data.input.InputKeyboard.ContainsKey(CommandNames.Jump));
            Assert.Equal(0, data.stage.GetDifficulty());
            Assert.Empty(data.statistics.GameClearTimes);
            Assert.Equal(0, data.currency.Get(CurrencyNames.Gem));
            Assert.Equal(5, data.currency.Get(CurrencyNames.Coin));
            Assert.False(PlayerPrefs.HasKey("RunKey"));
            Assert.False(PlayerPrefs.HasKey("OptionKey"));
            // The migration is saved: the next start finds the new version.
            GameDataManager reloaded = new GameDataManager();
            Assert.True(reloaded.LoadAndSetup(path));
            Assert.Equal(GameData.DevVersion, reloaded.Data.version);
        }
    }
}
