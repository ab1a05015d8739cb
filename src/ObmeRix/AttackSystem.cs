/*
 * Drives a character's attacks by forwarding each request (basic, air, charge, skill, parry,
 * dying, dash, force-jump, dive, sub-weapon) to the child WeaponEntity, which holds the
 * AttackEntity objects. It also tracks three Order counters for the normal, skill and dash attack
 * sequences. Setup runs LoadData, which clones the weapon data for the owner's weapon name into
 * DataWeapon, then RefreshMaxOrder, which sizes the counters from that data, the owner's stats and
 * the weapon's arrays. Most calls do nothing, or return false, null or 0, when WeaponEntity is
 * missing. A coroutine timer sends the normal attack order back to its first step after an idle
 * period.
 */
using System.Collections;
using UnityEngine;
using ObmeRix.Data;
using ObmeRix.UI;

namespace ObmeRix
{
    /// <summary>
    /// 캐릭터 공격 시스템
    /// </summary>
    public class AttackSystem : XBehaviour
    {
        /// <summary>
        /// Character that wields this system. It is found among parent components if left unset,
        /// and is read for its weapon name, stats, target and log name.
        /// </summary>
        public Character Owner;
        /// <summary>
        /// Transform of the owner's TargetVital. This class copies it only in AutoSetting and
        /// OnInit, and only when both the owner and its TargetVital exist.
        /// </summary>
        public Transform TargetTM;
        /// <summary>
        /// Weapon whose AttackEntity objects do the actual work; it is taken from children if
        /// unset. Nearly every method here null-checks it first.
        /// </summary>
        public WeaponEntity WeaponEntity;
        /// <summary>
        /// Seconds of idle time after which the normal attack order returns to its first step. A
        /// value approximately zero means the reset timer is never started.
        /// </summary>
        public float ResetAttackOrderCooldownTime;

        /// <summary>
        /// Position in the normal attack sequence. Its current value selects the entity used by the
        /// parameterless CheckTargetInAttackableArea and CheckAttackCooldown.
        /// </summary>
        public Order WeaponAttackOrder = new Order();
        /// <summary>
        /// Position in the skill sequence. Its current value picks which skill entity starts its
        /// cooldown in OnSkillAnimationEnd.
        /// </summary>
        public Order SkillAttackOrder = new Order();
        /// <summary>
        /// Position in the dash attack sequence, read by the parameterless CheckDashAttackCooldown.
        /// </summary>
        public Order DashAttackOrder = new Order();

        /// <summary>
        /// Seconds counted by the reset timer coroutine; it is set back to zero each time the
        /// coroutine starts.
        /// </summary>
        protected float m_resetAttackOrderElapsedTime;
        protected float m_distanceToTarget;
        /// <summary>
        /// Stored by DoCharge and read by DoChargeAttack and DoChargeMaxAttack. DoCharge must run
        /// before either of them, or they use the previous value.
        /// </summary>
        protected float _chargeTime;

        //예약된 코루틴들
        protected Coroutine _resetAttackOrderCoroutine;
        protected IEnumerator skillHoldingCoroutine;

        /// <summary>
        /// Clone of the weapon's JSON data, filled by LoadWeaponData. RefreshMaxAttackOrder and
        /// FindWeaponEntity only act when it is non-null.
        /// </summary>
        [HideInInspector]
        public WeaponData DataWeapon;

        #region SetUp

        /// <summary>
        /// LoadData must run before RefreshMaxOrder, because the normal attack maximum is computed
        /// from DataWeapon.
        /// </summary>
        public override void AutoSetting()
        {
            LoadData();

            if (Owner != null && Owner.TargetVital != null)
            {
                TargetTM = Owner.TargetVital.transform;
            }

            RefreshMaxOrder();
        }

        /// <summary>
        /// Assigns both references unconditionally, replacing any value set in the inspector.
        /// </summary>
        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            WeaponEntity = GetComponentInChildren<WeaponEntity>();
        }

        /// <summary>
        /// Unlike AutoGetComponents, it looks up Owner and WeaponEntity only while they are still
        /// null, so existing assignments are kept.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (WeaponEntity == null)
            {
                WeaponEntity = GetComponentInChildren<WeaponEntity>();
            }

            if (Owner != null && Owner.TargetVital != null)
            {
                TargetTM = Owner.TargetVital.transform;
            }
        }

        /// <summary>
        /// Needs Owner and its weaponSystem to be set, since the weapon name comes from there.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            LoadWeaponData(Owner.weaponSystem.WeaponName);
        }

        #endregion SetUp

        /// <summary>
        /// Asks the entity for the current normal attack step whether the target is inside its
        /// area. It returns false when the weapon or that entity is missing, and logs only a
        /// missing weapon.
        /// </summary>
        public virtual bool CheckTargetInAttackableArea()
        {
            if (WeaponEntity == null)
            {
                Log.Error("현재 무기 독립체를 설정하지 않았습니다. Owner: {0}", Owner.Name.ToLogString());
                return false;
            }

            AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Attack, WeaponAttackOrder.current);
            if (attackEntity == null)
            {
                return false;
            }

            return attackEntity.CheckTargetInArea();
        }

        /// <summary>
        /// Same check for an explicit step instead of WeaponAttackOrder.current, with the same
        /// fallbacks.
        /// </summary>
        public virtual bool CheckTargetInAttackableArea(int attackOrder)
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Attack, attackOrder);
                if (attackEntity != null)
                {
                    return attackEntity.CheckTargetInArea();
                }
            }
            else
            {
                Log.Error("현재 무기 독립체를 설정하지 않았습니다. Owner: {0}", Owner.Name.ToLogString());
            }

            return false;
        }

        /// <summary>
        /// Uses the weapon's single-argument Attack lookup rather than the current step, then asks
        /// that entity whether attacking is possible.
        /// </summary>
        public virtual bool CheckAttackable()
        {
            if (WeaponEntity != null)
            {
                var attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Attack);
                if (attackEntity != null)
                {
                    return attackEntity.CheckAttackable();
                }
            }

            return false;
        }

        #region Basic Attack

        /// <summary>
        /// Always plays weapon attack 0; the index overload below selects another.
        /// </summary>
        public void DoAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.WeaponAttack(0);
            }
        }

        public void DoAttack(int index)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.WeaponAttack(index);
            }
        }

        public void StopAttack(int index)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopWeaponAttack(index);
            }
        }

        public void StopNormalAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopNormalAttackAll();
            }
        }

        public void DoAirAttack(int index)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.WeaponAirAttack(index);
            }
        }

        #endregion Basic Attack

        #region Charge Attack

        /// <summary>
        /// Only records the time; nothing fires until DoChargeAttack or DoChargeMaxAttack reads it.
        /// </summary>
        public virtual void DoCharge(float chargeTime)
        {
            _chargeTime = chargeTime;
        }

        public void DoChargeAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoChargeAttack(_chargeTime);
            }
        }

        /// <summary>
        /// Fires the full charge attack when the weapon's rate for the stored time is 1 or more,
        /// otherwise the partial one with the same time. For example, a rate of 0.6 leads to
        /// DoChargeMinAttack(_chargeTime).
        /// </summary>
        public void DoChargeMaxAttack()
        {
            if (WeaponEntity != null)
            {
                if (WeaponEntity.GetChargeMaxAttackRate(_chargeTime) >= 1)
                {
                    WeaponEntity.DoChargeMaxAttack();
                    return;
                }

                WeaponEntity.DoChargeMinAttack(_chargeTime);
            }
        }

        public void StopChargeAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopChargeAttack();
            }
        }

        #endregion Charge Attack

        #region Skill Attack

        /// <summary>
        /// Returns true only when a weapon exists and it reports that the skill of that order
        /// started.
        /// </summary>
        public bool StartSkillAttack(int order)
        {
            if (WeaponEntity != null)
            {
                if (WeaponEntity.StartSkillAttack(order))
                {
                    return true;
                }
            }

            return false;
        }

        public void StopSkillAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopSkillAttack();
            }
        }

        public void StopSkillAttackAll()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopSkillAttackAll();
            }
        }

        #endregion Skill Attack

        #region Parrying Attack

        /// <summary>
        /// The parameterless overload uses order 0, as do the parameterless dying, dash attack,
        /// force-jump and dive methods below.
        /// </summary>
        public virtual void DoParryingAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoParryingAttack(0);
            }
        }

        public virtual void DoParryingAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoParryingAttack(order);
            }
        }

        #endregion Parrying Attack

        #region Dying Attack

        public virtual void DoDyingAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoDyingAttack(0);
            }
        }

        public virtual void DoDyingAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoDyingAttack(order);
            }
        }

        #endregion Dying Attack

        #region Dash

        public virtual void StartDash()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartDash();
            }
        }

        #endregion Dash

        #region Dash Attack

        public virtual void StartDashAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartDashAttack(0);
            }
        }

        public virtual void StartDashAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartDashAttack(order);
            }
        }

        /// <summary>
        /// Stops every dash attack; the index overload stops only one.
        /// </summary>
        public void StopDashAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopDashAttackAll();
            }
        }

        public void StopDashAttack(int index)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopDashAttack(index);
            }
        }

        #endregion Dash Attack

        #region ForceJump Attack

        public virtual void DoForceJumpAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartForceJumpAttack(0);
            }
        }

        public virtual void DoForceJumpAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartForceJumpAttack(order);
            }
        }

        public virtual void StopForceJumpAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopForceJumpAttack(0);
            }
        }

        public virtual void StopForceJumpAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopForceJumpAttack(order);
            }
        }

        #endregion ForceJump Attack

        #region Dive Attack

        public virtual void DoDiveAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartDiveAttack(0);
            }
        }

        public virtual void DoDiveAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StartDiveAttack(order);
            }
        }

        public virtual void StopDiveAttack()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopDiveAttack(0);
            }
        }

        public virtual void StopDiveAttack(int order)
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.StopDiveAttack(order);
            }
        }

        #endregion Dive Attack

        #region Sub Weapon

        public void SubweaponFire()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.DoSubWeaponFire();
            }
        }

        #endregion Sub Weapon

        #region 스킬 사용 후의 정리

        /// <summary>
        /// 스킬 애니메이션이 끝나면 실행됩니다.
        /// 이벤트로 사용하지 않고, 로직에서 호출합니다.
        /// </summary>
        public virtual void OnSkillAnimationEnd()
        {
            // Every skill is stopped first, whichever step is current, before the cooldown below
            // starts.
            StopSkillAttackAll();

            // 스킬의 쿨타임 설정
            // 스킬 애니메이션이 끝나고,
            // 캐릭터의 상태가 스킬 사용 가능이 될 때 쿨타임을 시작합니다.
            AttackEntity attackEntity = GetAttackEntity(CharacterAttackTypes.Skill, SkillAttackOrder.current);
            // If no entity exists for SkillAttackOrder.current, no cooldown is started and nothing
            // is logged.
            if (attackEntity != null)
            {
                attackEntity.StartCooldown(CooldownTypes.AnimationExit);
            }
        }

        #endregion 스킬 사용 후의 정리

        #region GetAttackEntity

        /// <summary>
        /// These lookups pass straight through to WeaponEntity and return null (or 0 for the
        /// length) when no weapon is set.
        /// </summary>
        public AttackEntity GetAttackEntity(HitmarkNames hitmarkName)
        {
            if (WeaponEntity != null)
            {
                return WeaponEntity.GetAttackEntity(hitmarkName);
            }

            return null;
        }

        public AttackEntity GetAttackEntity(CharacterAttackTypes characterAttack)
        {
            if (WeaponEntity != null)
            {
                return WeaponEntity.GetAttackEntity(characterAttack);
            }

            return null;
        }

        public AttackEntity GetAttackEntity(CharacterAttackTypes characterAttack, int order)
        {
            if (WeaponEntity != null)
            {
                return WeaponEntity.GetAttackEntity(characterAttack, order);
            }
            return null;
        }

        public AttackEntity[] GetAttackEntities(CharacterAttackTypes characterAttack)
        {
            if (WeaponEntity != null)
            {
                return WeaponEntity.GetAttackEntities(characterAttack);
            }

            return null;
        }

        public int GetAttackEntitiesLength(CharacterAttackTypes characterAttack)
        {
            if (WeaponEntity != null)
            {
                return WeaponEntity.GetAttackEntitesLength(characterAttack);
            }

            return 0;
        }

        #endregion GetAttackEntity

        #region Cooldown

        /// <summary>
        /// Reports whether the current normal attack step is cooling down. A missing weapon or
        /// entity also yields false.
        /// </summary>
        public virtual bool CheckAttackCooldown()
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Attack, WeaponAttackOrder.current);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        public virtual bool CheckAttackCooldown(int order)
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Attack, order);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any skill entity is cooling down, not only the current one; the loop stops at
        /// the first match.
        /// </summary>
        public virtual bool CheckSkillCooldown()
        {
            if (WeaponEntity != null)
            {
                AttackEntity[] attackEntities = WeaponEntity.GetAttackEntities(CharacterAttackTypes.Skill);
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    AttackEntity attackEntity = attackEntities[i];
                    if (attackEntity.IsCooldown)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public virtual bool CheckSkillCooldown(int order)
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.Skill, order);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the weapon's single-argument SubWeapon lookup; the order overload selects a
        /// specific entry.
        /// </summary>
        public virtual bool CheckSubWeaponCooldown()
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.SubWeapon);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        public virtual bool CheckSubWeaponCooldown(int order)
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.SubWeapon, order);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        public virtual bool CheckDashAttackCooldown()
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.DashAttack, DashAttackOrder.current);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        public virtual bool CheckDashAttackCooldown(int order)
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.DashAttack, order);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the one entity returned by the single-argument ForceJumpAttack lookup; there is
        /// no order overload.
        /// </summary>
        public virtual bool CheckForceJumpCooldown()
        {
            if (WeaponEntity != null)
            {
                AttackEntity attackEntity = WeaponEntity.GetAttackEntity(CharacterAttackTypes.ForceJumpAttack);
                if (attackEntity != null)
                {
                    return attackEntity.IsCooldown;
                }
            }

            return false;
        }

        /// <summary>
        /// 쿨다운 프로그레스바 설정
        /// </summary>
        public void SetCooldownProgressBar(CharacterAttackTypes characterAttack, UICooldownProgressBar progressBar)
        {
            // Requires WeaponEntity to be set. Every non-null entity of the given type receives
            // the same progress bar.
            AttackEntity[] atts = WeaponEntity.GetAttackEntities(characterAttack);
            if (atts == null)
            {
                return;
            }

            for (int i = 0; i < atts.Length; i++)
            {
                if (atts[i] != null)
                {
                    atts[i].SetCooldownProgressBar(progressBar);
                }
            }
        }

        /// <summary>
        /// 퍼센티지 쿨다운 감소
        /// </summary>
        public void ReduceCooldown(CharacterAttackTypes characterAttack, float statValue)
        {
            // Passes the same percentage to each entity of the given type; a null array does
            // nothing.
            var atts = GetAttackEntities(characterAttack);
            if (atts != null)
            {
                for (int i = 0; i < atts.Length; i++)
                {
                    atts[i].ReduceCooldown(statValue);
                }
            }
        }

        /// <summary>
        /// 고정값 쿨다운 감소
        /// </summary>
        public void ReduceFixedCooldown(CharacterAttackTypes characterAttack, float statValue)
        {
            // Same as ReduceCooldown, but passes a fixed amount to ReduceFixedCooldown on each
            // entity.
            var atts = GetAttackEntities(characterAttack);
            if (atts != null)
            {
                for (int i = 0; i < atts.Length; i++)
                {
                    atts[i].ReduceFixedCooldown(statValue);
                }
            }
        }

        #endregion Cooldown

        /// <summary>
        /// Virtual entry point; the base version only runs InitializeAttackEntites.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeAttackEntites();
        }

        public void InitializeAttackEntites()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.InitializeWeapon();
            }
            else
            {
                Log.Error("무기 독립체를 설정하지 않았습니다. Owner: {0}", Owner.Name.ToLogString());
            }
        }

        public void InitializeDamageValue()
        {
            if (WeaponEntity != null)
            {
                WeaponEntity.InitializeDamageValue();
            }
            else
            {
                Log.Error("무기 독립체를 설정하지 않았습니다. Owner: {0}", Owner.Name.ToLogString());
            }
        }

        /// <summary>
        /// WeaponNames.None leaves DataWeapon unchanged without logging. Any other name replaces
        /// DataWeapon with the lookup result even when it fails, and a null or None-named result is
        /// logged.
        /// </summary>
        public void LoadWeaponData(WeaponNames weaponName)
        {
            if (weaponName != WeaponNames.None)
            {
                DataWeapon = JsonDataManager.FindWeaponDataClone(weaponName);
                if (DataWeapon == null || DataWeapon.Name == WeaponNames.None)
                {
                    Log.Error("무기 데이터를 불러오는 데 실패했습니다. {0}", weaponName.ToLogString());
                }
            }
        }

        /// <summary>
        /// Returns the held WeaponEntity only when weapon data has been loaded and its WeaponName
        /// equals the requested name; otherwise it returns null.
        /// </summary>
        public WeaponEntity FindWeaponEntity(WeaponNames weaponName)
        {
            if (DataWeapon != null && weaponName == WeaponEntity.WeaponName)
            {
                return WeaponEntity;
            }

            return null;
        }

        /// <summary>
        /// Refreshes all three limits together. The normal limit needs DataWeapon, and the skill
        /// and dash limits need WeaponEntity.
        /// </summary>
        private void RefreshMaxOrder()
        {
            RefreshMaxAttackOrder();
            RefreshMaxSkillOrder();
            RefreshMaxDashOrder();
        }

        #region 일반공격 순서

        /// <summary>
        /// 일반공격 순서를 첫번째로 설정합니다.
        /// </summary>
        public void SetFirstAttackOrder()
        {
            WeaponAttackOrder.First();
        }

        public void SetLastAttackOrder()
        {
            WeaponAttackOrder.Last();
        }

        /// <summary>
        /// 일반공격 순서를 설정합니다.
        /// </summary>
        public void SetCurrentAttackOrder(int order)
        {
            // Order.Set returns false when it rejects the value. The log then shows the current,
            // requested and maximum values.
            if (WeaponAttackOrder.Set(order) == false)
            {
                Log.Error("{0}, 일반공격 순서를 설정할 수 없습니다. 현재: {1}, 변경하려는 순서: {2} 최대: {3}", WeaponEntity.WeaponName.ToLogString(), WeaponAttackOrder.current, order, WeaponAttackOrder.max);
            }
        }

        public void NextCurrentAttackOrder()
        {
            // When Next refuses to advance, the log reports current + 1 as the requested step.
            if (WeaponAttackOrder.Next() == false)
            {
                Log.Error("{0}, 일반공격 순서를 다음으로 설정할 수 없습니다. 현재: {1}, 변경하려는 순서: {2} 최대: {3}",
                    WeaponEntity.WeaponName.ToLogString(), WeaponAttackOrder.current, WeaponAttackOrder.current + 1, WeaponAttackOrder.max);
            }
        }

        /// <summary>
        /// 무기 데이터와 추가 공격 횟수 스탯에 따라 일반공격 최대순서 길이를 갱신합니다.
        /// </summary>
        public void RefreshMaxAttackOrder()
        {
            // The maximum is a last index, like Skill.Length - 1: AttackMaxOrder minus one, plus
            // the AdditionalAttackCount stat. For example, AttackMaxOrder 3 with 1 extra attack
            // gives max 3, so steps 0 to 3.
            if (DataWeapon != null && DataWeapon.Name != WeaponNames.None)
            {
                int basicMax = DataWeapon.AttackMaxOrder - 1;
                int additional = 0;
                // The stat is optional; without it no extra steps are added.
                if (Owner.statSystem.ContainsKey(StatNames.AdditionalAttackCount))
                {
                    additional = Owner.statSystem.FindValueToInt(StatNames.AdditionalAttackCount);
                }

                int max = basicMax + additional;
                WeaponAttackOrder.SetMax(max);
            }
            else
            {
                if (WeaponEntity != null)
                {
                    Log.Error("{0}, 일반공격의 최대순서를 설정할 수 없습니다. 무기 데이터가 설정되어있지 않습니다.", WeaponEntity.WeaponName.ToLogString());
                }
                else
                {
                    Log.Error("{0}의 일반공격의 최대순서를 설정할 수 없습니다. 무기 데이터가 설정되어있지 않습니다.", Owner.Name.ToLogString());
                }
            }
        }

        #endregion 일반공격 순서

        #region 스킬공격 순서

        /// <summary>
        /// True when the skill order is at its maximum, as judged by Order.CheckMax.
        /// </summary>
        public bool CheckLastSkillOrder()
        {
            return SkillAttackOrder.CheckMax();
        }

        public void SetFirstSkillOrder()
        {
            SkillAttackOrder.First();
        }

        /// <summary>
        /// 스킬 공격 순서를 설정합니다.
        /// </summary>
        public void SetCurrentSkillOrder(int order)
        {
            // Unlike SetCurrentAttackOrder, the result of Set is ignored, so a rejected value is
            // not logged.
            SkillAttackOrder.Set(order);
        }

        public void NextCurrentSkillOrder()
        {
            SkillAttackOrder.Next();
        }

        /// <summary>
        /// 스킬공격 최대순서 갱신
        /// </summary>
        public void RefreshMaxSkillOrder()
        {
            if (WeaponEntity != null)
            {
                // Last skill index; for example, three skills give max 2.
                int max = WeaponEntity.Skill.Length - 1;
                SkillAttackOrder.SetMax(max);
            }
            else
            {
                Log.Error("스킬공격의 최대순서를 설정할 수 없습니다. 무기 데이터가 설정되어있지 않습니다. Owner:{0}", Owner.Name.ToLogString());
            }
        }

        #endregion 스킬공격 순서

        #region 대시공격 순서

        public void SetFirstDashOrder()
        {
            DashAttackOrder.First();
        }

        public void SetLastDashOrder()
        {
            DashAttackOrder.Last();
        }

        /// <summary>
        /// 대시공격 순서를 설정합니다.
        /// </summary>
        public void SetCurrentDashOrder(int order)
        {
            DashAttackOrder.Set(order);
        }

        /// <summary>
        /// 대시공격 최대 순서를 설정합니다.
        /// </summary>
        public void SetMaxDashOrder(int order)
        {
            // Sets the dash maximum directly. A later RefreshMaxDashOrder replaces it with
            // DashAttack.Length - 1.
            DashAttackOrder.SetMax(order);
        }

        /// <summary>
        /// 대시공격 최대순서 갱신
        /// </summary>
        public void RefreshMaxDashOrder()
        {
            if (WeaponEntity != null)
            {
                // Last dash attack index; for example, two entries give max 1.
                int max = WeaponEntity.DashAttack.Length - 1;
                DashAttackOrder.SetMax(max);
            }
            else
            {
                Log.Error("대시공격의 최대순서를 설정할 수 없습니다. 무기 데이터가 설정되어있지 않습니다. Owner:{0}", Owner.Name.ToLogString());
            }
        }

        #endregion 대시공격 순서

        #region Cooldown Timer

        /// <summary>
        /// Starts the idle reset only when no timer is running and the duration is not
        /// approximately zero. Calls made while it runs neither restart nor extend it, because the
        /// handle stays set until the coroutine finishes.
        /// </summary>
        public virtual void StartAttackOrderCooldownTimer()
        {
            if (_resetAttackOrderCoroutine == null)
            {
                if (Mathf.Approximately(ResetAttackOrderCooldownTime, 0.0f) == false)
                {
                    _resetAttackOrderCoroutine = StartXCoroutine(ProcessResetAttackOrderCooldownTimer());
                }
            }
        }

        /// <summary>
        /// Cancels a pending reset by passing the handle by reference to StopXCoroutine. The
        /// current normal attack order is left unchanged.
        /// </summary>
        public void StopAttackOrderCooldownTimer()
        {
            StopXCoroutine(ref _resetAttackOrderCoroutine);
        }

        private IEnumerator ProcessResetAttackOrderCooldownTimer()
        {
            // Time is added after each end-of-frame wait using Time.deltaTime. For example, a 1.5
            // s setting at 60 fps loops about 90 frames before the order resets.
            m_resetAttackOrderElapsedTime = 0.0f;
            while (m_resetAttackOrderElapsedTime < ResetAttackOrderCooldownTime)
            {
                yield return new WaitForEndOfFrame();
                m_resetAttackOrderElapsedTime += Time.deltaTime;
            }

            SetFirstAttackOrder();
            // Clearing the handle lets StartAttackOrderCooldownTimer start a new timer later.
            _resetAttackOrderCoroutine = null;
        }

        #endregion Cooldown Timer
    }
}
