/*
 * Computes the damage a single hit deals and keeps a readable trace of each step. Callers fill in
 * the hitmark, target and attacking entity (SetHitmark, SetTarget, SetAttackEntity), load a base
 * value with LoadDefaultDamage or SetCustomDamageValue and a baseline bonus with
 * LoadAdditionalDamageValue, then call CalculateResultDamage. That method seeds two running
 * totals, a rate and a fixed amount, lets many stat-driven steps add into them, and writes
 * _resultDamageValue as round(max(minimum, (base + fixed) * max(0, 1 + rate) + second fixed)).
 * Charge attacks and vital-scaled hitmarks take their own shorter paths. CalculateCriticalDamage
 * and CalculateReductionDamage each read and rewrite _resultDamageValue, so they act on whatever
 * the earlier steps left there. Most steps append to a shared StringBuilder only while the damage
 * log tag is on.
 */
using System.Text;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// Holds the inputs and the intermediate values of one damage calculation. Public fields can be
	/// set directly or through the Set methods. The private fields are running totals that the
	/// calculation steps add into and that CalculateResultDamage, CalculateCriticalDamage and
	/// CalculateReductionDamage combine.
	/// </summary>
	[System.Serializable]
	public class XDamage
	{
		/// <summary>
		/// Scales proportional rates as value + addValue * (Level - 1), so Level 1 uses the table
		/// value alone. It is also passed to HitmarkCalculator as the level when the base damage
		/// comes straight from the hitmark table.
		/// </summary>
		public int Level = 1;

		/// <summary>
		/// Set by SetHitmark together with DataHitmark. Many steps switch on this name to pick
		/// hitmark-specific bonuses.
		/// </summary>
		public HitmarkNames HitmarkName;
		/// <summary>
		/// A clone fetched by SetHitmark. Nearly every calculation step reads it, so it must be set
		/// before any of them run.
		/// </summary>
		public ObmeRix.Data.HitmarkAssetData DataHitmark; // 히트마크 데이타
		/// <summary>
		/// Loaded only when the hitmark names a weapon. IsPowerAttack needs it to compare the
		/// attack order with the weapon's last combo order.
		/// </summary>
		public ObmeRix.Data.WeaponData DataWeapon; // 무기 데이타
		/// <summary>
		/// Set by SetTarget along with TargetCharacter. Steps that scale on target health return
		/// early or use zero when it is null.
		/// </summary>
		public Vital TargetVital;
		public Character TargetCharacter;

		/// <summary>
		/// Set by SetAttackEntity. AttackPosition reads it and falls back to Vector3.zero when it
		/// is null.
		/// </summary>
		public AttackEntity AttackEntity;
		/// <summary>
		/// Null for hits that do not come from a projectile. That turns off the distance, pierce,
		/// chained-projectile and continuous-skill bonuses, which all return early without it.
		/// </summary>
		public Projectile AttackProjectile;

		/// <summary>
		/// Passed as the grade to HitmarkCalculator.CalculateDamage when the base comes from the
		/// hitmark table.
		/// </summary>
		public int GradeTID; // 스킬 등급
		/// <summary>
		/// Multiplies the charge-path result only when _isChargeAttack is set. For a player
		/// attacker, a zero value is replaced by 1 before it can zero out the damage.
		/// </summary>
		public float ChargeValue; // 플레이어 차지 값
		/// <summary>
		/// Written by TryCritical. The entity-based reference cases in
		/// CalculateProportionalReferenceValue also overwrite it through GetReferenceDamage.
		/// </summary>
		public bool IsCritical;

		/// <summary>
		/// Changed only through SetAttacker, which SetAttackEntity and ResetAttackEntity call.
		/// Nearly every bonus step returns early or reads zero when it is null.
		/// </summary>
		private Character _attacker;

		/// <summary>
		/// Base damage before any bonus. LoadDefaultDamage or SetCustomDamageValue fill it, and
		/// SetProportionalDamage replaces it for target-health hitmarks. The fixed bonuses are
		/// added to it before the rate multiplier is applied.
		/// </summary>
		private int _defaultDamageValue; // 기본 피해량 (모든 피해량 증가 적용된 값)
		/// <summary>
		/// Final damage of the current stage. The result, critical and reduction steps each
		/// overwrite it in turn.
		/// </summary>
		private int _resultDamageValue; // 대미지 결과 (치명타 계산 적용된 값)
		/// <summary>
		/// Floor applied after every stage so bonuses, crits or reductions cannot push a hit below
		/// it. It is 1 when the base is nonzero and 0 otherwise, except on the charge path, which
		/// takes it from the proportional minimum.
		/// </summary>
		private int _minDamageValue; // 최소 피해량

		/// <summary>
		/// Baseline values from LoadAdditionalDamageValue. They are copied into the additional
		/// totals at the start of each calculation, so they count only if that loader ran first.
		/// </summary>
		private float _defaultDamageRate;   // 기본 피해 비율
		private float _defaultFixedDamage;  // 기본 피해량 고정 값

		/// <summary>
		/// Running rate bonus that many steps add into. A value of 0.25 multiplies the base plus
		/// fixed damage by 1.25.
		/// </summary>
		private float _additionalDamageRate;   // 추가 피해 비율
		/// <summary>
		/// Running flat bonus. It is added to the base before the rate multiplier, so it is scaled
		/// by the rate too.
		/// </summary>
		private float _additionalFixedDamage;  // 추가 피해량 고정 값
		/// <summary>
		/// Flat bonus added after the rate multiplier, so the rate does not scale it. The
		/// killing-blow branch is the only step here that adds to it.
		/// </summary>
		private float _additionalFixedDamage2; // 추가 피해량 고정 값

		/// <summary>
		/// Extra multiplier from a critical hit, applied as result * (1 + rate). It is reset to 0
		/// whenever the critical gate or roll fails.
		/// </summary>
		private float _criticalDamageRate;  // 치명타 피해 계산
		/// <summary>
		/// Reduction totals gathered from the target's stats by CalculateReductionDamageValue. Both
		/// are reset at the start of each reduction pass.
		/// </summary>
		private float _reductionDamageRate;  // 감소 피해 비율
		private float _reductionFixedDamage; // 감소 피해량 고정 값
		/// <summary>
		/// Damage after reductions but before the lower floor is applied. It is kept for
		/// ToLogString.
		/// </summary>
		private float _reductionDamageValue; // 감소 피해량

		// 공격 대상
		private int _anotherCount;
		/// <summary>
		/// Copied from the attack entity and written into the log dump.
		/// </summary>
		private int _anotherMaxCount;
		/// <summary>
		/// Hit index within a sequence, set by SetDamageIndex. The continuous-skill rate bonus and
		/// the burn fixed bonus both multiply by it.
		/// </summary>
		private int _damageIndex;

		/// <summary>
		/// Set by CalculateChargeDamageValue for charge and charge-projectile hitmarks.
		/// CalculateChargeDamage multiplies by ChargeValue only while it is true.
		/// </summary>
		public bool _isChargeAttack; // 차지 공격 피해 처리시 true 처리
		private bool _didAttack;

		/// <summary>
		/// One builder shared by every trace call. ClearString and ToLogString empty it, so a dump
		/// taken mid-calculation discards the trace gathered so far.
		/// </summary>
		private StringBuilder _stringBuilder = new StringBuilder();

		#region 피해 계산

		/// <summary>
		/// 완성 피해량 설정
		/// </summary>
		private void ApplyDefaultDamageValue()
		{
			// Seeds the running totals from the baselines, so a repeated calculation starts fresh
			// instead of stacking onto the previous one. Self-damage hitmarks start from zero and
			// ignore the attacker's general bonuses.
			if (DataHitmark.IsDamageSelf == false)
			{
				_additionalDamageRate = _defaultDamageRate;
				_additionalFixedDamage = _defaultFixedDamage;
				_additionalFixedDamage2 = 0;
			}
			else
			{
				// This line and the attacker line below write to the builder directly, so they are
				// logged whether or not the damage log tag is on.
				_stringBuilder.AppendLine("스스로를 공격하는 피해는 기본 피해 증가를 사용하지 않는다.");
				if (Attacker != null)
				{
					StringAppend("스스로를 공격하는 피해는 기본 피해 증가를 사용하지 않는다. {0}, {1}", LogStringEx.ToLogString(HitmarkName), LogStringEx.ToLogString(Attacker.Name));
					_stringBuilder.AppendFormat("공격자: {0}", LogStringEx.ToLogString(Attacker.Name));
				}
				else
				{
					StringAppend("스스로를 공격하는 피해는 기본 피해 증가를 사용하지 않는다. {0}", LogStringEx.ToLogString(HitmarkName));
				}
				_additionalDamageRate = 0;
				_additionalFixedDamage = 0;
				_additionalFixedDamage2 = 0;
			}
		}

		/// <summary>
		/// 최소 피해량 설정
		/// </summary>
		private void SetMinDamageValue()
		{
			// A hit with no base damage keeps a floor of 0, so a zero-damage hitmark is not lifted
			// to 1. CalculateResultDamage calls this before SetProportionalDamage, so the floor
			// reflects the loaded base.
			if (_defaultDamageValue == 0)
			{
				// 참조 비례값이 없는 경우의 최소 피해량은 0 적용한다.
				_minDamageValue = 0;
			}
			else
			{
				_minDamageValue = 1;
			}
		}

		/// <summary>
		/// 참조 피해량, 최소 피해량, 최소 참조 비례값 설정
		/// </summary>
		public void SetProportionalDamage()
		{
			// Rebuilds the base for the three target-health types from the target's current
			// vitals. Every other type returns early and leaves _defaultDamageValue untouched. A
			// null TargetVital leaves the total at 0, so the base becomes 0.
			int proportionalTotalValue = 0;

			switch (DataHitmark.ProportionalType)
			{
				case ProportionalTypes.MaxHealthOfTarget:
					if (TargetVital != null)
					{
						proportionalTotalValue = TargetVital.MaxHealth;
					}
					break;

				case ProportionalTypes.CurrentHealthOfTarget:
					if (TargetVital != null)
					{
						proportionalTotalValue = TargetVital.CurrentHealth;
					}
					break;

				case ProportionalTypes.MissingHealthOfTarget:
					if (TargetVital != null)
					{
						proportionalTotalValue = TargetVital.MaxHealth - TargetVital.CurrentHealth;
					}
					break;

				default:
					return;
			}

			float proportionalValue = DataHitmark.ProportionalValue;
			float proportionalAddValue = DataHitmark.ProportionalAddValue;

			float customDamage = proportionalValue;
			// The Level > 0 check keeps Level 0 from subtracting one step of the add value. For
			// example, value 0.05, add value 0.01 and Level 3 give 0.07.
			if (Level > 0)
			{
				customDamage += (proportionalAddValue * (Level - 1));
			}

			// Continuing the example, a 2000 max-health target and a rate of 0.07 give a base of
			// 140. Rounding here differs from the ceiling used by CalculateProportionalDamage.
			_defaultDamageValue = Mathf.RoundToInt(proportionalTotalValue * customDamage);
			StringAppend("ReferenceType: {0}, ReferenceHitmark: {1}, ReferenceValue: {2}, proportionalTotalValue:{3}, CustomDamage: {4}",
				HitmarkName.ToLogString(),
				DataHitmark.ProportionalType,
				DataHitmark.ProportionalHitmark.ToLogString(),
				proportionalTotalValue,
				customDamage,
				(proportionalTotalValue * customDamage).ToSelectString());
		}

		/// <summary>
		/// 군중 제어시 추가 피해량 계산
		/// </summary>
		private void CalculateDamageAtCrowdControl()
		{
			// Adds the attacker's crowd-control bonus only when the target is blocked from moving.
			if (TargetCharacter == null)
			{
				return;
			}
			if (Attacker == null)
			{
				return;
			}

			if (TargetCharacter.IsBlockedState(BuffState.Move) == false)
			{
				return;
			}

			float statValue = Attacker.statSystem.FindValue(StatNames.AdditionalDamageAtCrowdControl);
			if (statValue.IsZero() == false)
			{
				_additionalDamageRate += statValue;
				StringAppend("이동불가인 적에게 가하는 추가 비율 피해량: {0}", statValue.GetPercentString());
			}
		}

		/// <summary>
		/// 상태 효과를 가진 적에게 추가 피해량 계산
		/// </summary>
		private void CalculateDamageAtStateEffect()
		{
			if (TargetCharacter == null)
			{
				return;
			}
			if (Attacker == null)
			{
				return;
			}

			float statValue = 0;
			// The per-state bonus is multiplied by how many state-effect buffs the target has. A
			// charge or skill stat only counts when that stat lists the current attack method. For
			// example, 0.05 per effect with 3 effects adds 0.15.
			int buffCount = TargetCharacter.buffSystem.GetStateEffectBuffCount();
			if (CheckStatContainsAttackMethod(StatNames.AdditionalChargeDamageAtStateEffect))
			{
				statValue += StatEx.FindValue(StatNames.AdditionalChargeDamageAtStateEffect, Attacker);
			}
			if (CheckStatContainsAttackMethod(StatNames.AdditionalSkillDamageAtStateEffect))
			{
				statValue += StatEx.FindValue(StatNames.AdditionalSkillDamageAtStateEffect, Attacker);
			}
			if ((statValue * buffCount).IsZero() == false)
			{
				_additionalDamageRate += (statValue * buffCount);
				StringAppend("상태이상인 적에게 가하는 추가 비율 피해량: {0}, 상태이상 수: {1}",
					statValue.GetPercentString(),
					buffCount);
			}
		}

		/// <summary>
		/// 도트피해 상태야 피해량 계산
		/// </summary>
		private void CalculateDamageWithType()
		{
			// Applies only when neither the attacker nor the target is of Player type. The bonus
			// values are read from the player's stats, not the attacker's.
			float statValue = 0f;

			if (Attacker == null || TargetCharacter == null)
			{
				return;
			}
			if (Attacker.Type == CharacterTypes.Player)
			{
				return;
			}
			if (TargetCharacter.Type == CharacterTypes.Player)
			{
				return;
			}

			if (DataHitmark.DamageType == DamageTypes.Bleeding)
			{
				// Bleeding also adds the target's own bleeding-weakness stat on top of the
				// player's bleeding bonus.
				statValue = StatEx.FindPlayerValue(StatNames.BleedingDamage);
				statValue += FindTargetCharacterStatValue(StatNames.BleedingWeakness);
			}
			else if (DataHitmark.DamageType == DamageTypes.Burn)
			{
				statValue = StatEx.FindPlayerValue(StatNames.BurnDamage);
			}
			else if (DataHitmark.DamageType == DamageTypes.Poisoning)
			{
				statValue = StatEx.FindPlayerValue(StatNames.PoisonDamage);
			}

			if (statValue.IsZero() == false)
			{
				_additionalDamageRate += statValue;
				StringAppend("{0}, {1} 추가 비율 피해량: {1}",
					HitmarkName.ToLogString(),
					DataHitmark.DamageType,
					statValue.GetPercentString());
			}
		}

		/// <summary>
		///강한 공격 피해량 계산
		/// </summary>
		private void CalculatePowerAttackDamageValue()
		{
			// Only the normal and projectile-normal methods qualify, and only when IsPowerAttack
			// says this is the final combo hit. In that case both a rate bonus and a flat bonus
			// may apply.
			if (Attacker != null)
			{
				if (AttackMethod == AttackMethods.NormalAttack || AttackMethod == AttackMethods.ProjectileNormal)
				{
					if (IsPowerAttack == true)
					{
						float rateValue = FindAttackerStatValue(StatNames.PowerAttackDamage);
						float fixedValue = FindAttackerStatValue(StatNames.FixedPowerAttackDamage);
						if (rateValue.IsZero() == false)
						{
							StringAppend("강한 공격 추가 비율 피해량: {0}", rateValue.GetPercentString());
							_additionalDamageRate += rateValue;
						}
						if (fixedValue.IsZero() == false)
						{
							StringAppend("강한 공격 추가 고정 피해량: {0}", fixedValue);
							_additionalFixedDamage += fixedValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// 공격자의 체력에 비례한 무기 피해량 증가 계산
		/// </summary>
		private void CalculateOwnerHealthDamageValue()
		{
			if (Attacker == null)
			{
				return;
			}
			// 공격자의 최대 체력일 때 추가 피해량 계산
			if (Attacker.MyVital.CurrentHealth == Attacker.MyVital.MaxHealth)
			{
				float statValue = FindAttackerStatValue(StatNames.WeaponDamageAtOwnerMaxHealth);
				if (statValue.IsZero() == false)
				{
					StringAppend("공격자 최대 체력일 때 추가 비율 피해량 : {0}", statValue.GetPercentString());
					_additionalDamageRate += statValue;
				}
			}
		}

		/// <summary>
		/// 적의 체력에 비례한 공격력 증가 계산
		/// </summary>
		private void CalculateTargetHealthDamageValue()
		{
			if (TargetVital == null)
			{
				return;
			}

			// Scales the per-step stat by the number of 10% health steps the target has lost. For
			// example, HealthRate 0.65 floors to 6, giving 10 - 6 = 4 steps, so a 0.02 stat adds
			// 0.08. At 0.89 the count is 2.
			if (TargetVital.HealthRate < 0.9f)
			{
				// 적의 잃은 체력 10% 마다 모든 피해량 증가
				float statValue = FindAttackerStatValue(StatNames.TotalDamageBasedOnMissingHealth);
				if (statValue.IsZero() == false)
				{
					int bonusPercent = Mathf.FloorToInt(TargetVital.HealthRate * 10f);
					statValue *= (10 - bonusPercent);
					StringAppend("적의 잃은 체력 10% 마다 모든 피해량 증가: {0}%", statValue.GetPercentString());
					_additionalDamageRate += statValue;
				}
			}

			// The thresholds are separate checks and stack. A target below 40% health also gets
			// the below-50% bonus.
			if (TargetVital.HealthRate < 0.5f)
			{
				float statValue = FindAttackerStatValue(StatNames.TotalDamageBelowHalfHealth);
				if (statValue.IsZero() == false)
				{
					StringAppend("적 체력 50% 이하 추가 비율 피해량 : {0}", statValue.GetPercentString());
					_additionalDamageRate += statValue;
				}
			}
			if (TargetVital.HealthRate < 0.4f)
			{
				float statValue = FindAttackerStatValue(StatNames.TotalDamageBelowFortyHealth);
				if (statValue.IsZero() == false)
				{
					StringAppend("적 체력 40% 이하 추가 비율 피해량 : {0}", statValue.GetPercentString());
					_additionalDamageRate += statValue;
				}
			}

			// 공격 방식이 스킬일 때
			if (TargetVital.HealthRate < 1.0f && XAttackComparer.IsSkill(AttackMethod))
			{
				float statValue = FindAttackerStatValue(StatNames.SkillDamageBasedOnMissingHealth);
				if (statValue.IsZero() == false)
				{
					float lostHealth = TargetVital.MaxHealth - TargetVital.CurrentHealth;
					float totalDamage = Mathf.CeilToInt(lostHealth * statValue);
					StringAppend("잃은 체력 비례 스킬공격 추가 비율 피해량 : {0} * {1} = {2}", statValue.GetPercentString(), LogStringEx.ToStatString(lostHealth), LogStringEx.ToStatString(totalDamage));
					_additionalFixedDamage += totalDamage;
				}
			}
		}

		/// <summary>
		/// 특정 상태이상을 가진 적에게 추가 피해량 계산
		/// </summary>
		private void CalculateWeaknessDamageValue()
		{
			// Reads the weakness stat from the target rather than the attacker, so it applies
			// whether or not an attacker is set.
			float statValue = FindTargetCharacterStatValue(StatNames.Weakness);
			if (statValue.IsZero() == false)
			{
				_additionalDamageRate += statValue;
				StringAppend("약화 (피해 증가) 비율 피해량 : {0}", statValue.GetPercentString());
			}

			if (DataHitmark == null)
			{
				return;
			}

			// 스킬 공격
			switch (DataHitmark.AttackMethod)
			{
				case AttackMethods.SkillAttack:
				case AttackMethods.ProjectileSkill:
					{
						statValue = FindTargetCharacterStatValue(StatNames.SkillWeakness);
						if (statValue.IsZero() == false)
						{
							_additionalDamageRate += statValue;
							StringAppend("스킬 약화 (피해 증가) 비율 피해량 : {0}", statValue.GetPercentString());
						}
						break;
					}
			}
		}

		/// <summary>
		/// 거리 비례 추가 비율 피해량 계산
		/// </summary>
		protected void CalculateDistanceDamageValue()
		{
			// The rate grows with whole units of projectile travel. The cap applies only when the
			// max stat is nonzero.
			if (AttackProjectile == null)
			{
				return;
			}

			if (CheckStatContainsAttackMethod(StatNames.DistanceAttackDamage) == false)
			{
				return;
			}

			float statValue = FindAttackerStatValue(StatNames.DistanceAttackDamage);
			float maxValue = FindAttackerStatValue(StatNames.DistanceMaxAttackDamage);

			// For example, a MoveDistance of 7.8 floors to 7. With 0.02 per unit that gives 0.14,
			// which a max of 0.1 clamps down to 0.1.
			float currentDistance = Mathf.FloorToInt(AttackProjectile.MoveDistance);
			float damageRate = statValue * currentDistance;
			if (damageRate.IsZero() == false)
			{
				if (maxValue.IsZero() == false)
				{
					damageRate = Mathf.Clamp(damageRate, 0, maxValue);
				}
				StringAppend("적과의 거리: {0}, 거리 1당 피해량: {1}, 적용되는 최종 거리별 추가 비율 피해량: {2}",
					HitmarkName.ToLogString(),
					currentDistance,
					statValue.ToStatString(),
					damageRate.GetPercentString());
				_additionalDamageRate += damageRate;
			}
		}

		/// <summary>
		/// 관통 피해량 계산
		/// </summary>
		private void CalculatePierceDamageValue()
		{
			if (Attacker == null)
			{
				return;
			}
			if (AttackProjectile == null)
			{
				return;
			}

			// A projectile that has passed through nothing gets no pierce bonus.
			if (AttackProjectile.ThroughCount == 0)
			{
				return;
			}

			if (Attacker.statSystem.ContainsKey(StatNames.PierceAttackDamage) == false)
			{
				return;
			}

			CharacterStat attackerStat = Attacker.statSystem.Find(StatNames.PierceAttackDamage);
			// A stat still at its default value is treated as absent.
			if (attackerStat.IsDefaultValue == true)
			{
				return;
			}

			float perPierce = attackerStat.Value;
			// For example, 3 pass-throughs at 0.05 each add 0.15 to the rate.
			float totalDamage = AttackProjectile.ThroughCount * perPierce;

			StringAppend("발사체 관통 피해 증가! 관통 수:{0} * 스탯:{1} = 비율 피해량:{2}",
				AttackProjectile.ThroughCount,
				perPierce.GetPercentString(),
				totalDamage.GetPercentString());
			_additionalDamageRate += totalDamage;
		}

		/// <summary>
		/// 연쇄 스킬 발사체 피해량 계산
		/// </summary>
		private void CalculateSkillAnotherDamageValue()
		{
			// Applies only to player skill projectiles of the Another type that have at least one
			// chain step recorded from the attack entity.
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}

			if (_anotherCount <= 0)
			{
				return;
			}
			if (AttackProjectile == null)
			{
				return;
			}
			if (AttackProjectile.ProjectileType != ProjectileTypes.Another)
			{
				return;
			}
			if (XAttackComparer.IsSkill(DataHitmark.AttackMethod) == false)
			{
				return;
			}

			// The flat part is added before the zero check, so a zero stat adds nothing and is
			// simply not logged.
			float fixedValue = Attacker.statSystem.FindValueToInt(StatNames.FixedSkillAnotherDamage);
			_additionalFixedDamage += fixedValue;

			if (fixedValue.IsZero() == false)
			{
				StringAppend("연쇄 스킬 발사체 고정 피해량: {0}", fixedValue);
			}

			float perAnother = Attacker.statSystem.FindValue(StatNames.SkillAnotherDamage);
			float maxValue = Attacker.statSystem.FindValue(StatNames.MaxSkillAnotherDamage);
			// The rate is the smaller of per-step * count and the max stat. With per-step 0.1, 4
			// steps and max 0.3 the result is 0.3. A max stat of 0 makes any positive product give
			// 0.
			float totalDamage = Mathf.Min(perAnother * _anotherCount, maxValue);

			if (totalDamage.IsZero() == false)
			{
				StringAppend("연쇄 스킬 발사체 비율 피해량: {0} * {1} = {2}",
					perAnother.GetPercentString(),
					_anotherCount,
					totalDamage.GetPercentString());
				_additionalDamageRate += totalDamage;
			}
		}

		/// <summary>
		/// 젬의 수에 따른 피해량 계산
		/// </summary>
		private void CalculateWeaponDamageValueByGem()
		{
			// Applies only to player weapon attacks that are not tied to a gear or a damage core.
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}
			if (DataHitmark.LinkedGear != GearNames.None)
			{
				return;
			}
			if (DataHitmark.DamageCore != CoreTypes.None)
			{

				return;
			}
			if (XAttackComparer.IsWeaponAttack(AttackMethod) == false)
			{
				return;
			}

			float gemPerDamage = Attacker.statSystem.FindValue(StatNames.WeaponDamageByGem);
			if (gemPerDamage.IsZero() == false)
			{
				int haveGemCount = GameApp.data.currency.Get(CurrencyNames.Gem);
				// Counts whole hundreds of gems. For example, 350 gems floor to 3, so a 0.02 stat
				// adds 0.06 to the rate.
				float totalDamage = Mathf.FloorToInt(haveGemCount * 0.01f) * gemPerDamage;
				StringAppend("젬 100개마다 피해량 증가. 젬의 개수:{0} * stat:{1} = {2}",
					haveGemCount, gemPerDamage, totalDamage.ToStatString());
				_additionalDamageRate += totalDamage;
			}
		}

		/// <summary>
		/// 연속 스킬 피해량 계산
		/// </summary>
		private void CalculateSkillContinuousDamageValue()
		{
			// Applies only to player skill projectiles after the first hit of a sequence, since
			// DamageIndex must be above 0.
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}

			if (DamageIndex <= 0)
			{
				return;
			}

			if (AttackProjectile == null)
			{
				return;
			}
			if (XAttackComparer.IsSkill(DataHitmark.AttackMethod) == false)
			{
				return;
			}

			float fixedValue = Attacker.statSystem.FindValueToInt(StatNames.FixedSkillContinuousDamage);
			if (fixedValue.IsZero() == false)
			{
				_additionalFixedDamage += fixedValue;
				StringAppend("연속 스킬 고정 피해량: {0}", fixedValue);
			}

			float perAnother = Attacker.statSystem.FindValue(StatNames.SkillContinuousDamage);
			float maxValue = Attacker.statSystem.FindValue(StatNames.MaxSkillContinuousDamage);
			// Capped like the chained-projectile bonus. For example, per-hit 0.05 at index 4 with
			// max 0.15 gives 0.15.
			float totalDamage = Mathf.Min(perAnother * (DamageIndex), maxValue);

			if (totalDamage.IsZero() == false)
			{
				_additionalDamageRate += totalDamage;
				StringAppend("연속 스킬 발사체 비율 피해량: {0} * {1} = {2}",
					perAnother.GetPercentString(),
					DamageIndex,
					totalDamage.GetPercentString());
			}
		}

		/// <summary>
		/// 공중 적 공격시 스킬 추가 피해량 계산
		/// </summary>
		private void CalculateSkillDamageToAirValue()
		{
			// Skips hitmarks with no data or a TID of 0, non-skill methods, non-player attackers
			// and targets standing on the ground.
			if (DataHitmark == null || DataHitmark.TID == 0)
			{
				return;
			}

			if (XAttackComparer.IsSkill(DataHitmark.AttackMethod) == false)
			{
				return;
			}
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}
			if (TargetCharacter == null)
			{
				return;
			}

			// 지상 대상에게는 적용하지 않음
			if (TargetCharacter.collisionController.IsGrounded == true)
			{
				return;
			}

			// The air bonus is read from the target's stats through FindTargetCharacterStatValue.
			float statValue = FindTargetCharacterStatValue(StatNames.SkillDamageToAir);
			if (statValue.IsZero() == false)
			{
				_additionalDamageRate += statValue;
				StringAppend("공중 적에게 가하는 스킬 추가 비율 피해량: {0}", statValue.GetPercentString());
			}
		}

		/// <summary>
		/// 연속 스킬 강화 버프에 따른 피해량 계산
		/// </summary>
		private void CalculateEnhanceBuffDamageValue()
		{
			// Adds whatever rate and flat bonus the buff entity reports when the player attacker
			// carries the hitmark's enhance buff.
			if (Attacker == null)
			{
				return;
			}

			if (!(Attacker is PlayerCharacter))
			{
				return;
			}

			if (Attacker.buffSystem.ContainsKey(DataHitmark.EnhanceBuff) == false)
			{
				return;
			}

			BuffEntity buffEntity = Attacker.buffSystem.FindEntity(DataHitmark.EnhanceBuff);
			if (buffEntity != null)
			{
				float enhancedDamageRate = buffEntity.GetEnhanceDamageRate();
				float enhancedFixedDamage = buffEntity.GetEnhanceFixedDamage();

				if (enhancedDamageRate.IsZero() == false)
				{
					StringAppend("연속 스킬 추가 비율 피해량: {0}", enhancedDamageRate.GetPercentString());
					_additionalDamageRate += enhancedDamageRate;
				}
				if (enhancedFixedDamage.IsZero() == false)
				{
					StringAppend("연속 스킬 추가 비율 피해량: {0}", enhancedFixedDamage.ToStatString());
					_additionalFixedDamage += enhancedFixedDamage;
				}
			}
		}

		/// <summary>
		/// 무기 개조 보유 기술 피해량 처리
		/// </summary>
		private void CalculateEnhanceHitmarkDamageValue()
		{
			// Only hitmarks linked to a weapon enhancement reach the per-name switch below.
			if (DataHitmark.LinkedEnhance == EnhanceNames.None)
			{
				return;
			}

			switch (DataHitmark.Name)
			{
				// 전기톱 무기개조 [칼날균열]
				case HitmarkNames.BladeRiftProjectile:
					{
						float totalDamage = FindAttackerStatValue(StatNames.BladeRiftDamage);
						if (totalDamage.IsZero() == false)
						{
							_additionalDamageRate += totalDamage;
							StringAppend("전기톱 무기개조 [칼날균열] 비율 피해량 : {0}", totalDamage.GetPercentString());
						}
					}
					break;

				// 전기톱 무기개조 [사슬갈퀴]
				case HitmarkNames.ChainRakeProjectile:
				case HitmarkNames.ChainRakeReturnProjectile:
					{
						float chainRakePierceDamage = FindAttackerStatValue(StatNames.ChainRakeDamage);
						if (chainRakePierceDamage.IsZero() == false)
						{
							_additionalDamageRate += chainRakePierceDamage;
							StringAppend("전기톱 무기개조 [사슬갈퀴] 비율 피해량 : {0}", chainRakePierceDamage.GetPercentString());
						}
					}
					break;

				// 도끼 무기개조 [질풍 대시]
				case HitmarkNames.SpinDash:
				case HitmarkNames.SpinDashTarget:
				case HitmarkNames.SpinDash3Target:
				case HitmarkNames.SpinDash5Area:
					{
						float totalDamage = FindAttackerStatValue(StatNames.SpinDashDamage);
						if (totalDamage.IsZero() == false)
						{
							_additionalDamageRate += totalDamage;
							StringAppend("도끼 무기개조 [질풍 대시] 비율 피해량 : {0}", totalDamage.GetPercentString());
						}
					}
					break;

				// 총 무기개조 [직선 로켓]
				case HitmarkNames.StraightRocketFireProjectile:
					{
						float totalDamage = FindAttackerStatValue(StatNames.StraightRocketDamage);
						if (totalDamage.IsZero() == false)
						{
							_additionalDamageRate += totalDamage;
							StringAppend("총 무기개조 [직선 로켓] 비율 피해량 : {0}", totalDamage.GetPercentString());
						}
					}
					break;

				// 사슬낫 무기개조 [맹독폭발]
				case HitmarkNames.DeadlyPoisonExplosion:
					{
						// This case and the killing-blow case read the global player's stats,
						// while the cases above read the attacker's.
						float totalDamage = FindPlayerStatValue(StatNames.DeadlyPoisonExplosionDamage);
						if (totalDamage.IsZero() == false)
						{
							_additionalDamageRate += totalDamage;
							StringAppend("사슬낫 무기개조 [맹독폭발] 비율 피해량 : {0}", totalDamage.GetPercentString());
						}
					}
					break;

				// 둠 무기개조 [킬링 블로우]
				case HitmarkNames.KillingBlow:
					{
						// The flat amount goes into _additionalFixedDamage2, so the rate total
						// does not scale it. For example, 200 flat with a 1.5 multiplier stat adds
						// 300 after the rate step. With a zero multiplier the 200 is added as is.
						float totalDamage = FindPlayerStatValue(StatNames.FixedKillingBlowDamage);
						if (totalDamage.IsZero() == false)
						{
							float statValue = FindPlayerStatValue(StatNames.KillingBlowDamage);
							StringAppend("둠 무기개조 [킬링 블로우] 피해량 : {0} * {1}", totalDamage.ToStatString(), statValue.GetPercentString());
							if (statValue.IsZero() == false)
							{
								totalDamage *= statValue;
							}
							_additionalFixedDamage2 += totalDamage;
						}
					}
					break;

				// 체인 사슬낫 무기개조 [사슬 갈퀴 (발사)]
				// 체인 사슬낫 무기개조 [사슬 갈퀴 (회수)]
				case HitmarkNames.ChainRakeFire:
				case HitmarkNames.ChainRakeReturnFire:
					break;
			}
		}

		/// <summary>
		/// 코어의 수에 따른 비율 피해량 계산
		/// </summary>
		private void CalculateCoreDamageValue()
		{
			// Hyper-type damage adds the hyper core bonus and then its core-type bonus. Other
			// damage types add a core bonus only when the hitmark names a core.
			if (Attacker == null)
			{
				return;
			}

			if (DataHitmark.DamageType == DamageTypes.Hyper)
			{
				float statValue = Attacker.statSystem.FindValue(StatNames.HyperCoreDamage);
				if (statValue.IsZero() == false)
				{
					_additionalDamageRate += statValue;
					StringAppend("하이퍼 코어 추가 비율 피해량: {0}", statValue.GetPercentString());
				}

				CalculateCoreDamageValue(DataHitmark.DamageCore);
			}
			else
			{
				if (DataHitmark.DamageCore != CoreTypes.None)
				{
					CalculateCoreDamageValue(DataHitmark.DamageCore);
				}
			}
		}

		/// <summary>
		/// 코어의 수에 따른 비율 피해량 계산
		/// </summary>
		private void CalculateCoreDamageValue(CoreTypes coreType)
		{
			// Each core type adds the matching player stat. A type with no case, such as None,
			// adds nothing.
			switch (coreType)
			{
				// 전류 코어
				case CoreTypes.Electric:
					float electricStatValue = StatEx.FindPlayerValue(StatNames.ElectricDamage);
					if (electricStatValue.IsZero() == false)
					{
						_additionalDamageRate += electricStatValue;
						StringAppend("전류 코어 추가 비율 피해량: {0}", electricStatValue.GetPercentString());
					}
					break;
				// 점화 코어
				case CoreTypes.Ignition:
					float ignitionStatValue = StatEx.FindPlayerValue(StatNames.IgnitionDamage);
					if (ignitionStatValue.IsZero() == false)
					{
						_additionalDamageRate += ignitionStatValue;
						StringAppend("점화 코어 추가 비율 피해량: {0}", ignitionStatValue.GetPercentString());
					}
					break;
				// 빙결 코어
				case CoreTypes.Frozen:
					float frozenStatValue = StatEx.FindPlayerValue(StatNames.FrozenDamage);
					if (frozenStatValue.IsZero() == false)
					{
						_additionalDamageRate += frozenStatValue;
						StringAppend("빙결 코어 추가 비율 피해량: {0}", frozenStatValue.GetPercentString());
					}
					break;
			}
		}

		/// <summary>
		/// 전기무기 벼락 피해량 계산
		/// </summary>
		private void CalculateThunderDamageValue()
		{
			// Only the thunder projectile of one electric weapon gets this bonus.
			switch (HitmarkName)
			{
				case HitmarkNames.ElectricWeapon_B_ThunderProjectile:
					float statValue = StatEx.FindPlayerValue(StatNames.ElectricWeaponThunderDamage);
					if (statValue.IsZero() == false)
					{
						_additionalDamageRate += statValue;
						StringAppend("벼락 비율 피해량: {0}%", statValue.GetPercentString());
					}
					break;
			}
		}

		/// <summary>
		/// 플레이어 도트피해 피해량 계산
		/// </summary>
		private void CalculateBurnDamageValue()
		{
			// Burn ticks gain a flat bonus per tick index. For example, index 3 with a stat of 5
			// adds 15.
			if (HitmarkName == HitmarkNames.IgnitionBurn)
			{
				float fixedValue = DamageIndex * StatEx.FindPlayerValue(StatNames.BurnGradualFixedDamage);

				if (fixedValue.IsZero() == false)
				{
					_additionalFixedDamage += fixedValue;
					StringAppend("화상 피해당 고정 피해량: {0}", fixedValue.ToStatString());
				}
			}

			// This part runs for any hitmark with a target. Each ignition stack on the target
			// multiplies the target's burn-weakness stat. For example, 4 stacks at 0.03 add 0.12.
			if (TargetCharacter != null)
			{
				int count = TargetCharacter.stackSystem.GetStackCount(StackNames.Ignition);
				float perWeaknessDamage = FindTargetCharacterStatValue(StatNames.BurnWeakness);
				if (count > 0 && perWeaknessDamage.IsZero() == false)
				{
					_additionalDamageRate += count * perWeaknessDamage;
					StringAppend("화상 스택당 비율 피해량: {0}*{1} = {2}", count, perWeaknessDamage.GetPercentString(), (count * perWeaknessDamage).GetPercentString());
				}
			}
		}

		/// <summary>
		/// 점화 코어 갯수에 비례한 비율 피해량 계산
		/// </summary>
		private void CaculateDamageValueByIgnitionCore()
		{
			// Requires a positive per-core stat. Each ignition core found in GameApp.data.core
			// then adds it once, so 3 cores at 0.02 add 0.06.
			float perValue = FindAttackerStatValue(StatNames.TotalDamageByIgnitionCore);
			if (perValue > 0)
			{
				XCore[] maybeIgnitionCores = GameApp.data.core.FindCoresByType(CoreTypes.Ignition);
				if (maybeIgnitionCores != null)
				{
					float totalValue = perValue * maybeIgnitionCores.Length;
					_additionalDamageRate += totalValue;
					StringAppend("점화 코어 개수 비례 비율 피해: {0}*{1} = {2}", perValue.GetPercentString(), maybeIgnitionCores.Length, (perValue * maybeIgnitionCores.Length).GetPercentString());
				}
			}
		}

		/// <summary>
		/// 상태이상 면역 기능에 따른 피해량 계산
		/// </summary>
		private void CalculateImmuneDamageValue()
		{
			// The three branches are exclusive, so the frozen-immune bonus is added at most once
			// per hit.
			if (TargetCharacter != null)
			{
				if (TargetCharacter.buffSystem.ContainsKey(BuffNames.StateEffectImmunity) == true)
				{
					float statValue = FindAttackerStatValue(StatNames.DamageToImmuneFrozen);
					if (statValue.IsZero() == false)
					{
						_additionalDamageRate += statValue;
						StringAppend("빙결 면역 적에게 가하는 추가 비율 피해량: {0}", statValue.GetPercentString());
					}
				}
				else
				{
					if (TargetCharacter.buffSystem.IsImmuneBuff(BuffNames.Frozen) == true)
					{
						float statValue = FindAttackerStatValue(StatNames.DamageToImmuneFrozen);
						if (statValue.IsZero() == false)
						{
							_additionalDamageRate += statValue;
							StringAppend("빙결 면역 적에게 가하는 추가 비율 피해량: {0}", statValue.GetPercentString());
						}
					}
					else if (TargetCharacter.buffSystem.IsImmuneBuff(BuffNames.Frozen100) == true)
					{
						float statValue = FindAttackerStatValue(StatNames.DamageToImmuneFrozen);
						if (statValue.IsZero() == false)
						{
							_additionalDamageRate += statValue;
							StringAppend("빙결 면역 적에게 가하는 추가 비율 피해량: {0}", statValue.GetPercentString());
						}
					}
				}
			}
		}

		/// <summary>
		/// 저항력에 따른 피해량 계산
		/// </summary>
		private void CalculateResistanceDamage()
		{
			// The hitmark's core type decides which resistance applies. Only a hitmark with no
			// matching core falls through to the damage-type checks.
			CoreTypes coreType = GetCoreTypeAttackHitmark();
			float statValue = 0f;

			// 코어에 따른 저항력 계산
			if (coreType == CoreTypes.Electric)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistanceElectric);
			}
			else if (coreType == CoreTypes.Ignition)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistanceIgnition);
			}
			else if (coreType == CoreTypes.Frozen)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistanceFrozen);
			}
			// 피해 타입에 따른 저항력 계산
			else if (DataHitmark.DamageType == DamageTypes.Burn)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistanceIgnition);
			}
			else if (DataHitmark.DamageType == DamageTypes.Poisoning)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistancePoison);
			}
			else if (DataHitmark.DamageType == DamageTypes.Bleeding)
			{
				statValue = FindTargetCharacterStatValue(StatNames.ResistanceBleeding);
			}

			if (statValue.IsZero() == false)
			{
				// Resistance is subtracted from the shared rate, so it can take 1 + rate below
				// zero. With rate 0.2 and resistance 1.5 the multiplier would be -0.3, which the
				// result formula clamps to 0 before the minimum floor applies.
				_additionalDamageRate -= statValue;
				StringAppend("속성 피해 저항력: {0}, 코어타입: {1}, 피해타입: {2}",
					statValue.GetPercentString(),
					coreType.ToLogString(),
					DataHitmark.DamageType);
			}
		}

		/// <summary>
		/// 관통 공격에 따른 비율 피해량 계산
		/// </summary>
		private void CalculatePenetrationDamageValue()
		{
			// Applies only to player attacks on a target whose barrier is above zero.
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}
			if (TargetVital == null)
			{
				return;
			}
			if (TargetVital.CurrentBarrier <= 0)
			{
				return;
			}

			float statValue = Attacker.statSystem.FindValue(StatNames.BarrierPenetration);
			if (statValue.IsZero() == false)
			{
				_additionalDamageRate += statValue;
				StringAppend("엘리트 방어막 추가 비율 피해: {0}", statValue.GetPercentString());
			}
		}

		/// <summary>
		/// Adds charge bonuses for player attackers and sets _isChargeAttack, which makes
		/// CalculateChargeDamage multiply by ChargeValue.
		/// </summary>
		private void CalculateChargeDamageValue()
		{
			if (Attacker == null)
			{
				return;
			}
			if (Attacker.Type != CharacterTypes.Player)
			{
				return;
			}

			// A zero charge is treated as full charge (1) and skips the charge bonuses, so the
			// later multiplication cannot zero the hit.
			if (ChargeValue.IsZero())
			{
				ChargeValue = 1f;
				return;
			}

			StringAppend("충전공격 충전량: {0}",
				ChargeValue.ToStatString());

			// Charge melee attacks get both a rate and a flat bonus. Charge projectiles get only a
			// rate bonus, and only the axe's max-charge projectile.
			if (DataHitmark.AttackMethod == AttackMethods.ChargeAttack)
			{
				_isChargeAttack = true;

				float perRate = FindAttackerStatValue(StatNames.ChargeAttackDamage);
				if (perRate.IsZero() == false)
				{
					_additionalDamageRate += perRate;
					StringAppend("충전공격 비율 피해량: {0}",
						perRate.ToStatString());
				}

				perRate = FindAttackerStatValue(StatNames.FixedChargeAttackDamage);
				if (perRate.IsZero() == false)
				{
					_additionalFixedDamage += perRate;
					StringAppend("충전공격 고정 피해량: {0}",
						perRate.ToStatString());
				}
			}
			else if (DataHitmark.AttackMethod == AttackMethods.ProjectileCharge)
			{
				_isChargeAttack = true;
				if (HitmarkName == HitmarkNames.AxeChargeMaxProjectile)
				{
					float perRate = FindAttackerStatValue(StatNames.ChargeFireDamage);
					if (perRate.IsZero() == false)
					{
						_additionalDamageRate += perRate;
						StringAppend("충전 발사체 비율 피해량: {0}",
							perRate.ToStatString());
					}
				}
			}
		}

		/// <summary>
		/// Decides in CalculateResultDamage whether the charge path is taken. TryCritical also uses
		/// it to add the charge-specific critical bonus.
		/// </summary>
		private bool CheckChargeAttack()
		{
			return XAttackComparer.IsCharge(DataHitmark.AttackMethod);
		}

		/// <summary>
		/// 차지 공격 결과 피해량 계산, 차지 공격 전용 피해량 계산
		/// </summary>
		private void CalculateChargeDamage()
		{
			// Uses a narrower set of bonuses than the normal path: method rates, method flat
			// amounts, charge stats and the state-effect bonus.
			StringAppend("※ 차지 피해량 계산 {0}, (<color=#badc58>{1}</color>)",
				HitmarkName.ToLogString(),
				DataHitmark.NameKorean);

			CalculateDamageRateByMethod();
			CalculateFixedDamageRateByMethod();
			CalculateChargeDamageValue();

			CalculateDamageAtStateEffect();

			// 참조 피해량 계산
			int proportionalValue = CalculateProportionalReferenceValue(0);
			_minDamageValue = CalculateProportionalMinDamage(proportionalValue);

			// For example, base 100, flat 20, rate 0.5 and charge 0.8 give 120 * 1.5 * 0.8 = 144
			// before the floor. Nothing on this path adds to the second flat total, so it is not
			// used here.
			float prevDamage = _defaultDamageValue + _additionalFixedDamage;
			float damageRate = Mathf.Max(0, 1f + _additionalDamageRate);
			float changedDamage = prevDamage * damageRate;
			if (_isChargeAttack == true)
			{
				changedDamage *= ChargeValue;
			}

			changedDamage = Mathf.Max(_minDamageValue, changedDamage);
			_resultDamageValue = Mathf.RoundToInt(changedDamage);

			if (Attacker != null)
			{
				StringAppend("공격자: {0}", Attacker.Name.ToLogString());
			}
			if (TargetCharacter != null)
			{
				StringAppend("피격자: {0}", TargetCharacter.Name.ToLogString());
			}
			StringAppend("공격방식: {0}", AttackMethod.ToLogString());
			StringAppend("기본 피해량: {0}", _defaultDamageValue);
			StringAppend("추가 고정 피해량: {0}", _additionalFixedDamage.ToStatString());
			StringAppend("추가 비율 피해량: {0}", _additionalDamageRate.ToStatString());
			StringAppend("충전량: {0}", ChargeValue.ToStatString(1));
			StringAppend("결과 피해량: {0}", changedDamage.ToHitmarkString(_defaultDamageValue));
		}

		/// <summary>
		/// 결과 피해량 중 치명타 계산
		/// </summary>
		public void CalculateCriticalDamage()
		{
			// Run after a result exists, since it scales _resultDamageValue. When either gate
			// fails, the rate is zeroed and IsCritical keeps whatever value it already had.
			if (CheckUseCritical() == false)
			{
				_criticalDamageRate = 0f;
				return;
			}

			if (TryCritical() == false)
			{
				_criticalDamageRate = 0f;
				return;
			}

			CalculateCriticalDamageValue();

			// For example, a result of 144 with a critical rate of 0.5 becomes 216. The floor is
			// applied again afterwards.
			float changedDamage = _resultDamageValue * (1f + _criticalDamageRate);
			changedDamage = Mathf.Max(_minDamageValue, changedDamage);

			StringAppend("※ 치명타 피해량 계산:: 치명타 배율: {0}, 피해량 변경: {1}→{2}",
				_criticalDamageRate.GetPercentString(),
				_resultDamageValue,
				changedDamage.ToSelectString(_resultDamageValue));
			_resultDamageValue = Mathf.RoundToInt(changedDamage);
		}

		/// <summary>
		/// Hits with no attacker, hitmarks flagged as non-critical, and vital-scaled hitmarks
		/// cannot crit.
		/// </summary>
		private bool CheckUseCritical()
		{
			if (Attacker == null)
			{
				return false;
			}

			// 치명타 적용 안함
			if (DataHitmark.IsNotCritical == true)
			{
				return false;
			}

			if (CheckPorpotionalVital() == true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 치명타 확률을 계산합니다.
		/// </summary>
		/// <returns></returns>
		private bool TryCritical()
		{
			float addCriticalChange = 0;

			// Starts from the attacker's chance for this attack method and power-attack flag, then
			// adds the mana-based chance on top.
			float statCriticalChance = Attacker.statSystem.GetCriticalChance(AttackMethod, IsPowerAttack);
			addCriticalChange = Attacker.statSystem.GetCriticalChanceByMana();

			StringAppend("※치명타 확률을 계산합니다.");
			if (addCriticalChange.IsZero() == false)
			{
				StringAppend(" 마나 비례 치명타 확률: {0}", addCriticalChange.ToStatString());
				statCriticalChance += addCriticalChange;
			}

			if (TargetCharacter != null)
			{
				// 대상이 상태이상일 때, 효과가 있으면 치명타 확률 증가
				addCriticalChange = Attacker.statSystem.FindValue(StatNames.CriticalChanceAtStateEffect);
				// The state-effect bonus needs both a nonzero stat and at least one state-effect
				// buff on the target.
				if (addCriticalChange.IsZero() == false && TargetCharacter.buffSystem.GetStateEffectBuffCount() > 0)
				{
					StringAppend(" 상태이상 비례 치명타 확률 증가: {0}", addCriticalChange.ToStatString());
					statCriticalChance += addCriticalChange;
				}

				if (CheckChargeAttack())
				{
					// 대상이 상태이상일 때, 차지공격 시 치명타 확률 증가
					addCriticalChange = Attacker.statSystem.FindValue(StatNames.CriticalChargeChanceAtStateEffect);
					if (addCriticalChange.IsZero() == false && TargetCharacter.buffSystem.GetStateEffectBuffCount() > 0)
					{
						StringAppend(" 차지공격시 상태이상 비례 치명타 확률 증가: {0}", addCriticalChange.ToStatString());
						statCriticalChance += addCriticalChange;
					}
				}

				// The target's stat system reports an extra chance against this attacker, for
				// example while frozen.
				addCriticalChange = TargetCharacter.statSystem.GetCriticalChanceFrozen(Attacker);
				if (addCriticalChange.IsZero() == false)
				{
					StringAppend(" 빙결시 치명타 확률 증가: {0}", addCriticalChange.ToStatString());
					statCriticalChance += addCriticalChange;
				}
			}

			// Compares the summed chance with one random draw. A higher total makes the draw
			// succeed more often.
			IsCritical = RandomEx.GetFloatValue() < statCriticalChance;
			StringAppend(" 치명타 확률 총합: {0}", statCriticalChance.GetPercentString());
			if (IsCritical)
			{
				StringAppend(": 치명타 피해를 적용합니다.");
			}
			else
			{
				StringAppend(": 치명타 피해를 적용하지 않습니다.");
			}
			return IsCritical;
		}

		/// <summary>
		/// 치명타 피해 계산
		/// </summary>
		/// <returns></returns>
		private void CalculateCriticalDamageValue()
		{
			float addCriticalValue = 0;

			// Starts from the attacker's critical rate for this method. The target's bonus and the
			// low-health bonus are then added to it.
			_criticalDamageRate = Attacker.statSystem.CalculateCritialDamage(DataHitmark.AttackMethod);

			if (TargetCharacter != null)
			{
				// ※ 최종 치명타 피해량 = min(기본치명타 증가량 + 몬스터치명타 제한치 증가량, 최종 치명타 피해량)
				// 몬스터 유물 제한치 증가량과 기본 치명타 피해량 중 더 작은 값으로 최종 치명타 피해량을 설정해준다.
				addCriticalValue = TargetCharacter.statSystem.GetCriticalAdditionalDamage(Attacker);
				if (addCriticalValue.IsZero() == false)
				{
					StringAppend(" 타겟 캐릭터의 추가 치명타 피해량 증가. Rate:{0}", addCriticalValue.ToStatString());
					_criticalDamageRate += addCriticalValue;
				}
			}

			if (TargetVital != null)
			{
				// 3분의 1 아래 치명타 피해량 증가
				if (TargetVital.HealthRate < 0.3f)
				{
					addCriticalValue = FindAttackerStatValue(StatNames.CriticalTotalDamageBelowThirdHealth);
					if (addCriticalValue.IsZero() == false)
					{
						StringAppend(" 3분의 1 아래 치명타 피해량 증가. Health Rate:{0}, Stat Rate:{1}",
							TargetVital.HealthRate.GetPercentString(),
							addCriticalValue.ToStatString());
						_criticalDamageRate += addCriticalValue;
					}
				}
			}
		}

		/// <summary>
		/// 완성 피해량 설정
		/// </summary>
		/// <param name="customDamage"></param>
		public void SetCustomDamageValue(int customDamage)
		{
			// Sets the base directly and skips the lookup chain in LoadDefaultDamage. Only a
			// nonzero value is logged.
			_defaultDamageValue = customDamage;

			if (_defaultDamageValue != 0)
			{
				StringAppend("{0}, 기본 피해량을 설정합니다. {1}", HitmarkName.ToLogString(), _defaultDamageValue.ToHitmarkString());
			}
		}

		public bool CheckLoadDefaultDamageOnAttack()
		{
			// Returns true for the seven vital types that read attacker mana or barrier or target
			// health, and only when a proportional value is set. The attacker-health types are not
			// in this list, though CheckPorpotionalVital counts them.
			switch (DataHitmark.ProportionalType)
			{
				case ProportionalTypes.MaxHealthOfTarget:
				case ProportionalTypes.CurrentHealthOfTarget:
				case ProportionalTypes.MissingHealthOfTarget:
				case ProportionalTypes.MaxMana:
				case ProportionalTypes.CurrentMana:
				case ProportionalTypes.MaxBarrier:
				case ProportionalTypes.CurrentBarrier:
					if (DataHitmark.ProportionalValue.IsZero() == false)
					{
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// 기본 피해량 설정
		/// </summary>
		public void LoadDefaultDamage()
		{
			// With no hitmark data the previous base is kept.
			if (DataHitmark == null)
			{
				return;
			}

			StringAppend("{0}(<color=#badc58>{1}</color>), 기본 피해량을 설정합니다.",
					DataHitmark.Name.ToLogString(), DataHitmark.NameKorean);

			// Checks the sources in a fixed priority: damage core, then gear, then trait, then
			// weapon enhancement, and finally the hitmark table. The first link that is set
			// decides the base.
			if (DataHitmark.DamageCore != CoreTypes.None)
			{
				_defaultDamageValue = CalculateCoreDamage();
				StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
			}
			else if (DataHitmark.LinkedGear != GearNames.None)
			{
				_defaultDamageValue = CalculateGearDamage();
				StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
			}
			else if (DataHitmark.LinkedTrait != TraitNames.None)
			{
				_defaultDamageValue = CalculateTraitDamage();
				StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
			}
			else if (DataHitmark.LinkedEnhance != EnhanceNames.None)
			{
				_defaultDamageValue = CalculateWeaponEnhanceDamage();
				StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
			}
			else
			{
				_defaultDamageValue = CalculateHitmarkDamage();
				StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
			}

			// A zero base falls back to the proportional reference built with customDamage 0. For
			// the Hitmark type, CalculateProportionalDamage returns that reference unchanged.
			if (_defaultDamageValue == 0)
			{
				if (DataHitmark.ProportionalValue.IsZero() == false)
				{
					int referenceValue = CalculateProportionalReferenceValue(0);
					_defaultDamageValue = CalculateProportionalDamage(referenceValue);
					StringAppend("기본 피해량: {0}", _defaultDamageValue.ToHitmarkString());
				}
			}
		}

		/// <summary>
		/// 기본 피해량 설정
		/// </summary>
		public void LoadAdditionalDamageValue()
		{
			// Clears the baselines first, so a missing hitmark or a vital-scaled hitmark leaves
			// both at 0.
			_defaultDamageRate = 0f;
			_defaultFixedDamage = 0f;

			if (DataHitmark == null)
			{
				return;
			}

			// 자신의 체력 또는 타인의 체력에 비례한 피해인 경우
			if (CheckPorpotionalVital() == true)
			{
				return;
			}

			StringAppend("{0}(<color=#badc58>{1}</color>), 기본 추가 피해량을 설정합니다.",
					DataHitmark.Name.ToLogString(), DataHitmark.NameKorean);

			// Core, max-health, core-flat and enhance-flat bonuses apply to every remaining
			// hitmark.
			_defaultDamageRate += CalculateCoreDamageRate();
			_defaultFixedDamage += CalculateFixedDamageByMaxHealth();
			_defaultFixedDamage += CalculateCoreFixedDamage();
			_defaultFixedDamage += CalculateEnhanceFixedDamage();

			// True-damage and charge methods stop here and do not receive the attacker's
			// all-damage rate and flat bonuses.
			if (DataHitmark.AttackMethod == AttackMethods.TrueDamage ||
				XAttackComparer.IsCharge(DataHitmark.AttackMethod) == true)
			{
				return;
			}

			_defaultDamageRate += CalculateTotalDamageRate();
			_defaultFixedDamage += CalculateFixedTotalDamage();
		}

		/// <summary>
		/// 참조할 코어를 찾아서 적용. 없으면 0을 반환한다.
		/// </summary>
		/// <returns></returns>
		private int CalculateCoreDamage()
		{
			// Starts from the hitmark's table damage and scans the linked cores until the first
			// None entry. The first linked core found in the player data sets the damage from its
			// grade and level. If none is found, the table value is kept.
			int damage = DataHitmark.Damage;
			if (GameApp.data != null)
			{
				for (int i = 0; i < DataHitmark.LinkedCores.Length; i++)
				{
					if (DataHitmark.LinkedCores[i] == CoreNames.None)
					{
						break;
					}
					if (GameApp.data.core.ContainsKey(DataHitmark.LinkedCores[i]))
					{
						XCore mayBeCore = GameApp.data.core.Find(DataHitmark.LinkedCores[i]);
						damage = HitmarkCalculator.CalculateDamage(DataHitmark.Name, mayBeCore.Grade, mayBeCore.Level);
						StringAppend("기본 피해량을 코어 피해량으로 설정합니다. {0}, grade:{1}, level:{2}, damage:{3}",
									 DataHitmark.LinkedCores[i].ToLogString(), mayBeCore.Grade, mayBeCore.Level, damage.ToHitmarkString());
						return damage;
					}
				}
			}
			return damage;
		}

		/// <summary>
		/// 참조할 기어를 찾아서 적용. 없으면 1을 반환한다.
		/// </summary>
		/// <returns></returns>
		private int CalculateGearDamage()
		{
			// Falls back to 1 when there is no game data or the gear is not owned. An owned gear
			// uses grade 1 and its own level.
			int damage = 1;
			if (GameApp.data != null)
			{
				if (GameApp.data.gear.ContainsKey(DataHitmark.LinkedGear))
				{
					XGear mayBeGear = GameApp.data.gear.Find(DataHitmark.LinkedGear);
					damage = HitmarkCalculator.CalculateDamage(DataHitmark.Name, 1, mayBeGear.Level);
					StringAppend("기본 피해량을 기어 피해량으로 설정합니다. {0}, {1}",
								 DataHitmark.LinkedGear.ToLogString(), damage.ToHitmarkString());
				}
			}
			return damage;
		}

		/// <summary>
		/// 참조할 무기개조를 찾아서 적용. 없으면 DataHitmark.Damage를 반환한다.
		/// </summary>
		/// <returns></returns>
		private int CalculateWeaponEnhanceDamage()
		{
			// Falls back to the table damage when the enhancement is not present. Otherwise it
			// uses grade 1 and the enhancement's level.
			int damage = DataHitmark.Damage;
			if (GameApp.data != null)
			{
				if (GameApp.data.enhance.Contains(DataHitmark.LinkedEnhance))
				{
					int level = GameApp.data.enhance.GetLevel(DataHitmark.LinkedEnhance);
					damage = HitmarkCalculator.CalculateDamage(DataHitmark.Name, 1, level);
					StringAppend("기본 피해량을 무기개조 피해량으로 설정합니다. {0}, {1}",
								 DataHitmark.LinkedEnhance.ToLogString(), damage.ToHitmarkString());
				}
			}
			return damage;
		}

		/// <summary>
		/// 참조할 플레이어 특성을 찾아서 적용. 없으면 1을 반환한다.
		/// </summary>
		/// <returns></returns>
		private int CalculateTraitDamage()
		{
			// Falls back to 1 when the trait is not found. A found trait uses grade 1 and its
			// level.
			int damage = 1;
			if (GameApp.data != null)
			{
				if (GameApp.data.trait.ContainsKey(DataHitmark.LinkedTrait))
				{
					XCharacterTrait mayBeTrait = GameApp.data.trait.Find(DataHitmark.LinkedTrait);
					damage = HitmarkCalculator.CalculateDamage(DataHitmark.Name, 1, mayBeTrait.Level);
					StringAppend("기본 피해량을 플레이어 특성 피해량으로 설정합니다. {0}, {1}",
								 DataHitmark.LinkedGear.ToLogString(), damage.ToHitmarkString());
				}
			}
			return damage;
		}

		/// <summary>
		/// 참조 피해량을 계산
		/// </summary>
		/// <param name="customDamage"></param>
		/// <returns></returns>
		public int CalculateProportionalReferenceValue(int customDamage)
		{
			// Returns the unscaled reference amount. Callers apply the proportional rate
			// themselves, except for the Hitmark type, whose chain is already scaled. Any case
			// whose attacker, target or entity is missing returns 0.
			int referenceValue = 0;
			switch (DataHitmark.ProportionalType)
			{
				// 본문 계산
				case ProportionalTypes.Damage:
					// The Damage type just echoes customDamage, and both callers here pass 0.
					referenceValue = customDamage;
					StringAppend("기본 피해량을 참조 피해로 설정합니다. 참조 피해량: {0}",
						customDamage);
					break;

				// 히트마크 계산
				case ProportionalTypes.Hitmark:
					referenceValue = CalculateProportionalHitmarkDamage(DataHitmark);
					StringAppend("참조 히트마크 피해량을 참조 피해로 설정합니다. 히트마크 참조: {0}, 참조 값: {1}, 참조 피해량: {2}",
						DataHitmark.ProportionalHitmark.ToLogString(), DataHitmark.ProportionalValue, referenceValue);
					break;

				// 스탯 계산
				case ProportionalTypes.StatOfAttacker:
					referenceValue = CalculateProportionalStatDamage(DataHitmark);
					StringAppend("참조 스탯을 참조 피해로 설정합니다. 스탯 참조: {0}, 참조 값: {1}, 참조 피해량: {2}",
						DataHitmark.ProportionalStat.ToLogString(), DataHitmark.ProportionalValue, referenceValue);
					break;

				case ProportionalTypes.MaxHealthOfAttacker:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.MaxHealth;
						StringAppend("기본 피해량을 공격자의 최대 체력으로 설정합니다. 참조 체력: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.CurrentHealthOfAttacker:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.CurrentHealth;
						StringAppend("기본 피해량을 공격자의 현재 체력으로 설정합니다. 참조 체력: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.MaxHealthOfTarget:
					if (TargetVital != null)
					{
						referenceValue = TargetVital.MaxHealth;
						StringAppend("기본 피해량을 피격자의 최대 체력으로 설정합니다. 참조 체력: {0}, 피격: {1}, 참조값: {2}",
							referenceValue, TargetVital.GetHierarchyPath(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.CurrentHealthOfTarget:
					if (TargetVital != null)
					{
						referenceValue = TargetVital.CurrentHealth;
						StringAppend("기본 피해량을 피격자의 현재 체력으로 설정합니다. 참조 체력: {0}, 피격: {1}, 참조값: {2}",
							referenceValue, TargetVital.GetHierarchyPath(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.MissingHealthOfTarget:
					if (TargetVital != null)
					{
						referenceValue = TargetVital.MaxHealth - TargetVital.CurrentHealth;
						StringAppend("기본 피해량을 피격자의 잃은 체력으로 설정합니다. 참조 체력: {0}, 피격: {1}, 참조값: {2}",
							referenceValue, TargetVital.GetHierarchyPath(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.MaxMana:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.MaxMana;
						StringAppend("기본 피해량을 피격자의 최대 보호막로 설정합니다. 참조 보호막: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.CurrentMana:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.CurrentMana;
						StringAppend("기본 피해량을 피격자의 현재 보호막로 설정합니다. 참조 보호막: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.MaxBarrier:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.MaxBarrier;
						StringAppend("기본 피해량을 피격자의 최대 보호막으로 설정합니다. 참조 보호막: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				case ProportionalTypes.CurrentBarrier:
					if (Attacker != null)
					{
						referenceValue = Attacker.MyVital.CurrentBarrier;
						StringAppend("기본 피해량을 피격자의 현재 보호막으로 설정합니다. 참조 보호막: {0}, 공격자: {1}, 참조값: {2}",
							referenceValue, Attacker.Name.ToLogString(), DataHitmark.ProportionalValue);
					}
					break;

				// Tries the attacker's normal attack, then its skill, then its dash. The first
				// entity found supplies the reference and the critical flag.
				case ProportionalTypes.FirstAttack:
					if (Attacker != null)
					{
						AttackEntity entity = null;

						// 공격
						entity = Attacker.attackSystem.GetAttackEntity(CharacterAttackTypes.Attack);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
							StringAppend("기본 피해량을 공격자의 첫번째 기본 공격으로 설정합니다. 참조 히트마크: {0}, 참조 피해량: {1}, 공격자: {2}",
								entity.HitmarkName.ToLogString(),
								referenceValue,
								Attacker.Name.ToLogString());
							return referenceValue;
						}

						// 스킬
						entity = Attacker.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
							StringAppend("기본 피해량을 공격자의 첫번째 스킬 공격으로 설정합니다. 참조 히트마크: {0}, 참조 피해량: {1}, 공격자: {2}",
								entity.HitmarkName.ToLogString(),
								referenceValue,
								Attacker.Name.ToLogString());
							return referenceValue;
						}

						// 대시
						entity = Attacker.attackSystem.GetAttackEntity(CharacterAttackTypes.DashAttack);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
							StringAppend("기본 피해량을 공격자의 첫번째 대시 공격으로 설정합니다. 참조 히트마크: {0}, 참조 피해량: {1}, 공격자: {2}",
								entity.HitmarkName.ToLogString(),
								referenceValue,
								Attacker.Name.ToLogString());
							return referenceValue;
						}
					}
					break;

				// The entity-based types pick an entry by the hitmark's ProportionalIndex through
				// GetAttackEntity. They read from the attacker, or from the global player for the
				// Player-prefixed types.
				case ProportionalTypes.NormalAttack:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.Attack, Attacker);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;

				case ProportionalTypes.SkillAttack:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.Skill, Attacker);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;

				case ProportionalTypes.DashAttack:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.DashAttack, Attacker);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;

				case ProportionalTypes.PlayerNormalAttack:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.Attack, CharacterManager.playerCharacter);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;

				case ProportionalTypes.PlayerSkillAttack:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.Skill, CharacterManager.playerCharacter);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;

				case ProportionalTypes.PlayerSubWeapon:
					{
						AttackEntity entity = GetAttackEntity(CharacterAttackTypes.SubWeapon, CharacterManager.playerCharacter);
						if (entity != null)
						{
							entity.GetReferenceDamage(out referenceValue, out IsCritical);
						}
					}
					break;
			}
			return referenceValue;
		}

		private AttackEntity GetAttackEntity(CharacterAttackTypes attackType, Character owner)
		{
			if (owner == null)
			{
				return null;
			}
			if (owner.attackSystem == null)
			{
				return null;
			}

			// Uses the configured index when it is in range and otherwise falls back to the first
			// entity. For example, index 2 with two entities returns entities[0]. An empty array
			// returns null.
			AttackEntity[] entities = owner.attackSystem.GetAttackEntities(attackType);
			if (entities.Length > DataHitmark.ProportionalIndex)
			{
				return entities[DataHitmark.ProportionalIndex];
			}
			else if (entities.Length > 0)
			{
				return entities[0];
			}
			return null;
		}

		/// <summary>
		/// 최소 피해량을 계산
		/// </summary>
		/// <param name="referenceValue"></param>
		/// <returns></returns>
		public int CalculateProportionalMinDamage(int referenceValue)
		{
			// Returns 0 when there is no attacker or no minimum rate is set, which leaves a floor
			// of 0.
			if (Attacker == null)
			{
				return 0;
			}

			// 최소 비례값이 없는 경우
			if (DataHitmark.ProportionalMinValue.IsZero() == true)
			{
				return 0;
			}

			// For example, a reference of 1000 at a minimum rate of 0.05 gives 50.
			int minDamage = Mathf.CeilToInt(referenceValue * DataHitmark.ProportionalMinValue);
			StringAppend("최소 참조 비례값: {0}, 최소 피해량: {1}", DataHitmark.ProportionalMinValue.GetPercentString(), minDamage);

			return minDamage;
		}

		/// <summary>
		/// 참조 비례 피해량 계산
		/// </summary>
		/// <param name="referenceValue"></param>
		/// <returns></returns>
		public int CalculateProportionalDamage(int referenceValue)
		{
			// Returns 0 without an attacker.
			if (Attacker == null)
			{
				return 0;
			}

			// 히트마크 대신 기본 데미지 계산
			if (DataHitmark.ProportionalType == ProportionalTypes.Hitmark)
			{
				return referenceValue;
			}

			float proportionalValue = DataHitmark.ProportionalValue;
			float proportionalAddValue = DataHitmark.ProportionalAddValue;

			float proportionalRate = proportionalValue;
			if (Level > 0)
			{
				proportionalRate += (proportionalAddValue * (Level - 1));
			}

			// For example, reference 500, value 0.3, add value 0.05 and Level 4 give a rate of
			// 0.45 and a ceiling of 225.
			int damage = Mathf.CeilToInt(referenceValue * proportionalRate);
			StringAppend("참조 비례값: {0}", proportionalRate.GetPercentString());

			return damage;
		}

		/// <summary>
		/// 참조 히트마크의 피해량 스탯을 계산
		/// </summary>
		/// <param name="hitmarkData"></param>
		/// <returns></returns>
		private int CalculateProportionalHitmarkDamage(HitmarkAssetData hitmarkData)
		{
			// 연계할 피해 히트마크의 데이타. 피해량 또한 강화스탯을 적용해 계산한다.
			if (hitmarkData.ProportionalHitmark != HitmarkNames.None)
			{
				HitmarkAssetData refHitmarkData = AssetManager.FindHitmarkDataClone(hitmarkData.ProportionalHitmark);
				if (refHitmarkData != null)
				{
					if (refHitmarkData.Name != HitmarkNames.None)
					{
						int referenceValue = CalculateProportionalHitmarkDamage(refHitmarkData);

						float proportionalValue = hitmarkData.ProportionalValue;
						float proportionalAddValue = hitmarkData.ProportionalAddValue;

						float customDamage = proportionalValue;
						if (Level > 0)
						{
							customDamage += (proportionalAddValue * (Level - 1));
						}

						int totalDamage = Mathf.CeilToInt(referenceValue * customDamage);
						return totalDamage;
					}
				}
			}

			return hitmarkData.Damage;
		}

		private int CalculateProportionalStatDamage(HitmarkAssetData hitmarkData)
		{
			// Uses the ceiling of the attacker's configured stat. With no attacker or no stat
			// named, it falls back to the table damage.
			if (Attacker != null)
			{
				if (DataHitmark.ProportionalStat != StatNames.None)
				{
					float value = FindAttackerStatValue(DataHitmark.ProportionalStat);
					return Mathf.CeilToInt(value);
				}
			}
			return hitmarkData.Damage;
		}

		/// <summary>
		/// 히트마크 피해량 계산
		/// </summary>
		/// <returns></returns>
		private int CalculateHitmarkDamage()
		{
			if (DataHitmark != null)
			{
				// Looks the damage up by hitmark name, grade and level.
				return HitmarkCalculator.CalculateDamage(DataHitmark.Name, GradeTID, Level);
			}

			return 0;
		}

		/// <summary>
		/// 모든 비율 피해량 증가량
		/// </summary>
		/// <returns></returns>
		private float CalculateTotalDamageRate()
		{
			// Any nonzero total-damage stat is returned, negative values included.
			float statValue = FindAttackerStatValue(StatNames.TotalDamage);
			if (statValue.IsZero() == false)
			{
				StringAppend("모든 비율 피해량 증가. {0}", statValue.GetPercentString());
				return statValue;
			}

			return 0f;
		}

		/// <summary>
		/// 고정 모든 피해량 증가량
		/// </summary>
		/// <returns></returns>
		private float CalculateFixedTotalDamage()
		{
			float statValue = FindAttackerStatValue(StatNames.FixedTotalDamage);
			// Unlike the rate version, only a positive flat value is returned.
			if (statValue > 0)
			{
				StringAppend("모든 고정 피해량 증가. {0}", statValue.ToStatString());
				return statValue;
			}

			return 0f;
		}

		/// <summary>
		/// 공격방식에 따른 피해량 증가 비율
		/// </summary>
		/// <returns></returns>
		private void CalculateDamageRateByMethod()
		{
			// Adds the attacker's rate bonuses that match the hitmark's attack method. Summons and
			// avatars also add the player's matching stats plus the summon bonus. Drones add the
			// player's stats for the normal and projectile-normal methods only.
			if (DataHitmark == null)
			{
				return;
			}

			switch (DataHitmark.AttackMethod)
			{
				case AttackMethods.NormalAttack:
					{
						// Hitmarks linked elsewhere get no method bonus for this method. The
						// sub-weapon and dash cases have no such check.
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						// The weapon part adds the stat for the slot group of the weapon the
						// player currently holds, which is zero for non-player attackers.
						float weaponValue = FindAttackerStatValue(StatNames.WeaponDamage) + FindCurrentWeaponDamageStatValue();
						float attackValue = FindAttackerStatValue(StatNames.AttackDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								attackValue += FindPlayerStatValue(StatNames.AttackDamage);
							}
							else if (Attacker.Type == CharacterTypes.Drone)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage);
								attackValue += FindPlayerStatValue(StatNames.AttackDamage);
							}
						}
						// Negative values still go into the sum below. Only positive ones are
						// logged.
						if (weaponValue > 0)
						{
							StringAppend("무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (attackValue > 0)
						{
							StringAppend("일반 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), attackValue.ToStatString());
						}
						_additionalDamageRate += (weaponValue + attackValue);
					}
					break;

				case AttackMethods.ChargeAttack:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float chargeValue = FindAttackerStatValue(StatNames.ChargeDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								chargeValue +=
									FindPlayerStatValue(StatNames.ChargeDamage);
							}
						}
						if (chargeValue > 0)
						{
							StringAppend("차지 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), chargeValue.ToStatString());
						}
						_additionalDamageRate += chargeValue;
					}
					break;

				case AttackMethods.SkillAttack:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.WeaponDamage) + FindCurrentWeaponDamageStatValue();
						float skillValue = FindAttackerStatValue(StatNames.SkillDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								skillValue += FindPlayerStatValue(StatNames.SkillDamage);
							}
						}

						if (weaponValue > 0)
						{
							StringAppend("무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (skillValue > 0)
						{
							StringAppend("스킬 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), skillValue.ToStatString());
						}
						_additionalDamageRate += (weaponValue + skillValue);
					}
					break;

				case AttackMethods.SubWeaponAttack:
					{
						// This case adds straight into the running total, so the log line below
						// shows the whole accumulated rate, baseline included.
						_additionalDamageRate += FindAttackerStatValue(StatNames.SubWeaponDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								_additionalDamageRate += FindPlayerStatValue(StatNames.SubWeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
							}
						}
						if (_additionalDamageRate > 0)
						{
							StringAppend("보조무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), _additionalDamageRate.ToStatString());
						}
					}
					break;

				case AttackMethods.DashAttack:
					{
						_additionalDamageRate += FindAttackerStatValue(StatNames.DashAttackDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								_additionalDamageRate += FindPlayerStatValue(StatNames.DashAttackDamage) + FindPlayerStatValue(StatNames.SummonDamage);
							}
						}
						if (_additionalDamageRate > 0)
						{
							StringAppend("대시 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), _additionalDamageRate.ToStatString());
						}
					}
					break;

				case AttackMethods.ProjectileNormal:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.WeaponDamage) + FindCurrentWeaponDamageStatValue();
						float attackValue = FindAttackerStatValue(StatNames.AttackDamage);
						float projectileValue = FindAttackerStatValue(StatNames.ProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								attackValue += FindPlayerStatValue(StatNames.AttackDamage);
								projectileValue += FindPlayerStatValue(StatNames.ProjectileDamage);
							}
							else if (Attacker.Type == CharacterTypes.Drone)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage);
								attackValue += FindPlayerStatValue(StatNames.AttackDamage);
								projectileValue += FindPlayerStatValue(StatNames.ProjectileDamage);
							}
						}
						if (weaponValue > 0)
						{
							StringAppend("무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (attackValue > 0)
						{
							StringAppend("일반 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), attackValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalDamageRate += (weaponValue + attackValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileCharge:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float chargeValue = FindAttackerStatValue(StatNames.ChargeDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								chargeValue += FindPlayerStatValue(StatNames.ChargeDamage);
							}
						}
						if (chargeValue > 0)
						{
							StringAppend("차지 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), chargeValue.ToStatString());
						}
						_additionalDamageRate += chargeValue;
					}
					break;

				case AttackMethods.ProjectileSkill:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.WeaponDamage) + FindCurrentWeaponDamageStatValue();
						float skillValue = FindAttackerStatValue(StatNames.SkillDamage);
						float projectileValue = FindAttackerStatValue(StatNames.ProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.WeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								skillValue += FindPlayerStatValue(StatNames.SkillDamage);
								projectileValue += FindPlayerStatValue(StatNames.ProjectileDamage);
							}
						}

						if (weaponValue > 0)
						{
							StringAppend("무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (skillValue > 0)
						{
							StringAppend("스킬 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), skillValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalDamageRate += (weaponValue + skillValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileSubWeapon:
					{
						float subWeaponValue = FindAttackerStatValue(StatNames.SubWeaponDamage);
						float projectileValue = FindAttackerStatValue(StatNames.ProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								subWeaponValue += FindPlayerStatValue(StatNames.SubWeaponDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								projectileValue += FindPlayerStatValue(StatNames.ProjectileDamage);
							}
						}
						if (subWeaponValue > 0)
						{
							StringAppend("보조무기 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), subWeaponValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalDamageRate += (subWeaponValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileDash:
					{
						float dashValue = FindAttackerStatValue(StatNames.DashAttackDamage);
						float projectileValue = FindAttackerStatValue(StatNames.ProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								dashValue += FindPlayerStatValue(StatNames.DashAttackDamage) + FindPlayerStatValue(StatNames.SummonDamage);
								projectileValue += FindPlayerStatValue(StatNames.ProjectileDamage);
							}
						}
						if (dashValue > 0)
						{
							StringAppend("대시 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), dashValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 공격 비율 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalDamageRate += (dashValue + projectileValue);
					}
					break;
			}
		}

		private void CalculateFixedDamageRateByMethod()
		{
			// Adds the attacker's flat bonuses by attack method, following the same layout as the
			// rate version. Self-damage hitmarks get no flat method bonus at all.
			if (DataHitmark == null)
			{
				return;
			}

			if (DataHitmark.IsDamageSelf == true)
			{
				return;
			}

			switch (DataHitmark.AttackMethod)
			{
				case AttackMethods.NormalAttack:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						// The flat weapon slot bonus follows the same three-group weapon mapping
						// as the rate version.
						float weaponValue = FindAttackerStatValue(StatNames.FixedWeaponDamage) + FindCurrentWeaponFixedDamageStatValue();
						float attackValue = FindAttackerStatValue(StatNames.FixedAttackDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.FixedWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								attackValue += FindPlayerStatValue(StatNames.FixedAttackDamage);
							}
						}
						if (weaponValue > 0)
						{
							StringAppend("무기 공격 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (attackValue > 0)
						{
							StringAppend("일반 공격 피해량 : {1}", HitmarkName.ToLogString(), attackValue.ToStatString());
						}
						_additionalFixedDamage += (weaponValue + attackValue);
					}
					break;

				case AttackMethods.ChargeAttack:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						// Charge attacks take only the attacker's flat charge stat here, with no
						// summon or player addition.
						float chargeValue = FindAttackerStatValue(StatNames.FixedChargeDamage);
						if (chargeValue > 0)
						{
							StringAppend("차지 공격 피해량 : {1}", HitmarkName.ToLogString(), chargeValue.ToStatString());
						}
						_additionalFixedDamage += chargeValue;
					}
					break;

				case AttackMethods.SkillAttack:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.FixedWeaponDamage) + FindCurrentWeaponFixedDamageStatValue();
						float skillValue = FindAttackerStatValue(StatNames.FixedSkillDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.FixedWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								skillValue += FindPlayerStatValue(StatNames.FixedSkillDamage);
							}
						}
						if (weaponValue > 0)
						{
							StringAppend("무기 공격 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (skillValue > 0)
						{
							StringAppend("스킬 공격 피해량 : {1}", HitmarkName.ToLogString(), skillValue.ToStatString());
						}
						_additionalFixedDamage += (weaponValue + skillValue);
					}
					break;

				case AttackMethods.SubWeaponAttack:
					{
						float subWeaponValue = FindAttackerStatValue(StatNames.FixedSubWeaponDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								subWeaponValue += FindPlayerStatValue(StatNames.FixedSubWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
							}
						}
						if (subWeaponValue > 0)
						{
							StringAppend("보조무기 피해량 : {1}", HitmarkName.ToLogString(), subWeaponValue.ToStatString());
						}
						_additionalFixedDamage += subWeaponValue;
					}
					break;


				case AttackMethods.DashAttack:
					{
						float dashValue = FindAttackerStatValue(StatNames.FixedDashAttackDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								dashValue += FindPlayerStatValue(StatNames.FixedDashAttackDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
							}
						}
						if (dashValue > 0)
						{
							StringAppend("대시 피해량 : {1}", HitmarkName.ToLogString(), dashValue.ToStatString());
						}
						_additionalFixedDamage += dashValue;
					}
					break;

				case AttackMethods.ProjectileNormal:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.FixedWeaponDamage) + FindCurrentWeaponFixedDamageStatValue();
						float attackValue = FindAttackerStatValue(StatNames.FixedAttackDamage);
						float projectileValue = FindAttackerStatValue(StatNames.FixedProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.FixedWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								attackValue += FindPlayerStatValue(StatNames.FixedAttackDamage);
								projectileValue += FindPlayerStatValue(StatNames.FixedProjectileDamage);
							}
						}
						if (weaponValue > 0)
						{
							StringAppend("무기 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (attackValue > 0)
						{
							StringAppend("일반 피해량 : {1}", HitmarkName.ToLogString(), attackValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalFixedDamage += (weaponValue + attackValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileCharge:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float chargeValue = FindAttackerStatValue(StatNames.FixedChargeDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								// For summons and avatars this case adds the player's
								// FixedAttackDamage.
								chargeValue += FindPlayerStatValue(StatNames.FixedAttackDamage);
							}
						}
						if (chargeValue > 0)
						{
							StringAppend("차지 피해량 : {1}", HitmarkName.ToLogString(), chargeValue.ToStatString());
						}
						_additionalFixedDamage += chargeValue;
					}
					break;

				case AttackMethods.ProjectileSkill:
					{
						if (HitmarkEx.CheckLinked(DataHitmark))
						{
							return;
						}

						float weaponValue = FindAttackerStatValue(StatNames.FixedWeaponDamage) + FindCurrentWeaponFixedDamageStatValue();
						float skillValue = FindAttackerStatValue(StatNames.FixedSkillDamage);
						float projectileValue = FindAttackerStatValue(StatNames.FixedProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								weaponValue += FindPlayerStatValue(StatNames.FixedWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								skillValue += FindPlayerStatValue(StatNames.FixedSkillDamage);
								projectileValue += FindPlayerStatValue(StatNames.FixedProjectileDamage);
							}
						}
						if (weaponValue > 0)
						{
							StringAppend("무기 피해량 : {1}", HitmarkName.ToLogString(), weaponValue.ToStatString());
						}
						if (skillValue > 0)
						{
							StringAppend("스킬 피해량 : {1}", HitmarkName.ToLogString(), skillValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalFixedDamage += (weaponValue + skillValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileSubWeapon:
					{
						float subWeaponValue = FindAttackerStatValue(StatNames.FixedSubWeaponDamage);
						float projectileValue = FindAttackerStatValue(StatNames.FixedProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								subWeaponValue += FindPlayerStatValue(StatNames.FixedSubWeaponDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								projectileValue += FindPlayerStatValue(StatNames.FixedProjectileDamage);
							}
						}
						if (subWeaponValue > 0)
						{
							StringAppend("보조무기 피해량 : {1}", HitmarkName.ToLogString(), subWeaponValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalFixedDamage += (subWeaponValue + projectileValue);
					}
					break;

				case AttackMethods.ProjectileDash:
					{
						float dashValue = FindAttackerStatValue(StatNames.FixedDashAttackDamage);
						float projectileValue = FindAttackerStatValue(StatNames.FixedProjectileDamage);
						// 소환수일 때는 소환수스탯, 플레이어스탯 합산 적용
						if (Attacker != null)
						{
							if (Attacker.Type == CharacterTypes.Summon || Attacker.Type == CharacterTypes.Avatar)
							{
								dashValue += FindPlayerStatValue(StatNames.FixedDashAttackDamage) + FindPlayerStatValue(StatNames.FixedSummonDamage);
								projectileValue += FindPlayerStatValue(StatNames.FixedProjectileDamage);
							}
						}
						if (dashValue > 0)
						{
							StringAppend("대시 피해량 : {1}", HitmarkName.ToLogString(), dashValue.ToStatString());
						}
						if (projectileValue > 0)
						{
							StringAppend("발사체 피해량 : {1}", HitmarkName.ToLogString(), projectileValue.ToStatString());
						}
						_additionalFixedDamage += (dashValue + projectileValue);
					}
					break;
			}
		}

		/// <summary>
		/// 공격자의 체력을 참조하여 증감되는 고정 피해량 증가량
		/// </summary>
		/// <returns></returns>
		private float CalculateFixedDamageByMaxHealth()
		{
			// Does not apply when the attacker is also the target. For example, 5000 max health
			// with a 0.02 stat adds 100 to the baseline flat amount.
			if (Attacker != null)
			{
				if (Attacker != TargetCharacter)
				{
					float statValue = FindAttackerStatValue(StatNames.MaxHealthAttackDamage);
					// Only a positive stat adds anything.
					if (statValue > 0)
					{
						StringAppend("최대 체력:{1}, 최대 체력 비례 추가 비율 피해량: {2} >> {3}",
							HitmarkName.ToLogString(), Attacker.MyVital.MaxHealth,
							statValue.ToStatString(),
							Attacker.MyVital.MaxHealth * statValue);
						return Attacker.MyVital.MaxHealth * statValue;
					}
				}
			}
			return 0f;
		}

		/// <summary>
		/// 코어에 따른 피해량 증가 비율
		/// </summary>
		/// <returns></returns>
		private float CalculateCoreDamageRate()
		{
			// Only the player's two ignition explosion hitmarks get a baseline rate here. The
			// value is logged even when it is zero.
			float statValue = 0f;
			if (Attacker != null)
			{
				if (Attacker.Type == CharacterTypes.Player)
				{
					if (DataHitmark.Name == HitmarkNames.IgnitionExplosionProjectile)
					{
						statValue = FindAttackerStatValue(StatNames.IgnitionExplosionDamage);
						StringAppend("점화 코어 폭발 비율 피해: {0}", statValue.ToStatString());
					}
					else if (DataHitmark.Name == HitmarkNames.IgnitionChainExplosionProjectile)
					{
						statValue = FindAttackerStatValue(StatNames.IgnitionChainExplosionDamage);
						StringAppend("점화 코어 연쇄 폭발 비율 피해: {0}", statValue.ToStatString());
					}
				}
			}

			return statValue;
		}

		/// <summary>
		/// 히트마크네임에 따른 고정 피해량 증가 계산
		/// </summary>
		/// <returns></returns>
		private float CalculateCoreFixedDamage()
		{
			float statValue = 0f;
			// Each fire hitmark and its projectile share one flat stat, so both stages of an
			// attack get the same bonus.
			switch (DataHitmark.Name)
			{
				case HitmarkNames.ElectricChainLightingProjectile:
				case HitmarkNames.ElectricChainLightingAnotherProjectile:
					statValue += FindAttackerStatValue(StatNames.ElectricChainLightingFixedDamage);
					break;

				case HitmarkNames.ElectricBulletFire:
				case HitmarkNames.ElectricBulletProjectile:
					statValue += FindAttackerStatValue(StatNames.ElectricBulletFixedDamage);
					break;

				case HitmarkNames.IgnitionFlameCannonFire:
				case HitmarkNames.IgnitionFlameCannonProjectile:
					statValue += FindAttackerStatValue(StatNames.IgnitionFixedFlameCannonDamage);
					break;

				case HitmarkNames.ColdBombFire:
				case HitmarkNames.ColdBombProjectile:
					statValue += FindAttackerStatValue(StatNames.FrozenFixedColdBombDamage);
					break;

				case HitmarkNames.IgnitionGuidedFlameMissileSkillFire:
				case HitmarkNames.IgnitionGuidedFlameMissileSkillProjectile:
					statValue += FindAttackerStatValue(StatNames.IgnitionFixedGuidedFlameMissileSkillDamage);
					break;
			}
			return statValue;
		}

		/// <summary>
		/// 무기개조 스킬에 대한 고정 피해량 증가 계산
		/// </summary>
		/// <returns></returns>
		private float CalculateEnhanceFixedDamage()
		{
			float statValue = 0f;
			// Only the deadly-poison hitmark gets a baseline flat bonus, taken from the global
			// player's stats.
			switch (DataHitmark.Name)
			{
				case HitmarkNames.DeadlyPoison:
					statValue = FindPlayerStatValue(StatNames.FixedDeadlyPoisonDamage);
					break;

				default:
					break;
			}
			return statValue;
		}

		#endregion

		#region 감소 피해량 계산

		// 감소 결과 피해량 계산
		public void CalculateReductionDamage()
		{
			// Hitmarks flagged as ignoring reduction leave the result untouched and keep the
			// reduction totals from any earlier pass.
			if (DataHitmark.IsNotDamageReduction)
			{
				return;
			}

			// Reset first so a repeated pass does not stack reductions.
			_reductionDamageRate = 0f;
			_reductionFixedDamage = 0f;

			// 피해량 감소 계산
			CalculateReductionDamageValue(_resultDamageValue);

			// With no reduction of either kind the result stays as is and the floor is not
			// reapplied.
			if (_reductionDamageRate.IsZero() == true && _reductionFixedDamage == 0f)
			{
				return;
			}

			float changedDamage = _resultDamageValue;
			// 감소 피해량 계산 (최종 피해량 * (1 - 피해감소비율) - 피해감소고정값)
			_reductionDamageValue = changedDamage * (1 - _reductionDamageRate) - _reductionFixedDamage;

			// 최소 피해량은 원래 피해량의 일정 비율
			if (_reductionDamageValue < changedDamage * GameDefine.DEFAULT_DAMAGE_REDUCTION_MIN)
			{
				// If the reduced value falls below the result times the game-wide minimum factor,
				// that rounded product is used instead. Heavy reductions can lower a hit only to
				// that fraction of its pre-reduction value.
				changedDamage = Mathf.RoundToInt(changedDamage * GameDefine.DEFAULT_DAMAGE_REDUCTION_MIN);
			}
			else
			{
				changedDamage = _reductionDamageValue;
			}

			// The hitmark minimum still applies on top of the proportional floor.
			changedDamage = Mathf.Max(_minDamageValue, changedDamage);
			StringAppend("※ 피해감소 피해량 계산:: 피해량:{0} * (1 - 비율 피해감소량: {1}) - 고정 피해감소량: {2} = {3}",
			_resultDamageValue,
			_reductionDamageRate.ToErrorString(),
			_reductionFixedDamage.ToErrorString(),
			changedDamage.ToErrorString(_resultDamageValue));
			_resultDamageValue = Mathf.RoundToInt(changedDamage);
		}

		private void CalculateReductionDamageValue(float changedDamage)
		{
			// 체력 스탯 계산
			if (TargetVital != null)
			{
				CalculateReductionDamageValueByHealth(TargetVital.MaxHealth, changedDamage);
			}

			// 피해 감소
			CalculateReductionDamageValue(StatNames.DamageReduction);

			// 피해 타입에 따른 저항력 계산(검, 원거리)
			switch (DataHitmark.DamageType)
			{
				case DamageTypes.Melee:
					CalculateReductionDamageValue(StatNames.MeleeDamageReduction);
					break;

				case DamageTypes.Projectile:
					CalculateReductionDamageValue(StatNames.ProjectileDamageReduction);
					break;
			}

			// 보유한 코어 갯수에 따른 저항력 계산
			CalculateReductionDamageValueWithCoreCount(CoreTypes.Frozen, StatNames.DamageReductionByFrozenCore);
		}

		/// <summary>
		/// 스탯에 따른 피해 감소량 계산
		/// </summary>
		/// <param name="statName"></param>
		/// <param name="multiplier"></param>
		private void CalculateReductionDamageValue(StatNames statName, int multiplier = 1)
		{
			// Adds the target's stat times the multiplier to the reduction rate. For example, 0.02
			// per core with 3 cores adds 0.06.
			float statValue = FindTargetCharacterStatValue(statName);
			if (statValue.IsZero() == false)
			{
				statValue *= multiplier;
				_reductionDamageRate += statValue;
				StringAppend("피해 감소량: {0}, {1}", statName.ToNameLogString(), statValue.ToStatString());
			}
		}

		private void CalculateReductionDamageValueByHealth(int maxHelath, float changedDamage)
		{
			// 체력 비례 고정 피해 감소 계산
			float statValue = FindTargetCharacterStatValue(StatNames.DamageReductionByHealth);
			float maxValue = FindTargetCharacterStatValue(StatNames.DamageMaxReductionByHealth);
			if (statValue.IsZero() == false)
			{
				// Clamps health times the stat between 0 and the incoming damage times the max
				// stat. For example, 4000 health at 0.01 gives 40, but 200 damage with a max of
				// 0.15 caps it at 30. A max stat of 0 caps it at 0.
				float totalValue = Mathf.Clamp(maxHelath * statValue, 0, changedDamage * maxValue);
				_reductionFixedDamage += totalValue;
				StringAppend("체력 비례 고정 피해 감소량: {0}, {1} * {2} = {3}",
					StatNames.DamageReductionByHealth.ToNameLogString(),
					maxHelath,
					statValue.ToStatString(),
					totalValue.ToSelectString());
			}
		}

		/// <summary>
		/// 보유한 코어 갯수에 따른 피해 감소량 계산
		/// </summary>
		/// <param name="coreType"></param>
		/// <param name="statName"></param>
		private void CalculateReductionDamageValueWithCoreCount(CoreTypes coreType, StatNames statName)
		{
			// A null array from the lookup adds nothing.
			XCore[] cores = GameApp.data.core.FindCoresByType(coreType);
			if (cores != null)
			{
				CalculateReductionDamageValue(statName, cores.Length);
			}
		}

		#endregion

		#region Current Value

		/// <summary>
		/// Overwrites the result and logs it. ForceSetResultDamageValue does the same without
		/// logging.
		/// </summary>
		public void SetResultDamage(int damageValue)
		{
			_resultDamageValue = damageValue;
			StringAppend("최종 피해량을 설정합니다. {0}", _resultDamageValue.ToHitmarkString());
		}

		public void ResetResultDamage()
		{
			_resultDamageValue = 0;
			StringAppend("최종 피해량을 초기화합니다. {0}, 0");
		}

		/// <summary>
		/// Produces _resultDamageValue for the current hitmark, target and attacker. Critical and
		/// reduction passes are separate public calls that act on this value afterwards.
		/// </summary>
		public void CalculateResultDamage()
		{
			// Without valid hitmark data the previous result is left unchanged.
			if (DataHitmark == null || DataHitmark.Name == HitmarkNames.None)
			{
				return;
			}

			if (TryInfinityDamage() == true)
			{
				return;
			}

			// A projectile hit on a target immune to projectiles ends here with a result of 0,
			// skipping even the minimum floor.
			if (TryImmunityProjectileDamage() == true)
			{
				return;
			}

			// Must come before both branches below, because they read the seeded totals.
			ApplyDefaultDamageValue();

			// Charge hitmarks use their own narrower bonus set and formula.
			if (CheckChargeAttack() == true)
			{
				CalculateChargeDamage();
				return;
			}

			// Vital-scaled hitmarks skip all per-hit bonuses.
			if (CheckPorpotionalVital() == true)
			{
				CalculateHealthResultDamage();
				return;
			}

			StringAppend("{0}(<color=#badc58>{1}</color>), 결과 피해량을 계산합니다.",
				HitmarkName.ToLogString(), DataHitmark.NameKorean);

			// The floor is set from the base loaded earlier, before SetProportionalDamage can
			// replace that base for target-health hitmarks.
			SetMinDamageValue();
			SetProportionalDamage();

			// Each step below only adds into the shared totals, so their order changes the trace
			// but not the sum.
			CalculateDamageRateByMethod();                  // 비율 스탯에 따른 비율 피해량 증가
			CalculateFixedDamageRateByMethod();             // 고정 스탯에 따른 고정 피해량 증가

			CalculateDamageAtCrowdControl();                // 특정 상태이상을 가진 적에게 추가 피해량
			CalculateDamageAtStateEffect();                 // 상태효과 수에 따른 피해량

			CalculateDamageWithType();                      // 플레이어 도트피해 피해량 추가
			CalculatePowerAttackDamageValue();              // 강한 공격 비율 피해량
			CalculateOwnerHealthDamageValue();              // 공격자의 체력에 비례한 피해량 증가
			CalculateTargetHealthDamageValue();             // 적의 체력에 비례한 피해량 증가
			CalculateWeaknessDamageValue();                 // 특정 상태이상을 가진 적에게 추가 피해량
			CalculateDistanceDamageValue();                 // 거리 비례 추가 비율 피해량 계산
			CalculatePierceDamageValue();                   // 관통횟수에 따른 추가피해량
			CalculateSkillAnotherDamageValue();             // 스킬 관통 발사체 피해량 추가
			CalculateWeaponDamageValueByGem();              // 보유하고 있는 젬의 수에 따른 피해량
			CalculateSkillDamageToAirValue();               // 공중 적에게 스킬 피해량 추가
			CalculateSkillContinuousDamageValue();          // 스킬 연속 대미지 피해량 추가
			CalculateEnhanceBuffDamageValue();              // 강화 버프
			CalculateEnhanceHitmarkDamageValue();           // 무기 개조 보유 기술 피해량
			CalculateCoreDamageValue();                     // 코어 비율 피해량 추가
			CalculateThunderDamageValue();                  // 전기 무기 벼락 피해량 추가
			CalculateBurnDamageValue();                     // 점화 피해량 추가
			CaculateDamageValueByIgnitionCore();            // 점화 갯수에 비례한 추가 피해량
			CalculateImmuneDamageValue();                   // 상태이상 면역에 따른 추가 피해량
			CalculateResistanceDamage();                    // 저항력에 대한 피해 감소량

			CalculatePenetrationDamageValue();              // 관통 공격에 따른 피해량          

			// For example, base 100, flat 30 and rate 0.4 give 130 * 1.4 = 182, and a second flat
			// of 50 makes 232. A rate of -1.2 makes the multiplier 0, leaving just the second flat
			// total before the floor.
			float prevDamage = _defaultDamageValue + _additionalFixedDamage;
			float damageRate = Mathf.Max(0, 1f + _additionalDamageRate);
			float changedDamage = prevDamage * damageRate;
			changedDamage += _additionalFixedDamage2;

			changedDamage = Mathf.Max(_minDamageValue, changedDamage);
			_resultDamageValue = Mathf.RoundToInt(changedDamage);

			if (Attacker != null && TargetCharacter != null)
			{
				StringAppend("공격자: {0}, 피격자: {1}",
					Attacker.Name.ToLogString(), TargetCharacter.Name.ToLogString());
			}
			else if (Attacker != null)
			{
				StringAppend("공격자: {0}", Attacker.Name.ToLogString());
			}
			else if (TargetCharacter != null)
			{
				StringAppend("피격자: {0}", TargetCharacter.Name.ToLogString());
			}
			StringAppend("공격방식: {0}", AttackMethod.ToLogString());
			StringAppend("기본 피해량: {0}", _defaultDamageValue);
			StringAppend("+통합 고정 피해량: {0} + {1}", _additionalFixedDamage.ToStatString(), _additionalFixedDamage2.ToStatString());
			StringAppend("x통합 비율 피해량: {0}", _additionalDamageRate.ToStatString());
			StringAppend("=결과 피해량: {0}", changedDamage.ToHitmarkString(_defaultDamageValue));
		}

		private void CalculateHealthResultDamage()
		{
			StringAppend("{0}(<color=#badc58>{1}</color>), 바이탈 비례 피해량을 계산합니다.",
				HitmarkName.ToLogString(), DataHitmark.NameKorean);

			// Seeds the totals the same way as ApplyDefaultDamageValue. LoadAdditionalDamageValue
			// leaves the baselines at 0 for these hitmark types, so the result is usually the base
			// raised to the floor.
			if (DataHitmark.IsDamageSelf == false)
			{
				_additionalDamageRate = _defaultDamageRate;
				_additionalFixedDamage = _defaultFixedDamage;
				_additionalFixedDamage2 = 0;
			}
			else
			{
				StringAppend("스스로를 공격하는 피해는 기본 피해 증가를 사용하지 않는다.");
				_additionalDamageRate = 0f;
				_additionalFixedDamage = 0;
				_additionalFixedDamage2 = 0f;
			}

			// SetProportionalDamage rebuilds the base from live target health here. The other
			// vital types keep the base loaded earlier.
			SetMinDamageValue();
			SetProportionalDamage();

			float prevDamage = _defaultDamageValue + _additionalFixedDamage;
			float damageRate = Mathf.Max(0, 1f + _additionalDamageRate);
			float changedDamage = prevDamage * damageRate;

			changedDamage = Mathf.Max(_minDamageValue, changedDamage);
			_resultDamageValue = Mathf.RoundToInt(changedDamage);

			if (Attacker != null)
			{
				StringAppend("공격자: {0}",
					Attacker.Name.ToLogString());
			}
			if (TargetCharacter != null)
			{
				StringAppend("피격자: {0}",
					TargetCharacter.Name.ToLogString());
			}
			StringAppend("공격 방식: {0}", AttackMethod.ToLogString());
			StringAppend("참조: {0}", DataHitmark.ProportionalType.ToSelectString(ProportionalTypes.None));
			StringAppend("기본 피해량: {0}", _defaultDamageValue);
			StringAppend("+통합 고정 피해량: {0}", _additionalFixedDamage.ToStatString());
			StringAppend("x통합 비율 피해량: {0}", _additionalDamageRate.ToStatString());
			// The reduction values logged here are left from the last reduction pass, if any,
			// since this path does not compute them.
			StringAppend("-비율 피해 감소량: {0}", _reductionDamageRate.ToStatString());
			StringAppend("x고정 피해 감소량: {0}", _reductionFixedDamage.ToStatString());
			StringAppend("=결과 피해량: {0}", changedDamage.ToHitmarkString(_defaultDamageValue));
		}

		#endregion

		#region Try

		private bool TryInfinityDamage()
		{
			// Returns false, so CalculateResultDamage always goes on to the next check.
			return false;
		}

		/// <summary>
		/// 적이 발사체 피해 무효화 상태일 때 피해량을 0으로 수정한다.
		/// </summary>
		/// <returns></returns>
		private bool TryImmunityProjectileDamage()
		{
			if (TargetCharacter != null)
			{
				// Covers all five projectile methods. Melee methods cannot be blocked this way.
				AttackMethods attackMethod = AttackMethod;
				if (attackMethod == AttackMethods.ProjectileNormal ||
					attackMethod == AttackMethods.ProjectileCharge ||
					attackMethod == AttackMethods.ProjectileSkill ||
					attackMethod == AttackMethods.ProjectileDash ||
					attackMethod == AttackMethods.ProjectileSubWeapon)
				{
					if (TargetCharacter.IsBlockedState(BuffState.DamagableProjectile) == true)
					{
						_resultDamageValue = 0;
						StringAppend(" 발사체 피해 무효화");
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Appends nothing unless damage logging is enabled, so the trace costs no string work
		/// otherwise.
		/// </summary>
		private void StringAppend(string content)
		{
			if (AssetManager.CheckLogOn(LogTags.Damage))
			{
				_stringBuilder.AppendLine(content);
			}
		}

		/// <summary>
		/// Formats with the arguments and then ends the line.
		/// </summary>
		private void StringAppend(string content, params object[] args)
		{
			if (AssetManager.CheckLogOn(LogTags.Damage))
			{
				_stringBuilder.AppendFormat(content, args);
				_stringBuilder.AppendLine();
			}
		}

		public int DamageIndex
		{
			get
			{
				return _damageIndex;
			}
		}

		public bool DidAttack
		{
			get
			{
				return _didAttack;
			}
		}

		public string ToLogString()
		{
			// Clears the shared builder first, so any calculation trace gathered so far is lost.
			// The returned text is a snapshot of the current fields.
			_stringBuilder.Clear();

			_stringBuilder.Append("[XDamage] ");
			_stringBuilder.AppendLine($"HitmarkName:{HitmarkName.ToLogString()} ({DataHitmark.NameKorean})");
			if (TargetCharacter != null)
			{
				_stringBuilder.AppendLine($"TargetCharacter:{TargetCharacter.Name.ToLogString()}");
			}
			if (Attacker != null)
			{
				_stringBuilder.AppendLine($"Attacker:{Attacker.Name.ToLogString()}");
			}
			_stringBuilder.AppendLine($"level:{Level.ToSelectString()}");
			_stringBuilder.AppendLine($"grade:{GradeTID.ToSelectString()}");
			_stringBuilder.AppendLine($"anotherCount:{_anotherCount.ToSelectString()}");
			_stringBuilder.AppendLine($"anotherMaxCount:{_anotherMaxCount.ToSelectString()}");
			_stringBuilder.AppendLine($"defaultDamageValue:{_defaultDamageValue.ToSelectString()}");
			_stringBuilder.AppendLine($"resultDamageValue:{_resultDamageValue.ToSelectString()}");
			_stringBuilder.AppendLine($"minDamageValue:{_minDamageValue.ToSelectString()}");
			_stringBuilder.AppendLine($"defaultDamageRate:{_defaultDamageRate.ToSelectString()}");
			_stringBuilder.AppendLine($"defaultFixedDamage:{_defaultFixedDamage.ToSelectString()}");
			_stringBuilder.AppendLine($"additionalDamageRate:{_additionalDamageRate.ToSelectString()}");
			_stringBuilder.AppendLine($"additionalFixedDamage:{_additionalFixedDamage.ToSelectString()}");
			_stringBuilder.AppendLine($"chargeValue:{ChargeValue.ToSelectString()}");
			_stringBuilder.AppendLine($"criticalDamageRate:{_criticalDamageRate.ToSelectString()}");
			_stringBuilder.AppendLine($"reductionDamageRate:{_reductionDamageRate.ToSelectString()}");
			_stringBuilder.AppendLine($"reductionFixedDamage:{_reductionFixedDamage.ToSelectString()}");
			_stringBuilder.AppendLine($"reductionDamageValue:{_reductionDamageValue.ToSelectString()}");
			_stringBuilder.AppendLine($"damageIndex:{_damageIndex.ToSelectString()}");
			_stringBuilder.AppendLine($"isChargeAttack:{_isChargeAttack.ToBoolString()}");
			_stringBuilder.AppendLine($"isCritical:{IsCritical.ToBoolString()}");
			_stringBuilder.Append($"didAttack:{_didAttack.ToBoolString()}");

			return _stringBuilder.ToString();
		}

		/// <summary>
		/// SetDidAttack and ResetDidAttack are the only writers of this flag in this class.
		/// </summary>
		public void SetDidAttack(bool value)
		{
			_didAttack = value;
		}

		public void ResetDidAttack()
		{
			_didAttack = false;
		}

		public Character Attacker
		{
			get
			{
				return _attacker;
			}
		}

		public Vector3 AttackPosition
		{
			get
			{
				// Falls back to the origin when no attack entity is set.
				if (AttackEntity != null)
				{
					return AttackEntity.position;
				}
				return Vector3.zero;
			}
		}

		public void SetAttacker(Character newAttacker)
		{
			_attacker = newAttacker;
		}

		public void SetTarget(Vital newTargetVital)
		{
			// A null vital clears TargetVital but keeps the previous TargetCharacter, because the
			// owner is copied only from a non-null vital.
			TargetVital = newTargetVital;
			if (newTargetVital != null)
			{
				TargetCharacter = newTargetVital.Owner;
			}
		}

		public void SetHitmark(HitmarkNames hitmarkName)
		{
			// None is ignored, so the previous hitmark and data stay in place.
			if (hitmarkName == HitmarkNames.None)
			{
				return;
			}

			HitmarkName = hitmarkName;
			DataHitmark = AssetManager.FindHitmarkDataClone(hitmarkName);

			if (DataHitmark != null)
			{
				// A hitmark with no weapon leaves DataWeapon as it was.
				if (DataHitmark.Weapon != WeaponNames.None)
				{
					DataWeapon = JsonDataManager.FindWeaponDataClone(DataHitmark.Weapon);
				}
			}
		}

		public void SetAttackEntity(AttackEntity entity)
		{
			// Copies the attacker, projectile, charge rate and chain counts from the entity. A
			// null entity changes nothing.
			if (entity != null)
			{
				SetAttacker(entity.Owner);
				AttackProjectile = entity.Projectile;
				ChargeValue = entity.ChargeRate;
				_anotherCount = entity.AnotherCount;
				_anotherMaxCount = entity.AnotherMaxCount;
				AttackEntity = entity;
			}
		}

		public void ResetAttackEntity()
		{
			// Clears what SetAttackEntity copied but leaves the AttackEntity field set.
			SetAttacker(null);
			AttackProjectile = null;
			ChargeValue = 0;
			_anotherCount = 0;
			_anotherMaxCount = 0;
		}

		public void SetChargeValue(float newChargeValue)
		{
			ChargeValue = newChargeValue;
		}

		public int AttackOrder
		{
			get
			{
				// These accessors read from DataHitmark and return 0 or None when it is null.
				if (DataHitmark != null)
				{
					return DataHitmark.AttackOrder;
				}
				return 0;
			}
		}

		public AttackMethods AttackMethod
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.AttackMethod;
				}
				return AttackMethods.None;
			}
		}

		public void SetDamageIndex(int damageIndex)
		{
			_damageIndex = damageIndex;
		}

		public WeaponNames Weapon
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.Weapon;
				}
				return WeaponNames.None;
			}
		}

		public int HitmarkDamageValue
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.Damage;
				}
				return 0;
			}
		}

		public BuffNames DamageBuffName
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.DamageBuff;
				}
				return BuffNames.None;
			}
		}

		public CoreTypes DamageCore
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.DamageCore;
				}
				return CoreTypes.None;
			}
		}

		public StackNames LinkedStack
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.LinkedStack;
				}
				return StackNames.None;
			}
		}

		public DamageTypes DamageType
		{
			get
			{
				if (DataHitmark != null)
				{
					return DataHitmark.DamageType;
				}
				return DamageTypes.None;
			}
		}

		public bool IsPowerAttack
		{
			get
			{
				// True when this hit's order equals the weapon's last combo order, shifted by the
				// attacker's extra attack count. For example, a max order of 3 with +1 extra makes
				// order 4 the power attack. Without weapon data it is false.
				if (DataHitmark != null)
				{
					if (DataWeapon != null)
					{
						// 공격 회수 스탯 있으면 참조
						if (Attacker != null)
						{
							if (Attacker.statSystem.ContainsKey(StatNames.AdditionalAttackCount))
							{
								int count = Attacker.statSystem.FindValueToInt(StatNames.AdditionalAttackCount);
								return DataHitmark.AttackOrder == DataWeapon.AttackMaxOrder + count;
							}
						}
						return DataHitmark.AttackOrder == DataWeapon.AttackMaxOrder;
					}
				}
				return false;
			}
		}

		public bool IsStatusEffect
		{
			get
			{
				// True for burn, poisoning and bleeding damage types.
				if (DataHitmark != null)
				{
					if (DataHitmark.Name != HitmarkNames.None)
					{
						if (DataHitmark.DamageType == DamageTypes.Burn)
						{
							return true;
						}
						if (DataHitmark.DamageType == DamageTypes.Poisoning)
						{
							return true;
						}
						if (DataHitmark.DamageType == DamageTypes.Bleeding)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		public bool CanNotAvoid
		{
			get
			{
				if (DataHitmark != null)
				{
					if (DataHitmark.CanNotAvoid == true)
					{
						return true;
					}
				}
				return false;
			}
		}

		public int DefaultDamage
		{
			get { return _defaultDamageValue; }
		}

		public int ResultDamage
		{
			get { return _resultDamageValue; }
		}

		public bool CheckCoreAttackHitmark()
		{
			// Both checks read DataHitmark without a null guard, so they expect a hitmark to be
			// set.
			if (DataHitmark.DamageCore != CoreTypes.None)
			{
				return true;
			}
			return false;
		}

		public CoreTypes GetCoreTypeAttackHitmark()
		{
			if (DataHitmark.DamageCore != CoreTypes.None)
			{
				return DataHitmark.DamageCore;
			}
			return CoreTypes.None;
		}

		public void SendAttackGlobalEvent()
		{
			// Players trigger a power vibration on the final combo hit, then the player-attack
			// event and a normal vibration. Other attackers send the monster event.
			if (Attacker == null)
			{
				return;
			}
			if (Attacker is PlayerCharacter)
			{
				if (IsPowerAttack == true)
				{
					JoystickVibrate.Instance.SetVibration(VibrateTypes.PlayerPowerAttack);
				}
				GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_ATTACK_ENEMY, this);
				JoystickVibrate.Instance.SetVibration(VibrateTypes.PlayerAttack);
			}
			else
			{
				GlobalEvent<XDamage>.Send(GlobalEventType.MONSTER_CHARACTER_ATTACK_ENEMY, this);
			}
		}

		private float FindAttackerStatValue(StatNames statName)
		{
			// Returns 0 when there is no attacker or stat system, so bonus steps add nothing
			// instead of failing.
			if (Attacker == null)
			{
				return 0f;
			}
			if (Attacker.statSystem == null)
			{
				return 0f;
			}
			return Attacker.statSystem.FindValue(statName);
		}

		private float FindPlayerStatValue(StatNames statName)
		{
			// Always reads the global player character, whatever is attacking.
			if (CharacterManager.playerCharacter != null)
			{
				return CharacterManager.playerCharacter.statSystem.FindValue(statName);
			}
			return 0f;
		}

		private float FindTargetCharacterStatValue(StatNames statName)
		{
			if (TargetCharacter != null)
			{
				if (TargetCharacter.statSystem != null)
				{
					return TargetCharacter.statSystem.FindValue(statName);
				}
			}
			return 0f;
		}

		private float FindCurrentWeaponDamageStatValue()
		{
			// Maps the player's current weapon to one of three slot stat groups. Non-player
			// attackers and unmapped weapons get 0.
			if((Attacker is PlayerCharacter) == true)
			{
				switch(GameApp.data.weapon.CurrentWeaponName)
				{
					case WeaponNames.Chainsaw:
					case WeaponNames.Katana:
					case WeaponNames.ChainSickle:
					case WeaponNames.Doom:
						return FindAttackerStatValue(StatNames.Weapon1Damage);
					
					case WeaponNames.Axe:
					case WeaponNames.Bow:
					case WeaponNames.JennyWeapon2:
					case WeaponNames.ZettWeapon2:
						return FindAttackerStatValue(StatNames.Weapon2Damage);

					case WeaponNames.Gun:
					case WeaponNames.Spear:
					case WeaponNames.JennyWeapon3:
					case WeaponNames.ZettWeapon3:
						return FindAttackerStatValue(StatNames.Weapon3Damage);
				}
			}
			return 0f;
		}
		private float FindCurrentWeaponFixedDamageStatValue()
		{
			if ((Attacker is PlayerCharacter) == true)
			{
				switch (GameApp.data.weapon.CurrentWeaponName)
				{
					case WeaponNames.Chainsaw:
					case WeaponNames.Katana:
					case WeaponNames.ChainSickle:
					case WeaponNames.Doom:
						return FindAttackerStatValue(StatNames.FixedWeapon1Damage);

					case WeaponNames.Axe:
					case WeaponNames.Bow:
					case WeaponNames.JennyWeapon2:
					case WeaponNames.ZettWeapon2:
						return FindAttackerStatValue(StatNames.FixedWeapon2Damage);

					case WeaponNames.Gun:
					case WeaponNames.Spear:
					case WeaponNames.JennyWeapon3:
					case WeaponNames.ZettWeapon3:
						return FindAttackerStatValue(StatNames.FixedWeapon3Damage);
				}
			}
			return 0f;
		}

		/// <summary>
		/// 스탯이 공격방식을 포함하지 않을 때는 효과가 적용되지 않는다.
		/// </summary>
		/// <param name="statName"></param>
		/// <returns></returns>
		private bool CheckStatContainsAttackMethod(StatNames statName)
		{
			// The All method matches every stat. Otherwise the stat's ApplyAttackMethods must list
			// this method, and an empty list returns false.
			if (AttackMethod != AttackMethods.All)
			{
				StatData statData = JsonDataManager.FindStatDataClone(statName);
				for (int i = 0; i < statData.ApplyAttackMethods.Length; i++)
				{
					if (statData.ApplyAttackMethods[i] == AttackMethod)
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// 자신의 체력 또는 타인의 체력에 비례한 피해인 경우
		/// </summary>
		/// <returns></returns>
		private bool CheckPorpotionalVital()
		{
			// True for the attacker-health, target-health, mana and barrier types. These send the
			// calculation to CalculateHealthResultDamage, disable crits, and skip the baseline
			// loading.
			switch (DataHitmark.ProportionalType)
			{
				case ProportionalTypes.MaxHealthOfAttacker:
				case ProportionalTypes.CurrentHealthOfAttacker:

				case ProportionalTypes.MaxHealthOfTarget:
				case ProportionalTypes.CurrentHealthOfTarget:
				case ProportionalTypes.MissingHealthOfTarget:

				case ProportionalTypes.MaxMana:
				case ProportionalTypes.CurrentMana:
				case ProportionalTypes.MaxBarrier:
				case ProportionalTypes.CurrentBarrier:
					return true;
			}
			return false;
		}

		public void ForceSetResultDamageValue(int value)
		{
			_resultDamageValue = value;
		}

		public void ClearString()
		{
			_stringBuilder.Clear();
		}

		/// <summary>
		/// Has an empty body, so calling it does nothing.
		/// </summary>
		public void LogString()
		{
		}
	}
}
