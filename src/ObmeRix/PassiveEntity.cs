/*
 * Runs one passive effect attached to a character. LoadData fetches a cloned PassiveData by Name,
 * and nearly every other method reads that data, so LoadData has to run first. Activated places
 * the object at the data offset, registers one trigger receiver per configured condition, spawns
 * the passive's own attack entity, sets up drop spawning and resets charge state. The Execute
 * overloads take a position, a target character or a damage record. Each applies buffs, stacks,
 * forced velocity, blink, attack swaps and animation, then hands the attack to the weapon, fires
 * stored charges, or activates its own attack entity. Replace re-applies grade and level, while
 * ReverseExecute and Deactivated undo buffs, the spawned attack and weapon swaps.
 */
using UnityEngine;
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Passive;

namespace ObmeRix {

    public class PassiveEntity : PassiveBehaviour, Lean.Pool.IPoolable {

        #region 공용 변수

        /// <summary>
        /// Character this passive belongs to. Buffs, stacks, animation changes, weapon swaps, blink
        /// and forced velocity all go through it, and SetOwner also copies its layer onto this
        /// object.
        /// </summary>
        public Character Owner;
        /// <summary>
        /// Attack entity the passive fires itself. It is found among the children at init or
        /// created by SpawnAttackEntity, and it is null while the passive has none.
        /// DespawnAttackEntity pools it and clears the reference.
        /// </summary>
        public AttackEntity CurrentAttack;
        /// <summary>
        /// Optional charge component on the same object. When it is null, CheckCharge reports ready
        /// and TryCharge reports false, so every Execute takes the non-charge path.
        /// </summary>
        public PassiveCharge PassiveCharge;
        /// <summary>
        /// Child spawner for drop objects. It is used only when the data's DropObjectType is not
        /// None.
        /// </summary>
        public DropObjectSpawnerFromPassive DropObjectSpawner;
        /// <summary>
        /// Grade and Level both start at 1. They are pushed to spawned attack entities, buffs and
        /// stacks, and GetConditionAddValue treats Level 1 as no growth.
        /// </summary>
        public int Grade = 1;
        public int Level = 1;
        #endregion

        /// <summary>
        /// Clone of the data row for Name, filled by LoadData. Most methods dereference it without
        /// a null check.
        /// </summary>
        protected PassiveData passiveData;
        protected BuffData tempBuffData;

        /// <summary>
        /// Receivers created by RegisterTriggers. The list is emptied only by UnregisterTriggers,
        /// which runs on pool despawn, on release and in Deactivated.
        /// </summary>
        private readonly List<PassiveTriggerReceiver> receivers = new List<PassiveTriggerReceiver>();
        /// <summary>
        /// Gets data, level and owner through LoadData, SetLevel and SetOwner.
        /// CreateReceiversForAnimation asks it which attack methods trigger this passive.
        /// </summary>
        private readonly PassiveTriggerChecker checker = new PassiveTriggerChecker();

        protected StageAsset stageAsset;

        /// <summary>
        /// 패시브 잠금 여부
        /// </summary>
        protected bool isLocked;

        /// <summary>
        /// Swaps the owner's animation for one attack type. A null or empty name leaves the current
        /// animation, so data rows without a replacement animation do nothing here.
        /// </summary>
        private void ChangeAnimationName(CharacterAttackTypes characterAttack, string animationName) {
            if (Owner != null) {
                if (Owner.characterAnimator != null) {
                    if (!string.IsNullOrEmpty(animationName)) {
                        Owner.characterAnimator.ChangeAnimationName(characterAttack, animationName);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the owner's default animation for the attack type. The name is only tested for
        /// emptiness, so the reset happens only for entries that ChangeAnimationName would have
        /// changed.
        /// </summary>
        private void ResetAnimationName(CharacterAttackTypes characterAttack, string animationName) {
            if (Owner != null) {
                if (Owner.characterAnimator != null) {
                    if (!string.IsNullOrEmpty(animationName)) {
                        Owner.characterAnimator.ResetAnimationName(characterAttack);
                    }
                }
            }
        }

        /// <summary>
        /// AppliedAnimation 값을 따라 애니메이션을 실행합니다.
        /// </summary>
        public void PlayAppliedAnimation() {
            // Does nothing when the owner, its animator or AppliedAnimation is missing. Every
            // Execute overload calls it after the attack swaps.
            if (Owner != null) {
                if (Owner.characterAnimator != null) {
                    if (!string.IsNullOrEmpty(passiveData.AppliedAnimation)) {
                        Owner.characterAnimator.PlayAnimation(passiveData.AppliedAnimation);
                    }
                }
            }
        }

        /// <summary>
        /// Re-initialises the existing attack entity without respawning it. It does nothing when
        /// the passive owns no attack.
        /// </summary>
        public void InitializeAttackEntity() {
            if (CurrentAttack != null) {
                CurrentAttack.Initialize();
            }
        }

        /// <summary>
        /// Creates the passive's own attack entity from AppliedHitmarkName, as a child of this
        /// transform. It returns early when the hitmark is None or an attack already exists, for
        /// example one found among the children by OnInit, so repeated calls never create a second
        /// entity.
        /// </summary>
        private void SpawnAttackEntity() {
            if (passiveData.AppliedHitmarkName == HitmarkNames.None) {
                return;
            }

            if (CurrentAttack != null) {
                return;
            }

            AttackEntity attackEntity = ResourcesManager.SpawnAttackEntity(Owner, passiveData.AppliedHitmarkName, transform);
            if (attackEntity != null) {
                CurrentAttack = attackEntity;
                CurrentAttack.SetOwner(Owner);
                // HitmarkTID is the integer form of the hitmark enum, produced by the same
                // BitConvert helper that TID uses for Name.
                CurrentAttack.HitmarkTID = BitConvert.Enum32ToInt(passiveData.AppliedHitmarkName);
                CurrentAttack.ParentType = AttackEntity.ParentTypes.Passive;

                // Level and grade are applied before Initialize. Replace later updates them
                // through SetAttackEntityGrade and SetAttackEntityLevel, which rebuild damage info
                // instead of re-initialising.
                CurrentAttack.SetLevel(Level);
                CurrentAttack.SetGrade(Grade);
                CurrentAttack.Initialize();
            }
        }

        /// <summary>
        /// Deactivates the attack before its object returns to the pool. It then clears the
        /// reference so a later SpawnAttackEntity can create a fresh one. After this, Execute
        /// cannot fire the passive's own attack until a new one exists.
        /// </summary>
        public void DespawnAttackEntity() {
            if (CurrentAttack != null) {
                CurrentAttack.Deactivate();
                ResourcesManager.Despawn(CurrentAttack.gameObject);
                CurrentAttack = null;
            }
        }

        /// <summary>
        /// 무기 Entity의 AttackEntity를 실행합니다.
        /// </summary>
        private void ActivateWeaponAttackEntity() {
            // Handles only ChargeAttack, by asking the owner's attack system for a charge attack.
            // Every other non-None method falls through with no action, and the calling Execute
            // still returns right after.
            AttackMethods attackMethod = passiveData.AppliedAttackMethod;
            if (attackMethod == AttackMethods.ChargeAttack) {
                Owner.attackSystem.DoChargeAttack();
                return;
            }
        }

        /// <summary>
        /// Pushes a new grade to the passive's own attack and rebuilds its damage info. It then
        /// applies the grade to every hitmark this passive swaps into the weapon. The per-hitmark
        /// overload skips None entries.
        /// </summary>
        private void SetAttackEntityGrade(int grade) {
            if (CurrentAttack != null) {
                CurrentAttack.SetGrade(grade);
                CurrentAttack.InitializeDamageInfo();
            }

            for (int i = 0; i < passiveData.ChangedAttacks.Length; i++) {
                PassiveChangedAttack changedAttack = passiveData.ChangedAttacks[i];
                for (int j = 0; j < changedAttack.ChangedHitmarks.Length; j++) {
                    SetAttackEntityGrade(changedAttack.ChangedHitmarks[j], grade);
                }
            }
        }

        /// <summary>
        /// Level counterpart of the grade method above, with the same two targets: the own attack,
        /// whose damage info is rebuilt, and each swapped weapon hitmark.
        /// </summary>
        private void SetAttackEntityLevel(int level) {
            if (CurrentAttack != null) {
                CurrentAttack.SetLevel(level);
                CurrentAttack.InitializeDamageInfo();
            }

            for (int i = 0; i < passiveData.ChangedAttacks.Length; i++) {
                PassiveChangedAttack changedAttack = passiveData.ChangedAttacks[i];
                for (int j = 0; j < changedAttack.ChangedHitmarks.Length; j++) {
                    SetAttackEntityLevel(changedAttack.ChangedHitmarks[j], level);
                }
            }
        }

        /// <summary>
        ///  애트리뷰터, 패시브에서 사용
        /// </summary>
        /// <param name="attackPosition"></param>
        private void SetAttackEntityPosition(Vector3 attackPosition) {
            if (CurrentAttack != null) {
                Vector3 offset = passiveData.Offset.ApplyFacingRight(Owner.FacingRight);
                if (!VectorEx.IsZero(attackPosition)) {
                    CurrentAttack.position = attackPosition + offset;
                    return;
                }

                CurrentAttack.position = this.position + offset;
            }
        }

        /// <summary>
        /// 패시브 독립체에서 사용
        /// </summary>
        private void ActivateAttackEntity() {
            if (CurrentAttack == null) {
                return;
            }
            if (CurrentAttack.TryManaCost()) {

                CurrentAttack.UseManaCost();
                CurrentAttack.ClearTargets();
                CurrentAttack.Activate();
            }
        }

        /// <summary>
        /// targetVital은 null이 될 수도 있습니다. 
        /// </summary>
        /// <param name="targetVital"></param>
        private void ActivateAttackEntity(Vital targetVital, float chargingTime = 0.0f) {
            if (CurrentAttack == null) {
                return;
            }
            if (CurrentAttack.TryManaCostWithFloatyText()) {
                CurrentAttack.UseManaCost();
                // 무기 공격의 경우 RecentTarget의 타겟은 변경되지 않음.
                if (targetVital == null) {
                    CurrentAttack.ClearTargets();
                } else {
                    CurrentAttack.AddTarget(targetVital);
                }

                CurrentAttack.SetChargeRate(chargingTime);
                CurrentAttack.Activate();
            }
        }

        /// <summary>
        /// Replaces all targets with a single vital. Unlike the targeted ActivateAttackEntity, it
        /// always clears the list first.
        /// </summary>
        public void SetTarget(Vital targetVital) {
            if (CurrentAttack != null) {
                CurrentAttack.ClearTargets();
                CurrentAttack.AddTarget(targetVital);
            }
        }

        /// <summary>
        /// Passes a reference value to the attack. Execute() resets it to 0 before each
        /// position-based run, so a value set earlier does not carry into that run.
        /// </summary>
        public void SetCustomReferenceValue(int resultDamageValue) {
            if (CurrentAttack != null) {
                CurrentAttack.SetCustomReferenceValue(resultDamageValue);
            }
        }

        /// <summary>
        /// 패시브 효과에 의한 공격 타입을 변경합니다. ex) 일하트 일반 공격 - 대지가르기, 버닝스크림 일반 공격 - 버닝블레이드
        /// </summary>
        private void ChangeAttack() {

            {
                PassiveChangedAttack changedAttack;
                for (int i = 0; i < passiveData.ChangedAttacks.Length; i++) {
                    changedAttack = passiveData.ChangedAttacks[i];
                    ChangeAnimationName(changedAttack.CharacterAttack, changedAttack.ChangedAnimation);

                    for (int j = 0; j < changedAttack.ChangedHitmarks.Length; j++) {
                        if (changedAttack.ChangedHitmarks[j] != HitmarkNames.None) {
                            // The whole array goes to the weapon once, at index 0. If index 0 is
                            // None, the array is not swapped at all, while later non-None hitmarks
                            // still receive grade and level.
                            if (j == 0) {
                                ChangeAttack(changedAttack.CharacterAttack, changedAttack.ChangedHitmarks);
                            }
                            ChangeAttackGradeAndLevel(changedAttack.ChangedHitmarks[j], Grade, Level);

                        }
                    }

                    // Hyper Core Charging을 처리
                    ChangeCoreAttack(changedAttack.CharacterAttack, changedAttack.ChangedHitmarks);
                }
            }
        }

        /// <summary>
        /// 패시브 공격체를 비활성화 합니다.
        /// </summary>
        public void RollbackAttackEntity() {
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(passiveData.Weapon);

            PassiveChangedAttack changedAttack;
            for (int i = 0; i < passiveData.ChangedAttacks.Length; i++) {
                changedAttack = passiveData.ChangedAttacks[i];
                ResetAnimationName(changedAttack.CharacterAttack, changedAttack.ChangedAnimation);

                for (int j = 0; j < changedAttack.ChangedHitmarks.Length; j++) {
                    // The restore runs once for each non-None hitmark in the entry. An entry whose
                    // hitmarks are all None gets only its animation reset.
                    if (changedAttack.ChangedHitmarks[j] != HitmarkNames.None) {
                        if (changedAttack.CharacterAttack == CharacterAttackTypes.Attack) {
                            ChangeAttack(changedAttack.CharacterAttack, weaponData.Attack);
                        } else if (changedAttack.CharacterAttack == CharacterAttackTypes.AirAttack) {
                            ChangeAttack(changedAttack.CharacterAttack, weaponData.AirAttack);
                        } else if (changedAttack.CharacterAttack == CharacterAttackTypes.ChargeAttack) {
                            ChangeAttack(changedAttack.CharacterAttack, weaponData.ChargeAttack);
                        } else if (changedAttack.CharacterAttack == CharacterAttackTypes.Skill) {
                            ChangeAttack(changedAttack.CharacterAttack, weaponData.Skill);
                        } else if (changedAttack.CharacterAttack == CharacterAttackTypes.DashAttack) {
                            ChangeAttack(changedAttack.CharacterAttack, weaponData.DashAttack);
                        }
                        // Passes an empty array to the core system. ChangeCoreAttack ignores this
                        // unless the entry is a HyperCore entry, which none of the weapon branches
                        // above match.
                        ChangeCoreAttack(changedAttack.CharacterAttack, new HitmarkNames[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Single-hitmark form of the weapon swap. Any missing link from owner to attack system to
        /// weapon entity ends it without error.
        /// </summary>
        private void ChangeAttack(CharacterAttackTypes characterAttack, HitmarkNames hitmarkName) {
            if (Owner == null) {
                return;
            }

            if (Owner.attackSystem == null) {
                return;
            }

            if (Owner.attackSystem.WeaponEntity == null) {
                return;
            }

            Owner.attackSystem.WeaponEntity.ChangeAttackEntity(characterAttack, hitmarkName);
        }

        /// <summary>
        /// Sets both grade and level for one hitmark on the owner's weapon entity, behind the same
        /// null checks. ChangeAttack calls it with the passive's current Grade and Level.
        /// </summary>
        private void ChangeAttackGradeAndLevel(HitmarkNames hitmarkName, int grade, int level) {
            if (Owner == null) {
                return;
            }

            if (Owner.attackSystem == null) {
                return;
            }

            if (Owner.attackSystem.WeaponEntity == null) {
                return;
            }

            Owner.attackSystem.WeaponEntity.SetGrade(hitmarkName, grade);
            Owner.attackSystem.WeaponEntity.SetLevel(hitmarkName, level);
        }


        /// <summary>
        /// Array form of the weapon swap, used by ChangeAttack with the full hitmark list of one
        /// entry.
        /// </summary>
        private void ChangeAttack(CharacterAttackTypes characterAttack, HitmarkNames[] hitmarkNames) {
            if (Owner == null) {
                return;
            }

            if (Owner.attackSystem == null) {
                return;
            }

            if (Owner.attackSystem.WeaponEntity == null) {
                return;
            }

            Owner.attackSystem.WeaponEntity.ChangeAttackEntity(characterAttack, hitmarkNames);
        }

        /// <summary>
        /// Sends the hitmark list to the owner's core system only for HyperCore entries. It returns
        /// quietly when the owner or its core system is missing.
        /// </summary>
        private void ChangeCoreAttack(CharacterAttackTypes characterAttack, HitmarkNames[] hitmarkNames) {
            if (Owner == null) {
                return;
            }

            if (Owner.coreSystem == null) {
                return;
            }

            if (characterAttack != CharacterAttackTypes.HyperCore) {
                return;
            }

            Owner.coreSystem.ChangeAttackEntity(hitmarkNames);
        }

        /// <summary>
        /// Skips None hitmarks so empty data slots never reach the weapon. It is used by the
        /// Replace path through SetAttackEntityGrade.
        /// </summary>
        private void SetAttackEntityGrade(HitmarkNames hitmarkName, int grade) {
            if (Owner.attackSystem != null) {
                if (Owner.attackSystem.WeaponEntity != null) {
                    if (hitmarkName != HitmarkNames.None) {
                        Owner.attackSystem.WeaponEntity.SetGrade(hitmarkName, grade);
                    }
                }
            }
        }

        /// <summary>
        /// Level twin of the method above, used by SetAttackEntityLevel during Replace.
        /// </summary>
        private void SetAttackEntityLevel(HitmarkNames hitmarkName, int level) {
            if (Owner.attackSystem != null) {
                if (Owner.attackSystem.WeaponEntity != null) {
                    if (hitmarkName != HitmarkNames.None) {
                        Owner.attackSystem.WeaponEntity.SetLevel(hitmarkName, level);
                    }
                }
            }
        }

        #region Triggered Execute

        /// <summary>
        /// 자신에게 버프를 부여합니다.
        /// </summary>
        private void ExecuteOwnerBuff() {
            if (Owner == null) {
                return;
            }

            if (Owner.MyVital.CheckDied()) {
                return;
            }

            for (int i = 0; i < passiveData.AppliedOwnerBuffs.Length; i++) {
                if (passiveData.AppliedOwnerBuffs[i] == BuffNames.None) {
                    break;
                }

                Owner.buffSystem.Insert(passiveData.AppliedOwnerBuffs[i], 1, Level);
            }
        }

        /// <summary>
        /// 대상에게 공격자의 버프를 부여합니다. ex) 복수 패시브
        /// </summary>
        /// <param name="attacker"></param>
        private void ExecuteAttackerBuff(Character attacker) {
            if (attacker == null) {
                return;
            }

            if (attacker.MyVital.CheckDied()) {
                return;
            }

            for (int i = 0; i < passiveData.AppliedAttackerBuffs.Length; i++) {
                if (passiveData.AppliedAttackerBuffs[i] == BuffNames.None) {
                    break;
                }

                attacker.buffSystem.Insert(passiveData.AppliedAttackerBuffs[i], 1, Level);
            }
        }

        /// <summary>
        /// 타겟에게 버프를 부여합니다.
        /// </summary>
        /// <param name="targetCharacter"></param>
        private void ExecuteTargetBuff(Character targetCharacter) {
            if (targetCharacter == null) {
                return;
            }

            if (targetCharacter.MyVital.CheckDied()) {
                return;
            }

            for (int i = 0; i < passiveData.AppliedTargetBuffs.Length; i++) {
                if (passiveData.AppliedTargetBuffs[i] == BuffNames.None) {
                    break;
                }

                targetCharacter.buffSystem.Insert(passiveData.AppliedTargetBuffs[i], 1, Level);
            }
        }

        /// <summary>
        /// 자신에게 버프를 제거합니다.
        /// </summary>
        private void ExecuteReleaseOwnerBuff() {
            for (int i = 0; i < passiveData.ReleaseOwnerBuffs.Length; i++) {
                if (passiveData.ReleaseOwnerBuffs[i] != BuffNames.None) {
                    if (Owner.buffSystem.ContainsKey(passiveData.ReleaseOwnerBuffs[i])) {
                        Owner.buffSystem.Remove(passiveData.ReleaseOwnerBuffs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 타겟에게 버프를 제거합니다.
        /// </summary>
        /// <param name="targetCharacter"></param>
        private void ExecuteReleaseTargetBuff(Character targetCharacter) {
            if (targetCharacter == null) {
                return;
            }

            if (targetCharacter.MyVital.CheckDied()) {
                return;
            }

            for (int i = 0; i < passiveData.ReleaseTargetBuffs.Length; i++) {
                if (passiveData.ReleaseTargetBuffs[i] != BuffNames.None) {
                    if (targetCharacter.buffSystem.ContainsKey(passiveData.ReleaseTargetBuffs[i])) {
                        targetCharacter.buffSystem.Remove(passiveData.ReleaseTargetBuffs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 패시브 효과에 의한 버프를 업데이트 합니다. ex) 성장형 패시브
        /// </summary>
        /// <returns></returns>
        private void ReplaceOwnerBuff(int grade, int level) {
            LoadData();

            if (Owner == null) {
                return;
            }

            if (Owner.MyVital.CheckDied()) {
                return;
            }

            for (int i = 0; i < passiveData.AppliedOwnerBuffs.Length; i++) {
                if (passiveData.AppliedOwnerBuffs[i] == BuffNames.None) {
                    break;
                }
                if (Owner.buffSystem.ContainsKey(passiveData.AppliedOwnerBuffs[i])) {
                    // 버프가 사라지지 않도록 계속 적용시킵니다.
                    Owner.buffSystem.Insert(passiveData.AppliedOwnerBuffs[i], grade, level);
                }
            }
        }

        /// <summary>
        /// 패시브 효과를 제거합니다.
        /// </summary>
        public void RemoveOwnerBuff() {
            for (int i = 0; i < passiveData.AppliedOwnerBuffs.Length; i++) {
                if (passiveData.AppliedOwnerBuffs[i] != BuffNames.None) {
                    if (Owner.buffSystem.ContainsKey(passiveData.AppliedOwnerBuffs[i])) {
                        Owner.buffSystem.Remove(passiveData.AppliedOwnerBuffs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 패시브를 실행할 수 있는지 확인합니다.
        /// </summary>
        /// <returns></returns>
        public bool TryExecute() {
            if (receivers != null) {
                if (receivers.Count > 0) {
                    for (int i = 0; i < receivers.Count; ++i) {
                        if (receivers[i].TryExecute()) {
                            return true;
                        }
                    }

                    return false;
                }
            }

            Log.Error("{0}, 패시브를 실행할 수 없습니다. receiver가 설정되지 않았습니다.", Name.ToLogString());
            return false;
        }

        /// <summary>
        /// 패시브를 실행합니다. Trigger 조건 - Execute
        /// </summary>
        public void Execute() {
            SetCustomReferenceValue(0);
            Execute(this.position);
        }

        /// <summary>
        /// 패시브를 배치된 위치의 attackPosition으로 실행합니다.
        /// </summary>
        /// <param name="attackPosition"></param>
        public void Execute(Vector3 attackPosition) {
            ExecuteOwnerBuff();
            // Release runs after insert. A buff listed in both AppliedOwnerBuffs and
            // ReleaseOwnerBuffs therefore ends up removed.
            ExecuteReleaseOwnerBuff();
            ExecuteOwnerStack();

            SpawnCharacterFX();
            ApplyOwnerFV();

            SetCharge();
            ChangeBlink();
            ChangeAttack();
            PlayAppliedAnimation();

            // When the weapon handles the attack, the early return also skips the drop object,
            // floaty text and gear level-up.
            if (passiveData.AppliedAttackMethod != AttackMethods.None) {
                // 무기 AttackEntity를 관리하는 경우
                ActivateWeaponAttackEntity();
                return;
            }

            // A ready charge fires all stored charges with no target or attacker vital and then
            // restarts charging. Without a PassiveCharge component TryCharge is false, so the
            // passive's own attack fires instead.
            if (TryCharge()) {
                Charge(null, null);
                RestartCharge();
            } else {
                // 패시브가 공격체를 관리하는 경우
                SetAttackEntityPosition(attackPosition);
                ActivateAttackEntity();
            }

            // The drop spawns at attackPosition, even when it is zero. Only the attack placement
            // falls back to the passive's position.
            SpawnDropObject(attackPosition);

            SpawnFloatyText();
            GearLeveUp();
        }

        /// <summary>
        /// 패시브를 대상의 위치로 실행합니다. 단일 패시브만 사용
        /// </summary>
        /// <param name="targetCharacter"></param>
        public void Execute(Character targetCharacter) {
            ExecuteOwnerBuff();
            ExecuteReleaseOwnerBuff();
            ExecuteTargetBuff(targetCharacter);
            ExecuteReleaseTargetBuff(targetCharacter);
            ExecuteOwnerStack();
            ExecuteTargetStack(targetCharacter);

            SpawnCharacterFX();
            ApplyOwnerFV();
            ApplyTargetFV(targetCharacter);

            SetCharge();
            ChangeBlink();
            ChangeAttack();
            PlayAppliedAnimation();

            if (passiveData.AppliedAttackMethod != AttackMethods.None) {
                // 무기 AttackEntity를 관리하는 경우
                ActivateWeaponAttackEntity();
                return;
            }

            if (TryCharge()) {
                Charge(targetCharacter.MyVital, null);
                RestartCharge();
            } else {
                // 패시브가 공격체를 관리하는 경우
                if (passiveData.TargetVitalOffset) {
                    SetAttackEntityPosition(targetCharacter.position);
                } else {
                    SetAttackEntityPosition(this.position);
                }

                // Only Target and Owner target types fire here. Any other type, Attacker included,
                // leaves the attack unfired in this overload.
                if (passiveData.TargetType == PassiveTargetTypes.Target) {
                    ActivateAttackEntity(targetCharacter.MyVital);
                } else if (passiveData.TargetType == PassiveTargetTypes.Owner && Owner != null) {
                    ActivateAttackEntity(Owner.MyVital);
                }
            }

            // Drops always spawn at the target's position in this overload.
            if (passiveData.TargetVitalOffset) {
                SpawnDropObject(targetCharacter.position);
            } else {
                SpawnDropObject(targetCharacter.position);
            }

            SpawnFloatyText();
            GearLeveUp();
        }

        /// <summary>
        /// 패시브를 실행합니다. Hit, DamageDealt, Kill 타입의 패시브가 사용
        /// </summary>
        /// <param name="damageInfo"></param>
        public void Execute(XDamage damageInfo) {
            ExecuteOwnerBuff();
            ExecuteReleaseOwnerBuff();
            ExecuteAttackerBuff(damageInfo.Attacker);
            ExecuteTargetBuff(damageInfo.TargetCharacter);
            ExecuteReleaseTargetBuff(damageInfo.TargetCharacter);
            ExecuteOwnerStack();
            ExecuteTargetStack(damageInfo.TargetCharacter);

            SpawnCharacterFX();
            ApplyOwnerFV();
            ApplyTargetFV(damageInfo.TargetCharacter);

            SetCharge();
            ChangeBlink();
            ChangeAttack();
            PlayAppliedAnimation();

            if (passiveData.AppliedAttackMethod != AttackMethods.None) {
                // 무기 AttackEntity를 관리하는 경우
                ActivateWeaponAttackEntity();
                return;
            }

            // The attacker's vital is passed only when the record has an attacker. An
            // Attacker-targeted charge otherwise fires with a null target, which clears targets.
            if (TryCharge()) {
                if (damageInfo.Attacker != null) {
                    Charge(GetTargetVital(damageInfo), damageInfo.Attacker.MyVital);
                } else {
                    Charge(GetTargetVital(damageInfo), null);
                }

                RestartCharge();
            } else {
                // 패시브가 공격체를 관리하는 경우
                if (passiveData.TargetVitalOffset) {
                    if (damageInfo.TargetVital != null) {
                        SetAttackEntityPosition(damageInfo.TargetVital.position);
                    } else {
                        SetAttackEntityPosition(damageInfo.AttackPosition);
                    }
                } else {
                    SetAttackEntityPosition(this.position);
                }

                // The record's ChargeValue becomes the attack's charge rate.
                ActivateAttackEntity(GetTargetVital(damageInfo), damageInfo.ChargeValue);
            }

            // Drop placement follows the same TargetVitalOffset rule as the attack, except that
            // the fallback is always the recorded attack position.
            if (passiveData.TargetVitalOffset) {
                if (damageInfo.TargetVital != null) {
                    SpawnDropObject(damageInfo.TargetVital.position);
                } else {
                    SpawnDropObject(damageInfo.AttackPosition);
                }
            } else {
                SpawnDropObject(damageInfo.AttackPosition);
            }

            SpawnFloatyText();
            GearLeveUp();
        }

        /// <summary>
        /// 패시브 효과를 제거합니다.
        /// </summary>
        public void ReverseExecute() {
            RemoveOwnerBuff();
            DespawnAttackEntity();
            RollbackAttackEntity();
        }

        /// <summary>
        /// Maps TargetType to a vital. Target gives the damaged vital, Attacker gives the
        /// attacker's vital when there is an attacker, and Owner gives the owner's vital. Every
        /// other case returns null.
        /// </summary>
        private Vital GetTargetVital(XDamage damageInfo) {
            if (passiveData.TargetType == PassiveTargetTypes.Target) {
                return damageInfo.TargetVital;
            }
            if (passiveData.TargetType == PassiveTargetTypes.Attacker) {
                if (damageInfo.Attacker != null) {
                    return damageInfo.Attacker.MyVital;
                }
            }
            if (passiveData.TargetType == PassiveTargetTypes.Owner && Owner != null) {
                return Owner.MyVital;
            }

            return null;
        }

        #region Triggered Execute

        /// <summary>
        /// Removal runs before application. If the same stack name is in both fields, the existing
        /// stack is dropped, re-created with count 1, and then AddStackCount is applied with Grade
        /// and Level.
        /// </summary>
        private void ExecuteOwnerStack() {
            if (passiveData.RemoveOwnerStack != StackNames.None) {
                StackNames tid = passiveData.RemoveOwnerStack;
                if (Owner.stackSystem.ContainsKey(tid)) {
                    Owner.stackSystem.Remove(tid);
                }
            }

            if (passiveData.AppliedOwnerStack != StackNames.None) {
                if (Owner.stackSystem.ContainsKey(passiveData.AppliedOwnerStack) == false) {
                    // Add creates the stack only when it is absent. AddStackCount runs on every
                    // execution, so repeated triggers keep increasing an existing stack.
                    Owner.stackSystem.Add(passiveData.AppliedOwnerStack, Owner, 1);
                }
                Owner.stackSystem.AddStackCount(passiveData.AppliedOwnerStack, Grade, Level, this.Owner);
            }
        }

        /// <summary>
        /// Same remove-then-apply order as the owner version, on the target. The owner is recorded
        /// as the source, both when the stack is created and when it is increased.
        /// </summary>
        private void ExecuteTargetStack(Character targetCharacter) {
            if (targetCharacter == null) {
                return;
            }

            if (passiveData.RemoveTargetStack != StackNames.None) {
                StackNames tid = passiveData.RemoveTargetStack;
                if (targetCharacter.stackSystem.ContainsKey(tid)) {
                    targetCharacter.stackSystem.Remove(tid);
                }
            }

            if (passiveData.AppliedTargetStack != StackNames.None) {
                StackNames tid = passiveData.AppliedTargetStack;
                if (targetCharacter.stackSystem.ContainsKey(tid) == false) {
                    targetCharacter.stackSystem.Add(tid, Owner, 1);
                }
                targetCharacter.stackSystem.AddStackCount(tid, Grade, Level, Owner);
            }
        }

        /// <summary>
        /// Fails with an error when the data is missing or TriggerAttackMethods is null or empty,
        /// even for conditions unrelated to attack methods. Each non-None condition then adds its
        /// receivers. A repeated condition registers twice, and a second Activated without
        /// UnregisterTriggers adds another set.
        /// </summary>
        private void RegisterTriggers() {
            if (passiveData == null) {
                Log.Error("receiver를 설정하지 못했습니다. {0}", Name.ToLogString());
                return;
            }

            if (passiveData.TriggerAttackMethods == null) {
                Log.Error("receiver를 설정하지 못했습니다. {0}", Name.ToLogString());
                return;
            }

            if (passiveData.TriggerAttackMethods.Length == 0) {
                Log.Error("receiver를 설정하지 못했습니다. {0}", Name.ToLogString());
                return;
            }

            for (int i = 0; i < passiveData.TriggerConditions.Length; i++) {
                if (passiveData.TriggerConditions[i] != PassiveTriggerConditions.None) {
                    RegisterTrigger(passiveData.TriggerConditions[i]);
                }
            }

            // Logs when no condition produced a receiver, for example when every entry is None.
            if ((receivers == null) || (receivers.Count == 0)) {
                Log.Error("receiver를 설정하지 못했습니다. {0}", Name.ToLogString());
            }
        }

        /// <summary>
        /// Creates and wires receivers for one condition. Some condition pairs share a receiver
        /// type: HitEnemy and CriticalHitEnemy, DamageBarrier and BreakBarrier, UseMana and
        /// RecoveryMana. The receiver is then expected to tell them apart through the data it
        /// receives.
        /// </summary>
        private void RegisterTrigger(PassiveTriggerConditions triggerCondition) {
            PassiveTriggerReceiver receiver = null;
            switch (triggerCondition) {
                case PassiveTriggerConditions.HitEnemy:
                case PassiveTriggerConditions.CriticalHitEnemy:
                    // The receiver type depends on whether the data names the player or the
                    // monster layer as attacker. Any other layer logs an error, leaves the
                    // receiver null, and OnCreateReceiver then skips its setup.
                    if (passiveData.TriggerAttackerLayer == GameMasks.Player) {
                        receiver = new OnPlayerCharacterAttackEnemy();
                    } else if (passiveData.TriggerAttackerLayer == GameMasks.Monster) {
                        receiver = new OnMonsterCharacterAttackEnemy();
                    } else {
                        Log.Error("패시브의 트리거 공격자 레이어가 설정되지 않아 트리거를 등록할 수 없습니다. {0}, {1}", Name.ToLogString(), passiveData.TriggerAttackerLayer);
                    }
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.KillEnemy:
                    receiver = new OnPlayerCharacterKillMonster();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.DiedMonsters:
                    receiver = new OnMonsterCharacterDied();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.DiedSummons:
                    receiver = new OnSummonCharacterDied();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.Hited:
                    receiver = new OnCharacterDamaged();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.RechargeBarrier:
                    receiver = new OnPlayerCharacterBarrierRecharged();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.DamageBarrier:
                case PassiveTriggerConditions.BreakBarrier:
                    receiver = new OnPlayerCharacterBarrierDamaged();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.RecoveryHealth:
                    receiver = new OnCharacterHealed();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.UseMana:
                case PassiveTriggerConditions.RecoveryMana:
                    receiver = new OnPlayerCharacterManaChanged();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.AddBuff:
                    receiver = new OnCharacterBuffAdded();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.RemoveBuff:
                    // The choice between player and monster depends on the owner's character type.
                    // Other owner types leave the receiver null, so its setup is skipped.
                    if (Owner.Type == CharacterTypes.Player) {
                        receiver = new OnPlayerCharacterBuffRemoved();
                    } else if (Owner.Type == CharacterTypes.Monster) {
                        receiver = new OnMonsterCharacterBuffRemoved();
                    }
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.AddStack:
                    receiver = new OnCharacterStackUpdated();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.DestroyBreakable:
                    receiver = new OnBreakableDestroy();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.Animation:
                    // May add several receivers, one per animation-triggering attack method.
                    CreateReceiversForAnimation();
                    break;
                case PassiveTriggerConditions.StartGame:
                    receiver = new OnGameStarted();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.EnterStageFirst:
                    receiver = new OnStageFirstStarted();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.EnterStage:
                    receiver = new OnStageStarted();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.StartBattle:
                    // Decided once, at registration. With no game data, or when the current stage
                    // is not an in-game battle stage, no receiver is added, and later stages do
                    // not change that.
                    if (GameApp.data == null) {
                        return;
                    }
                    StageAsset stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
                    if (!stageAsset.CheckIngameBattleStage()) {
                        return;
                    }

                    receiver = new OnBattleStarted();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.ClearBattle:
                    receiver = new OnBattleRoomCleared();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.GetCurrency:
                    // Registers only when a specific currency is configured. A currency of None
                    // adds nothing and logs nothing here.
                    if (passiveData.TriggerCurrency != CurrencyNames.None) {
                        receiver = new OnCurrencyUpdated();
                        OnCreateReceiver(receiver);

                        receivers.Add(receiver);
                    }
                    break;
                case PassiveTriggerConditions.GetGear:
                    receiver = new OnGetGear();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.ExecuteActiveGear:
                    receiver = new OnExecuteActiveGear();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.CollideWithWall:
                    receiver = new OnCharacterCollideWithWall();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.SpawnCharacter:
                    // Registers a single avatar receiver if Avatar appears anywhere in the list.
                    // The return stops after the first match, so duplicate Avatar entries still
                    // give one receiver. Other character types register nothing.
                    for (int i = 0; i < passiveData.TriggerTargetCharacters.Length; i++) {
                        if (passiveData.TriggerTargetCharacters[i] == CharacterTypes.Avatar) {
                            receiver = new OnAvatarCharacterSpawned();
                            OnCreateReceiver(receiver);

                            receivers.Add(receiver);
                            return;
                        }
                    }
                    break;
                case PassiveTriggerConditions.SpawnProjectile:
                    receiver = new OnSpawnProjectile();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.Activated:
                    receiver = new OnActivated();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.Execute:
                    receiver = new OnExecute();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                case PassiveTriggerConditions.Evasion:

                    receiver = new OnPlayerCharacterEvasion();
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                    break;
                // Unhandled conditions log the data name and register nothing.
                default:
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                    break;
            }
        }

        /// <summary>
        /// Gives the receiver this passive's owner, data and entity, then calls SetChecker and
        /// Register. A null receiver is ignored.
        /// </summary>
        private void OnCreateReceiver(PassiveTriggerReceiver receiver) {
            if (receiver != null) {
                receiver.SetOwner(this.Owner);
                receiver.SetData(this.passiveData);
                receiver.SetPassiveEntity(this);
                receiver.SetChecker();

                receiver.Register();
            }
        }

        /// <summary>
        /// Adds one receiver per triggering attack method, with the variant chosen by TriggerTime.
        /// Charge, ChargeAttack, Dash and DashAttack have no Event variant, so Event timing logs an
        /// error for them. Dash and DashAttack share one receiver. Example: methods {Attack, Skill}
        /// with Event give the attack and skill animation-event receivers.
        /// </summary>
        private void CreateReceiversForAnimation() {
            PassiveTriggerReceiver receiver = null;

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.AirAttack)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterAirAttackAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.Event) {
                    receiver = new OnPlayerCharacterAirAttackAnimationEvent();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterAirAttackAnimationEnd();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.Attack)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterAttackAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.Event) {
                    receiver = new OnPlayerCharacterAttackAnimationEvent();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterAttackAnimationEnd();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.Charge)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterChargeAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterChargeAnimationEnd();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.ChargeAttack)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterChargeAttackAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterChargeAttackAnimationEnd();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.Skill)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterSkillAttackAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterSkillAttackAnimationEnd();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.Event) {
                    receiver = new OnPlayerCharacterSkillAnimationEvent();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            if (checker.ContainsTrigger(PassiveTriggerAttackMethods.Dash) ||
                checker.ContainsTrigger(PassiveTriggerAttackMethods.DashAttack)) {
                receiver = null;
                if (passiveData.TriggerTime == PassiveTriggerTime.Start) {
                    receiver = new OnPlayerCharacterDashAnimationStart();
                } else if (passiveData.TriggerTime == PassiveTriggerTime.End) {
                    receiver = new OnPlayerCharacterDashAnimationEnd();
                }

                if (receiver != null) {
                    OnCreateReceiver(receiver);

                    receivers.Add(receiver);
                } else {
                    Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
                }
            }

            // The count covers the whole list, including receivers added earlier for other
            // conditions. It logs only when nothing at all has been registered.
            if (receivers.Count == 0) {
                Log.Error("패시브의 Receiver를 등록하지 못했습니다. {0}, AttackMethod: {1}, Time: {2}",
                    passiveData.Name.ToLogString(), passiveData.TriggerAttackMethod_, passiveData.TriggerTime);
            }
        }

        /// <summary>
        /// Unregisters each receiver and empties the list, logging null entries instead of calling
        /// them. A second call finds an empty list and returns.
        /// </summary>
        public void UnregisterTriggers() {
            if ((receivers == null) || (receivers.Count == 0)) {
                return;
            }

            for (int i = 0; i < receivers.Count; ++i) {
                if (receivers[i] != null) {
                    receivers[i].Unregister();
                } else {
                    Log.Error("receiver가 Null값을 가집니다. {0}, index: {1}", Name.ToLogString(), i);
                }
            }

            receivers.Clear();
        }

        /// <summary>
        /// Runs Execute() once for every matching entry, re-checking TryExecute each time. A
        /// condition listed twice may therefore fire twice.
        /// </summary>
        public void ExecuteTrigger(PassiveTriggerConditions condition) {
            // 일부 패시브는 실행 조건이 Activated입니다.
            // ex) 캐논디 패시브 일부
            for (int i = 0; i < passiveData.TriggerConditions.Length; i++) {
                if (passiveData.TriggerConditions[i] == condition) {
                    if (TryExecute()) {
                        Execute();
                    }
                }
            }
        }

        #endregion Triggered Execute

        #endregion Triggered Execute

        #region Virtual Method
        /// <summary>
        /// Upgrades the configured gear in the global game data. It runs only when IsLevelUp is set
        /// and a gear is named, at the end of each Execute that does not hand off to the weapon.
        /// </summary>
        private void GearLeveUp() {
            if (this.passiveData.IsLevelUp == false) {
                return;
            }

            if (this.passiveData.Gear != GearNames.None) {
                GameApp.data.gear.Upgrade(this.passiveData.Gear);
            }
        }

        #endregion Virtual Method

        #region Get

        /// <summary>
        /// 성장 수치 값을 반환합니다. 레벨에 따라 증가하지 않는 패시브에서는 참조하지 않습니다.
        /// </summary>
        /// <returns></returns>
        protected float GetConditionAddValue() {
            if (Level > 1) {
                if (passiveData.AllowedLevelConditionValue != 0) {
                    if (Level >= passiveData.AllowedLevelConditionValue) {
                        return passiveData.ConditionAddValue;
                    }
                } else {
                    return passiveData.ConditionAddValue * (Level - 1);
                }
            }

            return 0;
        }

        #endregion Get

        /// <summary>
        /// Integer view of Name. Reading converts the enum to an int, and writing converts an int
        /// back into Name.
        /// </summary>
        public int TID {
            get {
                return BitConvert.Enum32ToInt(this.Name);
            }
            set {
                this.Name = BitConvert.IntToEnum32<PassiveNames>(value);
            }
        }

        /// <summary>
        /// Overwrites all four references from the hierarchy. OnInit fills only the ones still
        /// null.
        /// </summary>
        public override void AutoGetComponents() {
            this.Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            this.CurrentAttack = GetComponentInChildren<AttackEntity>();
            this.PassiveCharge = GetComponent<PassiveCharge>();
            this.DropObjectSpawner = GetComponentInChildren<DropObjectSpawnerFromPassive>();
        }

        /// <summary>
        /// Fills in any reference not already assigned. The owner is looked up among parent
        /// objects, while the attack and drop spawner come from the children.
        /// </summary>
        protected override void OnInit() {
            base.OnInit();

            if (Owner == null) {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (CurrentAttack == null) {
                CurrentAttack = GetComponentInChildren<AttackEntity>();
            }

            if (PassiveCharge == null) {
                PassiveCharge = GetComponent<PassiveCharge>();
            }

            if (DropObjectSpawner == null) {
                DropObjectSpawner = GetComponentInChildren<DropObjectSpawnerFromPassive>();
            }
        }

        #region Lean.Pool.IPoolable
        /// <summary>
        /// Spawning needs no work; setup happens in Activated.
        /// </summary>
        public void OnSpawn() {
        }

        /// <summary>
        /// Unregisters the receivers so a pooled instance stops listening before it is reused.
        /// </summary>
        public void OnDespawn() {
            UnregisterTriggers();
        }
        #endregion Lean.Pool.IPoolable

        /// <summary>
        /// Release also unregisters the receivers, covering objects that leave without going
        /// through the pool.
        /// </summary>
        protected override void OnRelease() {
            base.OnRelease();

            UnregisterTriggers();
        }

        /// <summary>
        /// Name ends up as passiveName. LoadData keys on Name, so this must come before LoadData.
        /// </summary>
        public void SetName(PassiveNames passiveName) {
            this.TID = BitConvert.Enum32ToInt(passiveName);
            this.Name = passiveName;
        }

        /// <summary>
        /// 패시브 등급을 설정합니다.
        /// </summary>
        /// <param name="grade"></param>
        public void SetGrade(int grade) {
            this.Grade = grade;
        }

        /// <summary>
        /// 패시브 레벨을 설정합니다.
        /// </summary>
        /// <param name="level"></param>
        public void SetLevel(int level) {
            this.Level = level;
            checker.SetLevel(level);
        }

        /// <summary>
        /// Also gives this object the owner's layer. The checker is updated even when the owner is
        /// null.
        /// </summary>
        public void SetOwner(Character owner) {
            this.Owner = owner;
            checker.SetOwner(this.Owner);

            if (Owner != null) {
                this.gameObject.layer = Owner.gameObject.layer;
            }
        }

        /// <summary>
        /// 패시브 활성화 여부
        /// </summary>
        /// <returns></returns>
        public bool CheckLock() {
            return isLocked;
        }

        /// <summary>
        /// 패시브 사용을 잠급니다.
        /// </summary>
        public void Lock() {
            isLocked = true;
        }

        /// <summary>
        /// 패시브 사용을 해제합니다.
        /// </summary>
        public void Unlock() {
            isLocked = false;
        }

        #region Passive State

        /// <summary>
        /// Replaces passiveData with a fresh clone for Name. The checker is given the same
        /// instance.
        /// </summary>
        public override void LoadData() {
            passiveData = JsonDataManager.FindPassiveDataClone(this.Name);
            checker.SetData(passiveData);
        }

        /// <summary>
        /// The order matters for callers. Receivers and the own attack exist before the
        /// Activated-condition trigger fires, and that trigger runs before ActivatedCharge gives
        /// the charge component its level and data.
        /// </summary>
        public void Activated() {
            localPosition = passiveData.Offset;

            RegisterTriggers();
            SpawnAttackEntity();
            SetupDropObjectSpawner();

            ExecuteTrigger(PassiveTriggerConditions.Activated);
            ActivatedCharge();
        }

        /// <summary>
        /// Gives the charge component the current level and data, stops any charge in progress,
        /// clears the first-charge and charge state, and then lets it auto-charge or auto-execute
        /// as configured.
        /// </summary>
        private void ActivatedCharge() {
            if (this.PassiveCharge != null) {
                this.PassiveCharge.SetLevel(this.Level);
                this.PassiveCharge.SetPassiveData(this.passiveData);
                this.PassiveCharge.StopCharge();
                this.PassiveCharge.ResetFirstCharge();
                this.PassiveCharge.ResetCharge();
                this.PassiveCharge.AutoChargeOnActivated();
                this.PassiveCharge.AutoExecuteOnActivated();
            }
        }

        /// <summary>
        /// Full teardown. It removes buffs, pools the own attack, clears charging FX, unregisters
        /// receivers and restores weapon hitmarks, then pools this object. Nothing should use the
        /// instance afterwards.
        /// </summary>
        public void Deactivated() {
            RemoveOwnerBuff();
            DespawnAttackEntity();

            if (this.PassiveCharge != null) {
                this.PassiveCharge.ClearChargingFX();
            }

            UnregisterTriggers();
            RollbackAttackEntity();

            Despawn();
        }

        /// <summary>
        /// Returns this object to the pool, which triggers OnDespawn.
        /// </summary>
        public void Despawn() {
            ResourcesManager.Despawn(this.gameObject);
        }

        /// <summary>
        /// Each of grade and level is re-applied only when it changes. For example, grade 1 to 2
        /// with level unchanged updates only grades. Owner buffs and the drop spawner are refreshed
        /// on every call.
        /// </summary>
        public void Replace(int grade, int level) {
            if (this.Grade != grade) {
                SetGrade(grade);
                SetAttackEntityGrade(grade);
            }

            if (this.Level != level) {
                SetLevel(level);
                SetAttackEntityLevel(level);
            }

            ReplaceOwnerBuff(grade, level);
            SetupDropObjectSpawner();
        }
        #endregion Passive State

        /// <summary>
        /// Switches the owner's blink setting when the data names one. A missing owner is logged,
        /// and a missing blink system is ignored.
        /// </summary>
        private void ChangeBlink() {
            if (passiveData.AppliedOwnerBlink == BlinkNames.None) {
                return;
            }

            if (Owner == null) {
                Log.Error("{0}, 패시브 독립체에 오너 캐릭터가 설정되지 않았습니다.", this.Name.ToLogString());
                return;
            }

            if (Owner.blinkSystem != null) {
                Owner.blinkSystem.ChangeBlink(passiveData.AppliedOwnerBlink);
            }
        }

        /// <summary>
        /// 로직시 캐릭터가 준비 상태인지 체크 합니다. ex) 스킬 준비 상태
        /// </summary>
        /// <returns>캐릭터에 패시브 충전 기능이 없거나, 패시브 충전 기능이 설계되지 않은 경우, 충전이 된 상태일 경우 true 반환 </returns>
        public bool CheckCharge() {
            if (PassiveCharge == null) {
                return true;
            } else {
                if (!passiveData.UseCharge) {
                    return true;
                }
                if (PassiveCharge.IsCharged) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delegates to the charge component. It returns false when there is none, which sends
        /// Execute down the own-attack path.
        /// </summary>
        private bool TryCharge() {
            if (PassiveCharge != null) {
                return PassiveCharge.TryCharge();
            }

            return false;
        }

        /// <summary>
        /// Fires ChargeMaxCount times. Each round positions the attack, removes one charge and
        /// activates it against the chosen vital. With ChargeMaxCount 3, the attack fires three
        /// times in one Execute. With 0, nothing fires, but the caller still restarts charging.
        /// </summary>
        private void Charge(Vital targetVital, Vital attackerVital) {
            for (int i = 0; i < passiveData.ChargeMaxCount; i++) {
                SetChargeAttackEntityPosition(targetVital);
                DoChargeAttack(passiveData.AppliedAttackMethod);

                if (passiveData.TargetType == PassiveTargetTypes.Target) {
                    ActivateAttackEntity(targetVital);
                } else if (passiveData.TargetType == PassiveTargetTypes.Attacker) {
                    ActivateAttackEntity(attackerVital);
                } else if (passiveData.TargetType == PassiveTargetTypes.Owner && Owner != null) {
                    ActivateAttackEntity(Owner.MyVital);
                }
            }
        }

        /// <summary>
        /// Clears the stored charge, stops any running charge and starts a new cycle, in that
        /// order.
        /// </summary>
        private void RestartCharge() {
            if (PassiveCharge != null) {
                PassiveCharge.ResetCharge();
                PassiveCharge.StopCharge();
                PassiveCharge.StartCharge();
            }
        }

        /// <summary>
        /// Removes a charge from the component for the given attack method. Charge passes the
        /// data's AppliedAttackMethod here.
        /// </summary>
        public void DoChargeAttack(AttackMethods attackMethod) {
            if (PassiveCharge != null) {
                PassiveCharge.RemoveCharge(attackMethod);
            }
        }

        /// <summary>
        /// Reached only through Charge after TryCharge succeeded, so PassiveCharge is set. A
        /// non-zero charging-FX position wins. Otherwise the target's position is used under
        /// TargetVitalOffset, and the passive's own position in every other case.
        /// </summary>
        private void SetChargeAttackEntityPosition(Vital targetVital) {
            if (CurrentAttack != null) {

                Vector3 position = this.PassiveCharge.GetChargingFXPosition();
                if (!VectorEx.IsZero(position)) {
                    SetAttackEntityPosition(position);

                    return;
                }

                if (passiveData.TargetVitalOffset) {
                    if (targetVital != null) {
                        SetAttackEntityPosition(targetVital.position);
                        return;
                    }

                    SetAttackEntityPosition(this.position);
                    return;
                }

                SetAttackEntityPosition(this.position);
            }
        }

        /// <summary>
        /// 드롭 오브젝트 스포너를 설정합니다.
        /// </summary>
        private void SetupDropObjectSpawner() {
            if (passiveData.DropObjectType == DropObjectTypes.None) {
                return;
            }

            if (DropObjectSpawner == null) {
                return;
            }

            DropObjectSpawner.Setup();
        }

        /// <summary>
        /// Moves the spawner to the given position. It spawns at once when the delay is zero,
        /// otherwise after the configured delay through a coroutine timer.
        /// </summary>
        private void SpawnDropObject(Vector3 attackPosition) {
            if (passiveData.DropObjectType == DropObjectTypes.None) {
                return;
            }
            if (DropObjectSpawner == null) {
                return;
            }

            this.DropObjectSpawner.position = attackPosition;
            if (passiveData.DropObjectSpawnDelayTime.IsZero()) {
                this.DropObjectSpawner.Spawn();
            } else {
                CoroutineNextTimer(passiveData.DropObjectSpawnDelayTime, DropObjectSpawner.Spawn);
            }
        }

        /// <summary>
        /// Builds a new mover on each call. The owner is both the moved character and the caster.
        /// </summary>
        protected void ApplyOwnerFV() {
            if (passiveData.AppliedOwnerFV != FVNames.None) {
                ForceVelocityMover forceVelocity = new ForceVelocityMover();
                forceVelocity.SetOwner(Owner);
                forceVelocity.SetCaster(Owner);
                forceVelocity.SetUp(passiveData.AppliedOwnerFV);
                Owner.SetForceVelocity(forceVelocity);
            }
        }

        /// <summary>
        /// The target is moved and the owner is recorded as the caster.
        /// </summary>
        protected void ApplyTargetFV(Character targetCharacter) {
            if (passiveData.AppliedTargetFV != FVNames.None) {
                ForceVelocityMover forceVelocity = new ForceVelocityMover();
                forceVelocity.SetOwner(targetCharacter);
                forceVelocity.SetCaster(Owner);
                forceVelocity.SetUp(passiveData.AppliedTargetFV);
                targetCharacter.SetForceVelocity(forceVelocity);
            }
        }

        /// <summary>
        /// Spawns the data's DamageFX at this passive's transform, oriented by the owner's facing.
        /// It is skipped when the name is null or empty.
        /// </summary>
        private void SpawnCharacterFX() {
            string damageFX = passiveData.DamageFX;
            if (!string.IsNullOrEmpty(damageFX)) {
                ResourcesManager.SpawnVFX(damageFX, this.transform, Owner.FacingRight);
            }
        }

        /// <summary>
        /// 패시브가 발동될 때 플로티 텍스트를 생성합니다.
        /// </summary>
        private void SpawnFloatyText() {
            if (Owner != null) {
                if (Owner.floatyTextManager != null) {
                    Owner.floatyTextManager.SpawnFloatyPassiveText(this.Name);
                }
            }
        }

        /// <summary>
        /// Sets the owner's charging buff when the data names one and the owner has a charge
        /// system.
        /// </summary>
        private void SetCharge() {
            if (Owner != null) {
                if (Owner.chargeSystem != null) {
                    if (passiveData.ChargingBuff != BuffNames.None) {
                        Owner.chargeSystem.SetChargingBuff(passiveData.ChargingBuff);
                    }
                }
            }
        }
    }
}
