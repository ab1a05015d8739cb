/*
 * Keeps a character's buffs and passives in step with the player's cores, and manages the attack
 * entities behind active hyper cores. Global core events (added, removed, info changed) first pass
 * through TryReviseCore. The add, remove and upgrade helpers then edit Owner.passiveSystem and
 * Owner.buffSystem and refresh the animator and weapon emission. Initialize replays the add path
 * for cores already in GameApp.data.core. HyperCoreHitmarks holds the ordered current hitmarks,
 * and HyperCoreEntities caches spawned entities by hitmark; until ChangeAttackEntity fills both,
 * the execute and cooldown methods find nothing and do nothing.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Serialization;

namespace ObmeRix {
    public class CoreSystem : XBehaviour {
        public Character Owner;

        /// <summary>
        /// Ordered hitmarks of the current hyper core; index 0 is the one TryExecuteHyperCore
        /// checks and the one the progress bar follows. An entry can lack a cached entity if its
        /// spawn returned null.
        /// </summary>
        public List<HitmarkNames> HyperCoreHitmarks = new List<HitmarkNames>();
        /// <summary>
        /// Entities stay cached across ChangeAttackEntity calls and are cleared only in
        /// ResetAttackEntity. Switching back to a known hitmark reuses its entity instead of
        /// spawning a new one.
        /// </summary>
        private readonly Dictionary<HitmarkNames, AttackEntity> HyperCoreEntities = new Dictionary<HitmarkNames, AttackEntity>();

        public UICooldownProgressBar CooldownProgressBar;

        /// <summary>
        /// Null when the list is empty or when the first hitmark has no spawned entity.
        /// </summary>
        public AttackEntity CurrentAttackEntity {
            get {
                if (HyperCoreHitmarks.Count > 0 && HyperCoreEntities.ContainsKey(HyperCoreHitmarks[0])) {
                    return HyperCoreEntities[HyperCoreHitmarks[0]];
                }
                return null;
            }
        }

        public override void AutoGetComponents() {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        /// <summary>
        /// Fallback lookup for when AutoGetComponents did not fill Owner.
        /// </summary>
        protected override void OnInit() {
            base.OnInit();
            if (Owner == null) {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        /// <summary>
        /// Each delegate registered here must be unregistered in UnregisterGlobalEvent with the
        /// same event type and signature.
        /// </summary>
        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CORE_REMOVED, OnPlayerCoreRemoved);
            GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_CORE_INFO_CHANGED, OnPlayerCoreInfoChanged);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CORE_REMOVED, OnPlayerCoreRemoved);
            GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_CORE_INFO_CHANGED, OnPlayerCoreInfoChanged);
        }

        /// <summary>
        /// Walks the stored cores by index up to CoreCount. It uses InitializeCore, which, unlike
        /// AddCore, leaves buffs already present alone and never inserts buffs whose Time is
        /// BuffTimes.Once.
        /// </summary>
        public void Initialize() {
            for (int i = 0; i < GameApp.data.core.CoreCount; i++) {
                int id = GameApp.data.core.CoreKeys[i];
                XCore core = GameApp.data.core.Find(id);
                if (TryReviseCore(core.TID)) {
                    InitializeCore(core.TID, core.Grade, core.Level);
                }
            }
        }

        private void OnPlayerCoreAdded(int TID, int grade, int level) {
            if (TryReviseCore(TID)) {
                AddCore(TID, grade, level);
            }
        }

        private void OnPlayerCoreRemoved(int TID) {
            if (TryReviseCore(TID)) {
                RemoveCore(TID);
            }
        }

        private void OnPlayerCoreInfoChanged(int TID, int grade, int level) {
            if (TryReviseCore(TID)) {
                UpgradeCore(TID, grade, level);
            }
        }

        /// <summary>
        /// TID 0 is rejected silently. A TID with no JSON core data is rejected with an error log
        /// carrying the TID. Only TIDs that pass this check reach the add, remove and upgrade
        /// helpers.
        /// </summary>
        private bool TryReviseCore(int tid) {
            if (tid == 0) {
                return false;
            }

            if (!JsonDataManager.ContainsKeyCoreData(tid)) {
                Log.Error("Json Data에 등록되지 않은 core입니다. TID: {0}", tid);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Release passives are removed before the core's own buffs and passives are added. A core
        /// that lists the same passive in both lists therefore ends up with it present.
        /// </summary>
        private void InitializeCore(int TID, int grade, int level) {
            CoreData coreData = JsonDataManager.FindCoreDataClone(TID);
            if (coreData != null) {
                RemoveCoreReleasePassive(coreData);
                AddCoreBuffWithOutOnce(coreData, grade, level);
                AddCorePassive(coreData, grade, level);
            }
            UpdateAnimatorParameterWithCore();

            if (coreData.CoreAttackMethod == CoreAttackMethods.Weapon) {
                RefreshWeaponEmission();
            }
        }

        /// <summary>
        /// Differs from InitializeCore only in the buff step. AddCoreBuff inserts every buff up to
        /// the first None, including Once buffs and buffs already held.
        /// </summary>
        private void AddCore(int TID, int grade, int level) {
            CoreData coreData = JsonDataManager.FindCoreDataClone(TID);
            if (coreData != null) {
                RemoveCoreReleasePassive(coreData);
                AddCoreBuff(coreData, grade, level);
                AddCorePassive(coreData, grade, level);
            }
            UpdateAnimatorParameterWithCore();

            if (coreData.CoreAttackMethod == CoreAttackMethods.Weapon) {
                RefreshWeaponEmission();
            }
        }

        /// <summary>
        /// Undoes AddCore. For Active cores it also clears the hyper core hitmark list, and it
        /// removes every linked core from the player's core data.
        /// </summary>
        private void RemoveCore(int TID) {
            CoreData coreData = JsonDataManager.FindCoreDataClone(TID);
            if (coreData == null) {
                return;
            }

            RemoveCoreBuff(coreData);
            RemoveCorePassive(coreData);
            UpdateAnimatorParameterWithCore();
            if (coreData.CoreAttackMethod == CoreAttackMethods.Weapon) {
                RefreshWeaponEmission();
            }

            if (coreData.CoreAttackMethod == CoreAttackMethods.Active) {
                ResetHyperCore();
            }

            // LinkedCores is read up to the first CoreNames.None. Each name is turned into an int
            // id with BitConvert before removal.
            for (int i = 0; i < coreData.LinkedCores.Length; i++) {
                if (coreData.LinkedCores[i] == CoreNames.None) {
                    break;
                }

                GameApp.data.core.Remove(BitConvert.Enum32ToInt<CoreNames>(coreData.LinkedCores[i]));
            }
        }

        /// <summary>
        /// Only regrades buffs and passives; the animator and weapon emission are not refreshed
        /// here, since the core set itself is unchanged.
        /// </summary>
        private void UpgradeCore(int TID, int grade, int level) {
            CoreData coreData = JsonDataManager.FindCoreDataClone(TID);
            if (coreData != null) {
                ReplaceCoreBuff(coreData, grade, level);
                ReplaceCorePassive(coreData, grade, level);
            }
        }

        /// <summary>
        /// A None entry ends the list here (break), while the remove and replace helpers skip None
        /// and keep going. A passive already held is neither added again nor regraded.
        /// </summary>
        private void AddCorePassive(CoreData coreData, int grade, int level) {
            if ((coreData.Passives == null) || (coreData.Passives.Length == 0)) {
                return;
            }

            for (int i = 0; i < coreData.Passives.Length; i++) {
                if (coreData.Passives[i] == PassiveNames.None) {
                    break;
                }

                if (Owner.passiveSystem.ContainsKey(coreData.Passives[i]) == false) {
                    Owner.passiveSystem.Add(coreData.Passives[i], grade, level);
                }
            }
        }

        /// <summary>
        /// Stops at the first None and inserts regardless of whether the buff is already held.
        /// Grade and level handling is left to buffSystem.Insert.
        /// </summary>
        private void AddCoreBuff(CoreData coreData, int grade, int level) {
            for (int i = 0; i < coreData.Buffs.Length; i++) {
                if (coreData.Buffs[i] == BuffNames.None) {
                    break;
                }

                Owner.buffSystem.Insert(coreData.Buffs[i], grade, level);
            }
        }

        /// <summary>
        /// Skips None entries and continues, skips buffs already held, and leaves out
        /// BuffTimes.Once buffs. For example, Buffs [A(Once), None, B] with nothing held inserts
        /// only B.
        /// </summary>
        private void AddCoreBuffWithOutOnce(CoreData coreData, int grade, int level) {
            for (int i = 0; i < coreData.Buffs.Length; i++) {
                if (coreData.Buffs[i] == BuffNames.None) {
                    continue;
                }

                if (Owner.buffSystem.ContainsKey(coreData.Buffs[i])) {
                    continue;
                }

                BuffData buffData = JsonDataManager.FindBuffDataClone(coreData.Buffs[i]);

                if (buffData.Time != BuffTimes.Once) {
                    Owner.buffSystem.Insert(coreData.Buffs[i], grade, level);
                }
            }
        }

        /// <summary>
        /// Only passives already present are regraded. A passive missing from the system stays
        /// missing until AddCorePassive runs.
        /// </summary>
        private void ReplaceCorePassive(CoreData coreData, int grade, int level) {
            if ((coreData.Passives == null) || (coreData.Passives.Length == 0)) {
                return;
            }

            for (int i = 0; i < coreData.Passives.Length; i++) {
                if (coreData.Passives[i] == PassiveNames.None) {
                    continue;
                }

                if (Owner.passiveSystem.ContainsKey(coreData.Passives[i])) {
                    Owner.passiveSystem.Replace(coreData.Passives[i], grade, level);
                }
            }
        }

        /// <summary>
        /// Inserts every entry with the new grade and level, relying on buffSystem.Insert to update
        /// a buff that is already present.
        /// </summary>
        private void ReplaceCoreBuff(CoreData coreData, int grade, int level) {
            for (int i = 0; i < coreData.Buffs.Length; i++) {
                Owner.buffSystem.Insert(coreData.Buffs[i], grade, level);
            }
        }

        private void RemoveCorePassive(CoreData coreData) {
            if ((coreData.Passives == null) || (coreData.Passives.Length == 0)) {
                return;
            }

            for (int i = 0; i < coreData.Passives.Length; i++) {
                if (coreData.Passives[i] == PassiveNames.None) {
                    continue;
                }

                if (Owner.passiveSystem.ContainsKey(coreData.Passives[i])) {
                    Owner.passiveSystem.Remove(coreData.Passives[i]);
                }
            }
        }

        /// <summary>
        /// ReleasePassives are passives that adding this core takes away. Missing entries are
        /// ignored.
        /// </summary>
        private void RemoveCoreReleasePassive(CoreData coreData) {
            if ((coreData.ReleasePassives == null) || (coreData.ReleasePassives.Length == 0)) {
                return;
            }

            for (int i = 0; i < coreData.ReleasePassives.Length; i++) {
                if (coreData.ReleasePassives[i] == PassiveNames.None) {
                    continue;
                }

                if (Owner.passiveSystem.ContainsKey(coreData.ReleasePassives[i])) {
                    Owner.passiveSystem.Remove(coreData.ReleasePassives[i]);
                }
            }
        }

        private void RemoveCoreBuff(CoreData coreData) {
            for (int i = 0; i < coreData.Buffs.Length; i++) {
                if (coreData.Buffs[i] == BuffNames.None) {
                    continue;
                }

                if (Owner.buffSystem.ContainsKey(coreData.Buffs[i])) {
                    Owner.buffSystem.Remove(coreData.Buffs[i]);
                }
            }
        }

        /// <summary>
        /// Checks, in order: an Active core is owned, a hitmark is listed, index 0 has an entity,
        /// it is off cooldown, and mana suffices. A cooldown failure spawns a warning floaty text;
        /// the mana check shows its own. On success only the mana is spent, and the entity is
        /// activated separately through ExecuteHyperCore.
        /// </summary>
        public bool TryExecuteHyperCore() {
            if (GameApp.data.core.Contains(CoreAttackMethods.Active) == false) {
                return false;
            }

            if (HyperCoreHitmarks.Count == 0) {
                return false;
            }

            HitmarkNames hitmark = HyperCoreHitmarks[0];

            if (HyperCoreEntities.ContainsKey(hitmark) == false) {
                return false;
            }

            if (HyperCoreEntities[hitmark].IsCooldown) {
                if (Owner != null && Owner.floatyTextManager != null) {
                    Owner.floatyTextManager.SpawnFloatyWarningText(WarningTypes.Cooldown);
                }

                return false;
            }

            if (HyperCoreEntities[hitmark].TryManaCostWithFloatyText() == false) {
                return false;
            }

            HyperCoreEntities[hitmark].UseManaCost();
            return true;
        }

        /// <summary>
        /// An order past the end of the list, or a hitmark without an entity, does nothing.
        /// </summary>
        public void ExecuteHyperCore(int order) {
            if (HyperCoreHitmarks.Count > order) {
                HitmarkNames hitmark = HyperCoreHitmarks[order];

                if (HyperCoreEntities.ContainsKey(hitmark)) {
                    HyperCoreEntities[hitmark].Activate();
                }
            }
        }

        /// <summary>
        /// Clears only the hitmark list. Entities stay in HyperCoreEntities and are reused by a
        /// later ChangeAttackEntity.
        /// </summary>
        public void ResetHyperCore() {
            HyperCoreHitmarks.Clear();
        }

        /// <summary>
        /// Replaces the list with the given hitmarks and spawns entities only for uncached ones;
        /// cached ones get their cooldown timer stopped. With [X, X] and X uncached, the first X
        /// spawns, the second finds it cached and stops its timer, and the list keeps both entries.
        /// </summary>
        public void ChangeAttackEntity(HitmarkNames[] hitmarkNames) {
            HyperCoreHitmarks.Clear();
            HyperCoreHitmarks.AddRange(hitmarkNames);
            for (int i = 0; i < hitmarkNames.Length; i++) {
                if (HyperCoreEntities.ContainsKey(hitmarkNames[i]) == false) {
                    SpawnHyperCoreEntity(hitmarkNames[i]);
                } else {
                    HyperCoreEntities[hitmarkNames[i]].StopCooldownTimer();
                }
            }
        }

        /// <summary>
        /// Deactivates entities and stops their timers for the hitmarks in the current list, then
        /// empties the whole cache. The next ChangeAttackEntity therefore spawns fresh entities.
        /// </summary>
        public void ResetAttackEntity() {
            for (int i = 0; i < HyperCoreHitmarks.Count; i++) {
                if (HyperCoreEntities.ContainsKey(HyperCoreHitmarks[i])) {
                    DespawnHyperCoreEntity(HyperCoreHitmarks[i]);
                }
            }
            HyperCoreEntities.Clear();
        }

        /// <summary>
        /// Entities start at level 1 and grade 1 with parent type Core. A target entity whose layer
        /// check accepts the owner's own vital gets that vital as a target. Every spawn shares the
        /// current CooldownProgressBar, and a null spawn is not cached.
        /// </summary>
        private void SpawnHyperCoreEntity(HitmarkNames hitmarkName) {
            AttackEntity entity = ResourcesManager.SpawnAttackEntity(Owner, hitmarkName, transform);
            if (entity != null) {
                entity.SetOwner(Owner);
                entity.HitmarkName = hitmarkName;
                entity.ParentType = AttackEntity.ParentTypes.Core;
                entity.SetLevel(1);
                entity.SetGrade(1);
                entity.Initialize();
                if (entity is AttackTargetEntity && entity.CheckTargetLayer(Owner.MyVital)) {
                    entity.AddTarget(Owner.MyVital);
                }
                entity.SetCooldownProgressBar(CooldownProgressBar);
                HyperCoreEntities.Add(hitmarkName, entity);
            }
        }

        /// <summary>
        /// Leaves the dictionary entry in place; ResetAttackEntity clears the cache afterwards.
        /// </summary>
        private void DespawnHyperCoreEntity(HitmarkNames hitmarkName) {
            if (HyperCoreEntities.ContainsKey(hitmarkName)) {
                HyperCoreEntities[hitmarkName].Deactivate();
                HyperCoreEntities[hitmarkName].StopCooldownTimer();
            }
        }

        /// <summary>
        /// Applies to every listed hitmark, not just index 0.
        /// </summary>
        public void ReduceHyperCoreCooldown(float cooldownReduction) {
            for (int i = 0; i < HyperCoreHitmarks.Count; i++) {
                HitmarkNames hitmark = HyperCoreHitmarks[i];

                if (HyperCoreEntities.ContainsKey(hitmark)) {
                    HyperCoreEntities[hitmark].ReduceCooldown(cooldownReduction);
                }
            }
        }

        /// <summary>
        /// Stores the reduction on each listed entity, then applies it to its cooldown stat.
        /// </summary>
        public void SetHyperCoreCooldownReduction(float cooldownReduction) {
            for (int i = 0; i < HyperCoreHitmarks.Count; i++) {
                HitmarkNames hitmark = HyperCoreHitmarks[i];

                if (HyperCoreEntities.ContainsKey(hitmark)) {
                    HyperCoreEntities[hitmark].SetCooldownReduction(cooldownReduction);
                    HyperCoreEntities[hitmark].ApplyCooldownReductionStat();
                }
            }
        }

        /// <summary>
        /// The stored bar is handed to entities spawned later; among existing entities only the one
        /// at index 0 is rebound.
        /// </summary>
        public void SetHyperCoreCooldownProgressbar(UICooldownProgressBar progressBar) {
            CooldownProgressBar = progressBar;

            if (HyperCoreHitmarks.Count > 0) {
                HitmarkNames hitmark = HyperCoreHitmarks[0];

                if (HyperCoreEntities.ContainsKey(hitmark)) {
                    HyperCoreEntities[hitmark].SetCooldownProgressBar(progressBar);
                }
            }
        }

        /// <summary>
        /// Skipped when there is no owner or animator, so a core change on a character without an
        /// animator still succeeds.
        /// </summary>
        private void UpdateAnimatorParameterWithCore() {
            if (Owner == null) {
                return;
            }

            if (Owner.characterAnimator == null) {
                return;
            }

            Owner.characterAnimator.UpdateAnimatorParameterWithCore();
        }

        /// <summary>
        /// Same null guards as the animator refresh; only Weapon-method cores call this.
        /// </summary>
        private void RefreshWeaponEmission() {
            if (Owner == null) {
                return;
            }

            if (Owner.characterRenderer == null) {
                return;
            }

            Owner.characterRenderer.RefreshWeaponEmission();
        }
    }
}
