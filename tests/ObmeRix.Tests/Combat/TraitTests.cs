using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // Traits, risk traits, elites and risk objects (jobs-combat2 E).
    public class TraitTests : Combat2bTest
    {
        // The preset's traits are given at the spawn (TraitSystem.Initialize); another trait in a slot swaps the old
        // one's passives and buffs for its own; all traits at max level earn the achievement.
        [Fact]
        public void PresetTraitsGiveTheSpawnedPlayerTheirPassivesAndASwapReplacesThem()
        {
            // Bought and decided before GameMain loads, so the preset holds the trait when the
            // player spawns.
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
                // Only traits not yet owned are added; owned ones are kept with their level.
                if (!GameApp.data.trait.ContainsKey(data.TID))
                {
                    GameApp.data.trait.Add(data.Character.Enum32ToInt(), data.TID);
                }
                // Each Upgrade must raise the level by one, or this loop does not end.
                while (GameApp.data.trait.Find(data.TID).Level < data.MaxLevel)
                {
                    GameApp.data.trait.Upgrade(data.TID);
                }
            }
            // Checked after the last upgrade: the achievement needs every trait at its max level.
            Assert.True(GameApp.data.achievements.Contains(GameAchievements.Upgrade_All_CharacterPassive));
        }

        /// <summary>
        /// The danger level goes up by the given number of levels for this risk trait, which is
        /// passed as its int.
        /// </summary>
        private static void AddStageRiskTrait(RiskTraitNames riskTraitName, int levels = 1)
        {
            GameApp.data.stage.DangerLevelUp(levels, BitConvert.Enum32ToInt(riskTraitName));
        }

        // The stage's danger traits for monsters reach a spawned monster (MonsterRiskTrait): every stat trait, one
        // skill trait only.
        [Fact]
        public void StageRiskTraitsGiveASpawnedMonsterTheirStatBuffsAndOnlyOneSkill()
        {
            StartStage();
            AddStageRiskTrait(RiskTraitNames.PowerBarrier);
            AddStageRiskTrait(RiskTraitNames.DeathDefiance);
            AddStageRiskTrait(RiskTraitNames.Enrage);
            // Added so the monster shows no PoisonTrail effect from it.
            AddStageRiskTrait(RiskTraitNames.PoisonTrail); // a player's risk trait: not for monsters

            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(3f, 1f, 0f));

            Assert.True(monster.buffSystem.ContainsKey(BuffNames.EliteBarrier));
            // PowerBarrier's EliteBarrier gives a barrier of 20.
            Assert.Equal(20, monster.MyVital.barrier.Max);
            bool deathDefiance = monster.buffSystem.ContainsKey(BuffNames.DeathDefiance);
            bool enrage = monster.passiveSystem.ContainsKey(PassiveNames.Enrage);
            // Exactly one of the two skill traits: both or neither fails.
            Assert.True(deathDefiance != enrage);
        }

        // With EliteInstructor the stage spawner picks its elite; the elite's level comes from the risk level's
        // range and one of its six buffs is added at RiskLevel + 1.
        [Fact]
        public void EliteInstructorMakesTheSpawnerPickAnEliteWithOneEliteBuffAtTheRiskLevel()
        {
            StartStage();
            // Three levels, so the elite buff's level is 3 + 1 = 4.
            AddStageRiskTrait(RiskTraitNames.EliteInstructor, 3);

            // The last argument is the elite list the spawner picks from.
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(3f, 1f, 0f), new[] { CharacterNames.RedHairRatElite });

            EliteCharacter elite = Assert.IsType<EliteCharacter>(monster);
            Assert.Equal(CharacterTypes.Elite, elite.Type);
            // Inclusive bounds: level 1 or 2.
            Assert.InRange(elite.Level, 1, 2);
            Assert.Equal(50, elite.MyVital.health.Max);
            BuffNames[] eliteBuffs = { BuffNames.ResistanceElectric, BuffNames.ResistanceIgnition, BuffNames.ResistanceFrozen,
                BuffNames.EliteMoveSpeed, BuffNames.EliteDamageReduction, BuffNames.EliteAttackSpeed };
            // Fails if none or more than one of the six buffs is present.
            BuffNames added = Assert.Single(eliteBuffs, buff => elite.buffSystem.ContainsKey(buff));
            Assert.Equal(4, elite.buffSystem.FindEntity(added).Level);
        }

        // The Enrage risk trait's passive listens to monsters being hit: once its monster is hit below half health it
        // enrages (attack speed), once only.
        [Fact]
        public void EnragedMonsterGainsAttackSpeedWhenHitBelowHalfHealth()
        {
            PlayerCharacter player = StartStage();
            Step(150);
            AddStageRiskTrait(RiskTraitNames.Enrage);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(1f, 1f, 0f));

            // Blade hits of 10 on its 30 health (Kill's critical chance off).
            player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            PlayerAttack();
            // 20 of 30 is not below half, so no enrage yet; 10 of 30 is.
            Assert.Equal(20, monster.MyVital.CurrentHealth);
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.EliteAttackSpeed));
            PlayerAttack();
            Assert.Equal(10, monster.MyVital.CurrentHealth);
            Assert.True(monster.buffSystem.ContainsKey(BuffNames.EliteAttackSpeed));
        }
    }
}
