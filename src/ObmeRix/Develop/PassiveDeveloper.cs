/*
 * Gives the player character passives when the player spawns. It listens for the global spawn
 * event between its register and unregister hooks, takes the spawned player as owner, and either
 * adds every player passive that fits the current weapon or the single passive named by
 * PassiveName. The passiveData field carries the chosen data into AddPassive, which spawns,
 * configures and activates the entity.
 */
using System.Collections;

namespace ObmeRix.Develop {
    public class PassiveDeveloper : XBehaviour {
        public Character Owner;
        public bool UseAllPassivesOfPlayer;
        public PassiveTriggerConditions PassiveCondition;
        public PassiveNames PassiveName = PassiveNames.None;
        private Data.PassiveData passiveData;

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        private void OnPlayerCharacterSpawned() {
            Owner = CharacterManager.playerCharacter;
            // UseAllPassivesOfPlayer takes priority; the single passive is used only when it is
            // off and PassiveName is set.
            if (UseAllPassivesOfPlayer) {
                AddPassivesOfPlayer();
            } else if (PassiveName != PassiveNames.None) {
                passiveData = Data.JsonDataManager.FindPassiveDataClone(PassiveName);
                AddPassive();
            }
        }

        private void AddPassivesOfPlayer() {
            StartXCoroutine(ProcessAddPassives());
        }

        private IEnumerator ProcessAddPassives() {
            var allPassiveDatas = Data.JsonDataManager.GetAllPassiveDataClone();

            for (int i = 0; i < allPassiveDatas.Length; i++) {
                var data = allPassiveDatas[i];

                // Keeps passives owned by players whose weapon is All or the currently equipped
                // weapon.
                if (data.OwnerType == CharacterTypes.Player && (data.Weapon == WeaponNames.All || data.Weapon == GameApp.data.weapon.CurrentWeaponName)) {
                    // When PassiveCondition is set it acts as an exclusion: any passive whose
                    // trigger list contains it is skipped.
                    if (PassiveCondition != PassiveTriggerConditions.None) {
                        bool existConditionInPassive = false;

                        for (int j = 0; j < data.TriggerConditions.Length; j++) {
                            if (data.TriggerConditions[j] == PassiveCondition) {
                                existConditionInPassive = true;
                                break;
                            }
                        }

                        if (existConditionInPassive) {
                            continue;
                        }
                    }

                    passiveData = data;
                    AddPassive();

                    // Waits one frame after each added passive, spreading the work across frames.
                    yield return null;
                }
            }
        }

        private void AddPassive() {
            if (passiveData == null || passiveData.Name == PassiveNames.None) {
                return;
            }

            PassiveEntity passive = null;

            // The entity is spawned under the owner's transform, or under this object's when no
            // owner is set.
            if (Owner != null) {
                passive = ResourcesManager.SpawnPassiveEntity(Owner.transform);
            } else {
                passive = ResourcesManager.SpawnPassiveEntity(transform);
            }

            if (passive != null) {
                // Configured at grade 1 and level 1 and unlocked before LoadData and Activated are
                // called.
                passive.SetName(passiveData.Name);
                passive.SetOwner(Owner);
                passive.SetGrade(1);
                passive.SetLevel(1);
                passive.Unlock();
                passive.LoadData();
                passive.Activated();
            }
        }
    }
}
