/*
 * Keeps the player's risk traits in line with global events. On each player spawn it
 * re-initializes them. On each stage-level trait addition or removal, it clears the current
 * risk-trait skill and then applies that single change.
 */
using ObmeRix.Data;

namespace ObmeRix
{
    public class PlayerRiskTrait : CharacterRiskTrait
    {
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int>.Register(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnDangerTraitAdded);
            GlobalEvent<int>.Register(GlobalEventType.STAGE_RISK_TRAIT_REMOVED, OnDangerTraitRemoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            // Mirrors every registration above, so no handler stays subscribed after
            // unregistering.
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int>.Unregister(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnDangerTraitAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.STAGE_RISK_TRAIT_REMOVED, OnDangerTraitRemoved);
        }

        private void OnPlayerCharacterSpawned()
        {
            Initialize();
        }

        private void OnDangerTraitAdded(int riskTraitTID)
        {
            // The trait id is resolved to a cloned data record before the skill is reset and the
            // trait is added.
            RiskTraitData riskTraitData = JsonDataManager.FindRiskTraitDataClone(riskTraitTID);
            ResetMyRiskTraitSkill();
            AddRiskTrait(riskTraitData);
        }

        private void OnDangerTraitRemoved(int riskTraitTID)
        {
            RiskTraitData riskTraitData = JsonDataManager.FindRiskTraitDataClone(riskTraitTID);
            ResetMyRiskTraitSkill();
            RemoveRiskTrait(riskTraitData);
        }
    }
}
