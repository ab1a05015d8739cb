/*
 * Gives a monster its risk traits when a monster-spawned global event names this trait's owner by
 * SID. Initialize clears the previous risk-trait skill and then adds traits. The elite-ability HUD
 * is kept to a single instance.
 */
using ObmeRix.Data;

namespace ObmeRix
{
    public class MonsterRiskTrait : CharacterRiskTrait
    {
        public UI.UIEliteAbility UIEliteAbility;

        private const string kDevRiskTraitGamePrefKey = "DevRiskTrait"; // 개발자 전용

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<SID>.Register(GlobalEventType.MONSTER_CHARACTER_SPAWNED, OnMonsterCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<SID>.Unregister(GlobalEventType.MONSTER_CHARACTER_SPAWNED, OnMonsterCharacterSpawned);
        }

        private void OnMonsterCharacterSpawned(SID sid)
        {
            // Spawn events for other monsters are ignored.
            if (Owner.SID == sid)
            {
                Initialize();
            }
        }

        public override void Initialize()
        {
            ResetMyRiskTraitSkill();

            if (TryAddDevRiskTrait())
            {
                AddDevRiskTrait();
                return;
            }

            AddRiskTrait();
        }

        private bool TryAddDevRiskTrait()
        {
            return false;
        }

        private void AddDevRiskTrait()
        {
            // Reads a trait id stored in GamePrefs under the developer key and adds that trait at
            // level 1.
            RiskTraitData riskTraitData = JsonDataManager.FindRiskTraitDataClone(GamePrefs.GetInt(kDevRiskTraitGamePrefKey));
            AddRiskTrait(riskTraitData, 1);
        }

        public override void SpawnAbilityUI(BuffNames buffName)
        {
            // If a UI already exists, it is kept even when a different buff name is passed.
            if (UIEliteAbility == null)
            {
                UIEliteAbility = ResourcesManager.SpawnUIEliteAbilityGroup(Owner.HUDPoint, StringGetter.ToLowerString(buffName));
            }
        }

        public override void DespawnAbilityUI()
        {
            if (UIEliteAbility != null)
            {
                UIEliteAbility.Despawn();
                // Clearing the reference lets the next SpawnAbilityUI call create a new UI.
                UIEliteAbility = null;
            }
        }
    }
}
