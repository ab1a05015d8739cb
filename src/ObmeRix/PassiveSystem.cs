/*
 * Keeps the passive entities of one character, keyed by their integer id. OnInit registers
 * entities already placed under this object, locked; Add spawns and activates new unlocked ones,
 * and Replace either unlocks a locked entity or updates the grade and level of an active one.
 * Remove and Clear deactivate entities and drop them from both collections. The dictionary serves
 * lookups, and the id list keeps registration order, which Initialize uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix {
    public class PassiveSystem : XBehaviour {
        public Character Owner;
        /// <summary>
        /// Maps each passive id to its entity; there is at most one entity per id.
        /// </summary>
        protected Dictionary<int, PassiveEntity> _entities = new Dictionary<int, PassiveEntity>();
        /// <summary>
        /// Ids in registration order, kept in step with _entities.
        /// </summary>
        protected List<int> _passiveTIDs = new List<int>();

        public override void AutoGetComponents() {
            if (Owner == null) {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void OnInit() {
            base.OnInit();
            if (Owner == null) {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            PassiveEntity[] passives = GetComponentsInChildren<PassiveEntity>();
            if (passives != null && passives.Length > 0) {
                for (int i = 0; i < passives.Length; i++) {
                    // Pre-placed passives are locked and stay inactive until Replace unlocks them;
                    // two children with the same TID would make Dictionary.Add throw.
                    passives[i].Lock();
                    passives[i].LoadData();
                    _passiveTIDs.Add(passives[i].TID);
                    _entities.Add(passives[i].TID, passives[i]);
                }
            }
        }

        #region Interface

        public bool ContainsKey(PassiveNames passiveName) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            return ContainsKey(passiveTID);
        }

        public bool ContainsKey(int passiveTID) {
            return _entities.ContainsKey(passiveTID);
        }

        public void Add(PassiveNames passiveName, int grade, int level) {
            if (passiveName == PassiveNames.None) {
                return;
            }

            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            Add(passiveTID, grade, level);
        }

        void Add(int passiveTID, int grade, int level) {
            // An id of 0 is ignored.
            if (passiveTID == 0) {
                return;
            }

            // An id that is already registered is ignored; use Replace or LevelUp to change it.
            if (ContainsKey(passiveTID)) {
                return;
            }

            SpawnEntity(passiveTID, grade, level);
        }

        public void Replace(int passiveTID, int grade, int level) {
            if (ContainsKey(passiveTID)) {
                // A locked entity is unlocked and activated with the given grade and level rather
                // than replaced.
                if (_entities[passiveTID].CheckLock()) {
                    UnlockEntity(passiveTID, grade, level);
                    return;
                }

                _entities[passiveTID].Replace(grade, level);
            }
        }

        public void Replace(PassiveNames passiveName, int grade, int level) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            Replace(passiveTID, grade, level);
        }

        public void LevelUp(int passiveTID) {
            // The indexer throws KeyNotFoundException for an id that is not registered; grade is
            // set to 1, e.g. level 2 becomes Replace(id, 1, 3).
            PassiveEntity entity = _entities[passiveTID];
            Replace(passiveTID, 1, entity.Level + 1);
        }

        public void LevelUp(PassiveNames passiveName) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            LevelUp(passiveTID);
        }

        public void Remove(PassiveNames passiveName) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            Remove(passiveTID);
        }

        void Remove(int passiveTID) {
            if (ContainsKey(passiveTID)) {
                PassiveEntity entity = _entities[passiveTID];
                // The entity is deactivated before it is removed from both collections.
                entity.Deactivated();
                _entities.Remove(passiveTID);
                _passiveTIDs.Remove(passiveTID);
                return;
            }

            PassiveNames passiveName = BitConvert.IntToEnum32<PassiveNames>(passiveTID);
            // An id that is not registered leaves the state unchanged and is only logged.
            Log.Error("[System] 등록되지 않은 패시브는 삭제할 수 없습니다. {0}", passiveName.ToLogString());
        }

        public void Clear() {
            if (transform == null) {
                return;
            }

            // Deactivates every PassiveEntity directly under this transform, whether or not it is
            // registered.
            for (int i = 0; i < transform.childCount; i++) {
                PassiveEntity child = transform.GetChild(i).GetComponent<PassiveEntity>();
                if (child != null) {
                    child.Deactivated();
                }
            }

            _entities.Clear();
            _passiveTIDs.Clear();
        }

        public bool TryExecute(PassiveNames passiveName) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            // The checks are ordered so that the dictionary is read only after the key is known to
            // exist.
            return _entities.ContainsKey(passiveTID) && _entities[passiveTID] != null && _entities[passiveTID].TryExecute();
        }

        public void Execute(PassiveNames passiveName) {
            int passiveTID = BitConvert.Enum32ToInt<PassiveNames>(passiveName);
            Execute(passiveTID);
        }

        public void Execute(int passiveTID) {
            if (_entities.ContainsKey(passiveTID) && _entities[passiveTID] != null) {
                // Sends the Execute trigger to the entity instead of calling Execute directly.
                _entities[passiveTID].ExecuteTrigger(PassiveTriggerConditions.Execute);
            }
        }

        public void Initialize() {
            int passiveTID = 0;
            // Entities are initialized in registration order.
            for (int i = 0; i < _passiveTIDs.Count; i++) {
                passiveTID = _passiveTIDs[i];
                if (ContainsKey(passiveTID)) {
                    _entities[passiveTID].InitializeAttackEntity();
                }
            }
        }

        public void UseCharge(Vital target, AttackMethods attackMethod) {
            // 리스트는 안됨
            // 실행시 다른 패시브에 의해 리스트 변경 발생
            PassiveEntity[] entities = _entities.Values.ToArray();
            foreach (var item in entities) {
                item.DoChargeAttack(attackMethod);
            }
        }

        #endregion

        #region Help

        void SpawnEntity(int passiveTID, int grade, int level) {
            PassiveData passiveData = JsonDataManager.FindPassiveDataClone(passiveTID);
            if (passiveData == null) {
                return;
            }

            // A second guard against duplicates, since SpawnEntity checks the list and not the
            // dictionary.
            if (_passiveTIDs.Contains(passiveTID) == false) {
                PassiveEntity entity = ResourcesManager.SpawnPassiveEntity(this.transform);
                entity.TID = passiveTID;
                entity.SetOwner(this.Owner);
                entity.SetGrade(grade);
                entity.SetLevel(level);
                // Owner, grade and level are set before LoadData and Activated; new entities start
                // unlocked, unlike pre-placed ones.
                entity.Unlock();
                entity.LoadData();
                entity.Activated();

                _entities.Add(passiveTID, entity);
                _passiveTIDs.Add(passiveTID);
            }
        }

        void UnlockEntity(int passiveTID, int grade, int level) {
            // Applies the same setup sequence as SpawnEntity to an existing locked entity, without
            // LoadData.
            _entities[passiveTID].SetOwner(Owner);
            _entities[passiveTID].SetGrade(grade);
            _entities[passiveTID].SetLevel(level);
            _entities[passiveTID].Unlock();
            _entities[passiveTID].Activated();
        }

        #endregion
    }
}
