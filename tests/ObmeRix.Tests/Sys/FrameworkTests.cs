/*
 * Uses the game's own data to check the core-type deck, which shuffles and picks without repeats;
 * the stage reward deck, which keeps duplicate entries; and BitConvert's enum-to-TID conversions.
 * The tests read GameApp.data and AssetManager, so they rely on GameTest's constructor having
 * loaded the save and assets first.
 */
using System.Linq;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using Xunit;

namespace ObmeRix.Tests
{
    // The rules that the jobs rest on, through the first commit's callers.
    public class FrameworkTests : GameTest
    {
        [Fact]
        public void DeckShufflesAndPicksWithoutRepeats()
        {
            CoreTypes[] weaponCores = { CoreTypes.Electric, CoreTypes.Ignition, CoreTypes.Frozen };
            bool anotherOrder = false;
            // Twenty rounds give the shuffle room to produce a different order at least once,
            // since one round alone could land on the listed order by chance.
            for (int i = 0; i < 20; i++)
            {
                CoreTypes[] picked = CoreEx.PickWeaponCoreTypes(3);
                Assert.Equal(weaponCores.OrderBy(t => t), picked.OrderBy(t => t));
                anotherOrder |= !picked.SequenceEqual(weaponCores);
                Assert.Contains(CoreEx.PickWeaponCoreType(), weaponCores);
            }
            Assert.True(anotherOrder);
            // Asking for more types than the deck holds leaves the extra slot as None, so of four
            // picks, index 3 is None.
            Assert.Equal(CoreTypes.None, CoreEx.PickWeaponCoreTypes(4)[3]);

            // A deck that allows the same value twice keeps every copy through the shuffle.
            GameDataStageReward reward = GameApp.data.stageReward;
            // Chapter1's reward deck holds one entry per stage, with as many Currency entries as
            // the chapter asset counts.
            reward.AddRewardTypes(ChapterNames.Chapter1);
            ChapterAsset chapter = AssetManager.GetChapterAsset(ChapterNames.Chapter1);
            Assert.Equal(chapter.StageCount, reward.RewardTypes.Count);
            Assert.Equal(chapter.CurrencyRewardStageCount, reward.RewardTypes.Count(t => t == StageRewardTypes.Currency));
        }

        [Fact]
        public void BitConvertRoundTripsTIDs()
        {
            // CoreNames is a byte enum, the rest int enums.
            GameDataCore cores = GameApp.data.core;
            foreach (CoreNames coreName in new[] { CoreNames.ElectricWeapon_A, CoreNames.ElectricWeapon_Enhanced_A2 })
            {
                cores.Add(coreName, GradeNames.Normal, 1);
                Assert.Equal(coreName, cores.Find(coreName.Enum32ToInt()).Name);
                // Byte and int enums both convert to the same int as a plain cast, so the TID
                // finds the row just added.
                Assert.Equal((int)coreName, BitConvert.Enum32ToInt(coreName));
            }

            BuffNames[] buffs = { BuffNames.EasyMode, BuffNames.Invulnerability };
            Assert.Equal(buffs, EnumConverter.ToInt(buffs).ToBuffs());
            Assert.Equal(CharacterNames.RedHairRatElite, CharacterNames.RedHairRat.MonsterToElite());
            Assert.Equal(CharacterNames.RedHairRat, CharacterNames.RedHairRatElite.EliteToMonster());
            Assert.Equal(StageNames.Tutorial_Prison, GameApp.data.stage.CurrentStageName);
            Assert.Equal((int)StageNames.Tutorial_Prison, GameApp.data.stage.CurrentStageTID);

            // An unknown name converts to None and logs exactly one error.
            using (LogCapture log = new LogCapture())
            {
                Assert.Equal(BuffNames.None, "NoSuchBuff".ConvertToBuff());
                Assert.Single(log.Errors);
            }
        }
    }
}
