using System;
using System.IO;
using ObmeRix.Data;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace ObmeRix.Tests
{
    public class DataTests : GameTest
    {
        // A finder hands out a clone; changing it leaves the table as it was. A missing row is logged
        // and answered with an empty row (None is not looked up).
        [Fact]
        public void FindersHandOutClonesThatLeaveTheTableAsItWas()
        {
            // Each change below is made on a clone; the second read must still show the table's
            // values.
            CoreData core = JsonDataManager.FindCoreDataClone(CoreNames.ElectricWeapon_A);
            core.Type = CoreTypes.Frozen;
            core.EnhancedCores[0] = CoreNames.None;
            WeaponData weapon = JsonDataManager.FindWeaponDataClone(WeaponNames.Blade);
            weapon.Attack[0] = HitmarkNames.None;
            weapon.SkillManaCost = 0;
            GearData[] gears = JsonDataManager.GetAllGearDataClone();
            GearNames firstGear = gears[0].Name;
            gears[0].Name = GearNames.None;
            JsonDataManager.FindStringDataClone("LevelFormat").English = "changed";

            core = JsonDataManager.FindCoreDataClone(CoreNames.ElectricWeapon_A);
            Assert.Equal(CoreTypes.Electric, core.Type);
            Assert.Equal(CoreNames.ElectricWeapon_Enhanced_A2, core.EnhancedCores[0]);
            weapon = JsonDataManager.FindWeaponDataClone(WeaponNames.Blade);
            Assert.Equal(HitmarkNames.BladeAttack1, weapon.Attack[0]);
            Assert.NotEqual(0, weapon.SkillManaCost);
            Assert.Equal(firstGear, JsonDataManager.GetAllGearDataClone()[0].Name);
            // The format string was changed only on a clone, so the level text is unchanged.
            Assert.Equal("Lv.2 > Lv.3", StringGetter.GetLevelNext(2));
            // Trait rows parse their list columns ("Passive_", "Buff_") at load.
            Assert.Equal(new[] { PassiveNames.Evasion }, JsonDataManager.FindCharacterTraitDataClone(TraitNames.Evasion).Passives);
            Assert.Equal(new[] { BuffNames.DeathDefiance }, JsonDataManager.FindRiskTraitDataClone(RiskTraitNames.DeathDefiance).Buffs);

            using (LogCapture log = new LogCapture())
            {
                // None is answered with an empty row and logs nothing.
                Assert.Equal(CoreNames.None, JsonDataManager.FindCoreDataClone(CoreNames.None).Name);
                Assert.Empty(log.Errors);
                // HostilePort has no character row: one error is logged and an empty row comes
                // back.
                Assert.Equal(CharacterNames.None, JsonDataManager.FindCharacterDataClone(CharacterNames.HostilePort).Name);
                Assert.Single(log.Errors);
            }
        }

        // Every asset AssetManager.Load read at the start is found by its name; texts and sprites come by name too.
        [Fact]
        public void TheAssetsLoadedAtTheStartAreFoundByName()
        {
            string[] paths = PathManager.FindAllAssetPath();
            Assert.NotEmpty(paths);
            foreach (string path in paths)
            {
                string name = Path.GetFileName(path);
                string folder = Path.GetFileName(Path.GetDirectoryName(path));
                switch (folder)
                {
                    case "Stage": Assert.NotNull(AssetManager.GetStageAsset(Enum.Parse<StageNames>(name))); break;
                    case "Chapters": Assert.NotNull(AssetManager.GetChapterAsset(Enum.Parse<ChapterNames>(name))); break;
                    // The first five characters of the font file name are dropped before the rest
                    // is parsed as a language.
                    case "Font": Assert.NotNull(AssetManager.GetFontAsset(Enum.Parse<GameLanguages>(name.Substring(5)))); break;
                    // Hitmarks are keyed by the TID of the loaded asset, not by the file name.
                    case "Hitmark": Assert.True(AssetManager.ContainsKeyHitmark(Resources.Load<HitmarkAsset>(path).TID), name); break;
                    case "BuffState": Assert.NotNull(AssetManager.GetBuffStateClone(Enum.Parse<BuffNames>(name).ToInt())); break;
                }
            }
            Assert.NotNull(AssetManager.GetPrefab("Kill_Blade"));
            Assert.NotNull(AssetManager.GetCookingAssetDataClone());
            // The same instance both times: the sprite is cached after the first load.
            Assert.Same(ResourcesManager.LoadSprite("weapon_passive_icon_1"), ResourcesManager.LoadSprite("weapon_passive_icon_1"));

            // Texts: the string table in the current language, English where a language has none.
            Assert.Equal("Kill", StringGetter.GetCharacterName(CharacterNames.Kill));
            GameApp.data.setting.SetGameLanguage(GameLanguages.Korean);
            // The level text also comes back in this format when Korean is set.
            Assert.Equal("Lv.7", StringGetter.GetLevel(7));

            using (LogCapture log = new LogCapture())
            {
                // A missing clip gives null and logs an error.
                Assert.Null(ResourcesManager.LoadClip("NoSuchSound"));
                Assert.NotEmpty(log.Errors);
            }
        }

        // No more than 30 of one effect at once: the spawn past the cap despawns them all instead.
        [Fact]
        public void SpawnedEffectsAreCappedPerPrefab()
        {
            const string effect = "fx_monster_spawnpoint";
            // Thirty spawns fill the cap for this prefab.
            for (int i = 0; i < 30; i++)
            {
                Assert.NotNull(ResourcesManager.SpawnVFX(effect, new Vector3(i, 0f, 0f), true));
            }
            // The 31st spawn returns null and despawns all thirty.
            Assert.Null(ResourcesManager.SpawnVFX(effect, Vector3.zero, true));
            // The despawns take effect after a frame.
            Step(1);
            Assert.Empty(Object.FindObjectsOfType<XVisualEffect>());
            // With the count back to zero, spawning works again.
            Assert.NotNull(ResourcesManager.SpawnVFX(effect, Vector3.zero, true));
        }

        // Every Electric, Ignition and Frozen core (and every Duo of them) names a passive, each with a row.
        [Fact]
        public void EveryStatusCoreNamesPassivesThatHaveARow()
        {
            foreach (CoreTypes type in new[] { CoreTypes.Electric, CoreTypes.Ignition, CoreTypes.Frozen, CoreTypes.Duo })
            {
                foreach (CoreData core in JsonDataManager.FindCoreDataCloneWithType(type))
                {
                    // The first passive must be a real one, not None.
                    Assert.NotEqual(PassiveNames.None, core.Passives[0]);
                    // A missing row would be answered with an empty row named None, so a matching
                    // name means the row exists.
                    Assert.All(core.Passives, passive => Assert.Equal(passive, JsonDataManager.FindPassiveDataClone(passive).Name));
                }
            }
        }
    }
}
