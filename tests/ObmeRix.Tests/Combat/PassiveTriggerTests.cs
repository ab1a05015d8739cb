using System;
using ObmeRix;
using ObmeRix.Develop;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ObmeRix.Tests
{
    // Passives (jobs-combat2 D): a passive entity joins the player's PassiveSystem, its receivers listen to the game's
    // events, and when one fires the entity applies its effects.
    public class PassiveTriggerTests : Combat2bTest
    {
        // Added, the passive registers its receiver (OnCurrencyUpdated); only its currency fires it, giving the
        // owner its buff; removed, it takes the buff back and hears nothing more.
        [Fact]
        public void PassiveFiresOnItsCurrencyAndItsEffectsLeaveWithIt()
        {
            Character player = StartStage();

            player.passiveSystem.Add(PassiveNames.FinancialStrength, 1, 1);
            // The entity sits under the PassiveSystem's object, so it is found among its children.
            PassiveEntity entity = player.passiveSystem.GetComponentInChildren<PassiveEntity>();
            Assert.Equal(PassiveNames.FinancialStrength, entity.Name);
            Assert.Same(player, entity.Owner);

            // A currency other than Coin does not fire the passive.
            GameApp.data.currency.Add(CurrencyNames.Gem, 5);
            Assert.False(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));

            GameApp.data.currency.Add(CurrencyNames.Coin, 5);
            Assert.True(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));

            // Removing the passive takes its buff away and stops its receiver.
            player.passiveSystem.Remove(PassiveNames.FinancialStrength);
            Assert.False(player.passiveSystem.ContainsKey(PassiveNames.FinancialStrength));
            Assert.False(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));
            // After removal a Coin gain no longer gives the buff.
            GameApp.data.currency.Add(CurrencyNames.Coin, 5);
            Assert.False(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));
        }

        // OnCharacterHealed with the owner's health condition, and UseReverseExecute when it fails.
        [Fact]
        public void HealthConditionFiresAtItsThresholdAndReverseExecuteTakesTheEffectBack()
        {
            Character player = StartStage();
            player.passiveSystem.Add(PassiveNames.Conditioning, 1, 1);
            Health health = player.MyVital.health;

            // "Health not less than 100 %": a heal that fills the health exactly fires it.
            health.SetCurrentValue(health.Max / 2);
            player.MyVital.HealHealth(health.Max - health.Current);
            Assert.Equal(health.Max, health.Current);
            Assert.True(player.buffSystem.ContainsKey(BuffNames.FrostBarrier));

            // A heal that leaves the health below full fails the condition: the reverse execute removes the buff.
            health.SetCurrentValue(health.Max / 2);
            // Healing 1 from half health stays below full.
            player.MyVital.HealHealth(1);
            Assert.False(player.buffSystem.ContainsKey(BuffNames.FrostBarrier));
        }

        /// <summary>
        /// The lambdas read CharacterManager.playerCharacter when they run, after StartStage, not
        /// when this data is built.
        /// </summary>
        public static TheoryData<PassiveNames, Action> Triggers = new TheoryData<PassiveNames, Action>
        {
            { PassiveNames.Calculator, () => GameApp.data.gear.Add(BitConvert.Enum32ToInt(GearNames.RedDrone)) },
            { PassiveNames.Adrenaline, () => CharacterManager.playerCharacter.buffSystem.Insert(BuffNames.Invulnerability) },
        };

        // OnGetGear (a gear added) and OnCharacterBuffAdded (a buff added to the player).
        [Theory]
        [MemberData(nameof(Triggers))]
        public void PassiveFiresOnTheGameEventItsTriggerNames(PassiveNames passiveName, Action trigger)
        {
            Character player = StartStage();
            player.passiveSystem.Add(passiveName, 1, 1);
            // The buff is absent beforehand, so it can only have come from the trigger.
            Assert.False(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));

            trigger();

            Assert.True(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));
        }

        // UseOnce blocks the receiver after its first execution.
        [Fact]
        public void UseOncePassiveFiresOnlyOnce()
        {
            Character player = StartStage();
            player.passiveSystem.Add(PassiveNames.Adrenaline, 1, 1);

            player.buffSystem.Insert(BuffNames.Invulnerability);
            // The buff from the first firing is removed, so a second firing would show.
            player.buffSystem.Remove(BuffNames.EnergyBarrier);
            // Another buff added, which would fire the receiver again without UseOnce.
            player.buffSystem.Insert(BuffNames.StateEffectImmunity);

            Assert.False(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));
        }

        // The developer's injector adds its named passive when the player spawns.
        [Fact]
        public void PassiveDeveloperAddsItsPassiveToTheSpawnedPlayer()
        {
            // The main scene is loaded directly, and the injector is added before the player
            // spawns.
            SceneManager.LoadScene(GameApp.GAME_MAIN_SCENE_NAME);
            Step(1);
            PassiveDeveloper developer = new GameObject("PassiveDeveloper").AddComponent<PassiveDeveloper>();
            developer.PassiveName = PassiveNames.FinancialStrength;
            // Three steps let the player spawn and the injector give it the passive.
            Step(3);

            Character player = CharacterManager.playerCharacter;
            PassiveEntity entity = player.GetComponentInChildren<PassiveEntity>();
            Assert.Equal(PassiveNames.FinancialStrength, entity.Name);
            GameApp.data.currency.Add(CurrencyNames.Coin, 5);
            Assert.True(player.buffSystem.ContainsKey(BuffNames.EnergyBarrier));
        }

        // The Jolt trait's passive, activated, swaps the Blade's skill for its own hitmark and animation; when another
        // trait takes its slot the passive goes and rolls them back.
        [Fact]
        public void TraitPassiveSwapsTheSkillAndItsAnimationUntilItIsRemoved()
        {
            PlayerCharacter player = StartStage();
            // Input is locked at the stage start; a press of S would be ignored until the lock
            // lifts.
            StepWhile(200, () => GameOption.IsLockCharacterInput);
            // Enough mana for the skill to be cast.
            player.MyVital.RecoveryMana(100);
            AttackEntity skill = player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);
            Assert.Equal(HitmarkNames.BladeSkill, skill.HitmarkName);

            BuyAndDecideTrait(TraitNames.Jolt);
            Assert.Equal(HitmarkNames.Jolt, player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill).HitmarkName);
            Press(KeyCode.S);
            Assert.True(IsPlaying(player, "Jolt"));

            // Ruthless takes Jolt's place, and that removes Jolt's passive.
            BuyAndDecideTrait(TraitNames.Ruthless);
            Assert.False(player.passiveSystem.ContainsKey(PassiveNames.Jolt));
            Assert.Equal(HitmarkNames.BladeSkill, player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill).HitmarkName);
            // Once the skill has cooled down.
            StepWhile(600, () => IsPlaying(player, "Jolt") || player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill).IsCooldown);
            Press(KeyCode.S);
            Assert.True(IsPlaying(player, "Skill"));
        }

        // A passive that drops objects: as many as its level gives, where it stands, after its delay.
        [Fact]
        public void PassiveDropsItsObjectsByItsLevelAfterTheDelay()
        {
            PlayerCharacter player = StartStage();
            // Level 2 gives two drops.
            player.passiveSystem.Add(PassiveNames.Cheese, 1, 2);

            GameApp.data.gear.Add(BitConvert.Enum32ToInt(GearNames.RedDrone));
            // None after 20 steps; both after 40, once the delay has passed.
            Step(20);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<DropObject>(), drop => drop.Type == DropObjectTypes.Cheese);
            Step(20);
            DropObject[] cheeses = System.Array.FindAll(UnityEngine.Object.FindObjectsOfType<DropObject>(), drop => drop.Type == DropObjectTypes.Cheese);
            Assert.Equal(2, cheeses.Length);
            // Each drop lies within 3 units of the player.
            Assert.All(cheeses, cheese => Assert.InRange(Mathf.Abs(cheese.position.x - player.position.x), 0f, 3f));
        }
    }
}
