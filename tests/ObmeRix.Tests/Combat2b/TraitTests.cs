using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // Traits, risk traits, elites and risk objects (jobs-combat2 E).
    public class TraitTests : Combat2bTest
    {
        [Fact]
        public void PresetTraitsGiveTheSpawnedPlayerTheirPassivesAndASwapReplacesThem()
        {
            BuyAndDecideTrait(TraitNames.Evasion);
            LoadGameMain();
            Character player = CharacterManager.playerCharacter;
            Assert.True(player.passiveSystem.ContainsKey(PassiveNames.Evasion));

            // RockSolid takes the same slot: Evasion's passive goes, RockSolid's buff and its stat come.
            BuyAndDecideTrait(TraitNames.RockSolid);
            Assert.False(player.passiveSystem.ContainsKey(PassiveNames.Evasion));
            Assert.True(player.buffSystem.ContainsKey(BuffNames.EliteDamageReduction));
            Assert.Equal(0.2f, player.statSystem.FindValue(StatNames.DamageReduction), 3);
            Assert.False(GameApp.data.achievements.Contains(GameAchievements.Upgrade_All_CharacterPassive));

            // Every trait at its max level earns the achievement.
            foreach (CharacterTraitData data in JsonDataManager.GetAllCharacterTraitDatasClone())
            {
                if (!GameApp.data.trait.ContainsKey(data.TID))
                {
                    GameApp.data.trait.Add(data.Character.Enum32ToInt(), data.TID);
                }
                while (GameApp.data.trait.Find(data.TID).Level < data.MaxLevel)
                {
                    GameApp.data.trait.Upgrade(data.TID);
                }
            }
            Assert.True(GameApp.data.achievements.Contains(GameAchievements.Upgrade_All_CharacterPassive));
        }
    }
}
