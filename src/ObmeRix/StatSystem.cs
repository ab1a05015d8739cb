/*
 * Keeps a character's stats as a map from stat name to CharacterStat and pushes each changed value
 * into the owning Character's systems. Callers change stats through Add, Remove or Replace. Each
 * of these stores the modifier, calls ApplyStat to route the stat name to the matching refresh,
 * and then broadcasts a player or monster stat event. The refresh can touch health, barrier, mana,
 * speed, damage entities, cooldowns, ammo, currency drops or global events. Reads go through
 * FindValue and FindValueToInt, which recompute the final value on every call, and the
 * critical-hit helpers combine several such reads when asked. Initialize seeds default stats from
 * JSON stat data and then layers character-data modifiers on top, while ResetValues empties the
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class StatSystem : XBehaviour
    {
        /// <summary>
        /// Holds at most one CharacterStat per stat name. Entries come from Initialize, which seeds
        /// default stats, or are created on first use by Add and Replace. Insert uses
        /// Dictionary.Add, so inserting a name that is already present throws.
        /// </summary>
        private Dictionary<StatNames, CharacterStat> _stats = new Dictionary<StatNames, CharacterStat>();

        /// <summary>
        /// Character whose vitals, attack, ammo, buff and other systems receive the applied values.
        /// AutoGetComponents or OnInit fills it from the parent hierarchy, and most Apply methods
        /// dereference it without a null check.
        /// </summary>
        public Character Owner;

        /// <summary>
        /// Re-runs ApplyStat for every stored stat name, for example to push all current values
        /// into the owner's systems at once.
        /// </summary>
        public void ApplyAll()
        {
            // 현재 스탯 목록 복사
            var statNamesList = _stats.Keys.ToList();

            // Iterates a snapshot of the keys instead of the live dictionary, so the loop is not
            // broken if anything reached from ApplyStat adds a stat, because enumerating a
            // Dictionary while it changes throws.
            for (int i = 0; i < statNamesList.Count; i++)
            {
                var statName = statNamesList[i];
                ApplyStat(statName);
            }
        }

        /// <summary>
        /// Maps one changed stat name to the refresh that depends on it. It does not return the
        /// value: each branch re-reads the final values it needs through FindValue or
        /// FindValueToInt. Stat names with no branch, such as the critical stats, fall through and
        /// do nothing, because they are read on demand by the Get and Calculate methods. Add has
        /// already stored the modifier before this runs, so a call skipped here still leaves the
        /// value stored.
        /// </summary>
        public void ApplyStat(StatNames statName)
        {
            // 캐릭터가 죽어 있거나 디스폰된 상태면 스탯 갱신을 실행하지 않습니다.
            if (Owner.IsDied || Owner.IsDespawned)
            {
                // Skipping here leaves the stored modifiers untouched, so a later ApplyStat or
                // ApplyAll pushes them into the character.
                return;
            }

            // 최대 체력
            if (statName == StatNames.MaxHealth
                || statName == StatNames.FixedMaxHealth
                || statName == StatNames.ExtraFixedMaxHealth
                || statName == StatNames.Predation
            )
            {
                // Health is applied first so that the barrier formulas, which can scale with
                // current or max health, read the new health values. The barrier bar is refreshed
                // last so it shows the recomputed barrier max.
                ApplyHealthStat();
                ApplyBarrierStat();
                RefreshBarrierProgressBar();
            }
            // 배리어
            else if (statName == StatNames.BarrierByHealth
                || statName == StatNames.BarrierByMaxHealth
                || statName == StatNames.BarrierByMana
                || statName == StatNames.BarrierByMaxMana
                || statName == StatNames.FixedBarrier
                )
            {
                // Barrier stats change only the barrier total and its bar. Health and mana are
                // left as they are.
                ApplyBarrierStat();
                RefreshBarrierProgressBar();
            }
            else if (statName == StatNames.BarrierActivate)
            {
                ApplyBarrierActivateStat();
            }
            else if (statName == StatNames.BarrierDeactivate)
            {
                ApplyBarrierDeactivateStat();
            }
            else if (statName == StatNames.BarrierRechargeByMaxHeatlh
                || statName == StatNames.BarrierRechargeByMana)
            {
                // Both recharge stats feed one combined recharge amount, so either change
                // recomputes the total from both.
                ApplyBarrierRechargeStat();
            }
            // 최대 마나
            else if (statName == StatNames.MaxMana
                || statName == StatNames.FixedMaxMana
                )
            {
                ApplyManaStat();
            }
            // 이동 속도
            else if (statName == StatNames.MoveSpeed
                || statName == StatNames.AdditionalMoveSpeed)
            {
                ApplyMoveSpeedStat();
            }
            // 공격 속도 (퍼센트)
            else if (statName == StatNames.AttackSpeed
                || statName == StatNames.AttackSpeedBasedOnMissingHealth)
            {
                ApplyAttackSpeedStat();
            }
            // 차지 지속
            else if (statName == StatNames.ChargeDuration)
            {
                ApplyChargeDuration();
            }
            // 스킬 추가 투사체 횟수
            else if (statName == StatNames.AdditionalSkillProjectileTimes)
            {
                ApplyAdditionalSkillProjectileTimes();
            }
            // 일렉트릭 웨폰 - 회피시 공격 스택 강화
            else if (statName == StatNames.ElectricWeaponThunderTimes)
            {
                // This branch and the other PROJECTILE_STAT_* branches only broadcast the hitmark
                // name. Whatever listens for that hitmark re-reads the count itself.
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_TIMES_UPDATE, HitmarkNames.ElectricWeapon_C_ThunderFire);
            }
            // 일렉트릭 오즈모 - 방어시 넒술 강화
            else if (statName == StatNames.ElectricThunderTimes)
            {
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_TIMES_UPDATE, HitmarkNames.ElectricThunderFire);
            }
            // 체인 레이크 추가 투사체 횟수
            else if (statName == StatNames.ChainRakeTimes)
            {
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_TIMES_UPDATE, HitmarkNames.ChainRakeFire);
            }
            // 체인 레이크 추가 투사체 횟수(한번에 발사되는)
            else if (statName == StatNames.ChainRakeCountAtTime)
            {
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_COUNT_AT_TIME_UPDATE, HitmarkNames.ChainRakeFire);
            }
            // Spin Blade(스킬) - 추가 투사체 개수
            else if (statName == StatNames.SpinBladeCountAtTime)
            {
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_COUNT_AT_TIME_UPDATE, HitmarkNames.SpinBladeFire);
            }
            // 블레이드 리프트 각성기 - 폭발 데미지
            else if (statName == StatNames.BladeRiftDamage)
            {
                // Re-initializes the damage info of the single attack entity registered under this
                // hitmark, so it picks up the new damage value.
                ApplyDamageStatWithHitmark(HitmarkNames.BladeRiftProjectile);
            }
            // 스트레이트 로켓 천상 - 폭발 데미지
            else if (statName == StatNames.StraightRocketDamage)
            {
                ApplyDamageStatWithHitmark(HitmarkNames.StraightRocketFireProjectile);
            }
            // 체인 레이크 전설 - 폭발 데미지
            else if (statName == StatNames.ChainRakeDamage)
            {
                ApplyDamageStatWithHitmark(HitmarkNames.ChainRakeProjectile);
            }
            // 그래플링 훅 유물 - 최대 던진 횟수
            else if (statName == StatNames.GrapplingHookCountAtTime)
            {
                GlobalEvent<HitmarkNames>.Send(GlobalEventType.PROJECTILE_STAT_COUNT_AT_TIME_UPDATE, HitmarkNames.GrapplingHookFire);
            }
            // 데들리 포이즌 유Q울 - 폭발 데미지
            else if (statName == StatNames.DeadlyPoisonExplosionDamage)
            {
                ApplyDamageStatWithHitmark(HitmarkNames.DeadlyPoisonExplosion);
            }
            // 공격 체력 흡수
            else if (statName == StatNames.HealthSteal)
            {
                ApplyHealthStealStat();
            }
            // 공격 마나 흡수
            else if (statName == StatNames.ManaSteal)
            {
                ApplyManaStealStat();
            }
            // 젬 획득
            else if (statName == StatNames.GemSteal)
            {
                ApplyGemStealStat();
            }
            // (스킬) 젬 얻기
            else if (statName == StatNames.SpawnGem)
            {
                // FindValueToInt rounds up and returns 0 when the stat is absent, so an absent
                // stat spawns nothing in ApplySpawnCurrency.
                int totalValue = FindValueToInt(StatNames.SpawnGem);
                ApplySpawnCurrency(CurrencyNames.Gem, totalValue);
            }
            // (스킬) 장미 얻기
            else if (statName == StatNames.SpawnRose)
            {
                int totalValue = FindValueToInt(StatNames.SpawnRose);
                ApplySpawnCurrency(CurrencyNames.Rose, totalValue);
            }
            // 공격 쿨다운 감소
            else if (statName == StatNames.AttackCooldownReduction)
            {
                ApplyCooldownReduction(CharacterAttackTypes.Attack);
            }
            // 스킬 쿨다운 감소
            else if (statName == StatNames.SkillCooldownReduction || statName == StatNames.FixedSkillCooldownReduction || statName == StatNames.SkillCooldownReductionByLegendaryGear)
            {
                ApplyCooldownReduction(CharacterAttackTypes.Skill);
            }
            // 파이어 웨폰 쿨다운 감소
            else if (statName == StatNames.SubWeaponCooldownReduction)
            {
                ApplyCooldownReduction(CharacterAttackTypes.SubWeapon);
            }
            // 대시 쿨다운 감소
            else if (statName == StatNames.DashCooldownReduction || statName == StatNames.FixedDashCooldownReduction)
            {
                ApplyCooldownReduction(CharacterAttackTypes.Dash);
                // Passes the value of whichever of the two dash stats changed, not a combination
                // of both, as the dash reload-duration reduction.
                ApplyReloadDurationReduction(CharacterAttackTypes.Dash, FindValue(statName));
            }
            // 각성기 쿨다운 감소
            else if (statName == StatNames.HyperCoreCooldownReduction)
            {
                float cooldownReduction = FindValue(statName);
                ApplyHyperCoreCooldownReduction(cooldownReduction);
            }
            // 장착하고 있는 액티뷰 장비 쿨다운 감소
            else if (statName == StatNames.ActiveGearCooldownReduction)
            {
                float cooldownReduction = FindValue(statName);
                ApplyActiveGearCooldownReduction(cooldownReduction);
            }
            // 쿨다운 감소 (1회성)
            else if (statName == StatNames.AttackCooldownReductionOnce
                || statName == StatNames.SkillCooldownReductionOnce
                || statName == StatNames.SubWeaponCooldownReductionOnce
                || statName == StatNames.FixedSkillCooldownReductionOnce
                || statName == StatNames.HyperCoreCooldownReductionOnce
                || statName == StatNames.ActiveGearCooldownReductionOnce
                )
            {
                // The one-time reductions share a single handler that switches on the stat name
                // and applies the current total once.
                ApplyCooldownReductionOnce(statName);
            }
            // 재장전 시간 감소
            else if (statName == StatNames.ReloadDurationReduction)
            {
                ApplyReloadDurationReduction(CharacterAttackTypes.Attack, FindValue(statName));
            }
            // 소환수 공격력
            else if (statName == StatNames.SummonDamage
                || statName == StatNames.FixedSummonDamage
                )
            {
                // 공격력은 직접 계산하기 때문에 강제 갱신하지 않는다.
                return;
            }
            // 캐릭터 전체 공격력
            else if (statName == StatNames.TotalDamage
                || statName == StatNames.FixedTotalDamage
                || statName == StatNames.EnhanceDamage
                || statName == StatNames.FixedEnhanceDamage
                || statName == StatNames.MaxHealthAttackDamage
                )
            {
                ApplyDamageStat();
            }
            // 해당 무기 전용 공격력
            else if (statName == StatNames.WeaponDamage || statName == StatNames.FixedWeaponDamage
                || statName == StatNames.FixedWeapon1Damage || statName == StatNames.FixedWeapon2Damage || statName == StatNames.FixedWeapon3Damage
                || statName == StatNames.Weapon1Damage || statName == StatNames.Weapon2Damage || statName == StatNames.Weapon3Damage)
            {
                ApplyAttackDamageStat();
                ApplyAirAttackDamageStat();
            }
            // 무기에 장착된 젬에 의한 데미지 강화 (WeaponDamageByGem)
            else if (statName == StatNames.WeaponDamageByGem
                || statName == StatNames.ChargeAttackDamage
                || statName == StatNames.FixedChargeAttackDamage
                || statName == StatNames.ChargeFireDamage
                || statName == StatNames.FixedChargeFireDamage
                )
            {
                // These damage stats need no push here. Nothing is refreshed when they change.
                return;
            }
            // 평타 공격력
            else if (statName == StatNames.AttackDamage || statName == StatNames.FixedAttackDamage
                || statName == StatNames.PowerAttackDamage || statName == StatNames.FixedPowerAttackDamage)
            {
                ApplyAttackDamageStat();
                ApplyAirAttackDamageStat();
            }
            // 차지 공격력
            else if (statName == StatNames.ChargeDamage
                || statName == StatNames.FixedChargeDamage)
            {
                ApplyChargeDamageStat();
            }
            // 스킬 공격력
            else if (statName == StatNames.SkillDamage
                || statName == StatNames.FixedSkillDamage
                )
            {
                ApplySkillDamageStat();
            }
            // 보조무기 공격력
            else if (statName == StatNames.SubWeaponDamage
                || statName == StatNames.FixedSubWeaponDamage
                )
            {
                ApplySubWeaponDamageStat();
            }
            // 대시 공격력
            else if (statName == StatNames.DashAttackDamage
                || statName == StatNames.FixedDashAttackDamage
                )
            {
                ApplyDashDamageStat();
            }
            // 추가 대미지
            else if (statName == StatNames.AdditionalAttackCount)
            {
                ApplyAttackCountStat();
            }
            // 추가 대시 횟수
            else if (statName == StatNames.AdditionalDashCount)
            {
                ApplyDashCountStat();
            }
            // 장전 최대 수
            else if (statName == StatNames.AdditionalFireAmmo)
            {
                ApplyAdditionalFireAmmo();
            }
            // 투사체 강화
            else if (statName == StatNames.ProjectileDamage || statName == StatNames.FixedProjectileDamage)
            {
                // Projectile damage refreshes the same global damage value as total damage.
                ApplyDamageStat();
            }
        }

        // 외부에서 업데이트해줘야 하는 스탯들

        // 스탯 - 범위
        // 스탯 - 투사체 추가 지속시간
        // 스탯 - 투사체 추가 속도
        // 스탯 - 투사체 추가 연쇄횟수
        // 스탯 - 체인 레이크 사거리
        // 스탯 - 체인 레이크 속도
        // 스탯 - 블레이드 레이인 - 공격력
        // 스탯 - 블레이드 레이인 - 지속시간
        // 스탯 - 스핀 블레이드 지속시간
        // 스탯 - 스핀 대시 공격력

        private void ApplyDamageStatWithHitmark(HitmarkNames hitmarkName)
        {
            // Re-initializes only the entity registered under the given hitmark. Nothing happens
            // when the owner, its attack system or the entity is missing.
            if (Owner != null && Owner.attackSystem != null)
            {
                var attackEntity = Owner.attackSystem.GetAttackEntity(hitmarkName);
                if (attackEntity != null)
                {
                    attackEntity.InitializeDamageInfo();
                }
            }
        }

        /// <summary>
        /// Asks the attack system to recompute its damage value as a whole, rather than one entity
        /// at a time.
        /// </summary>
        private void ApplyDamageStat()
        {
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.InitializeDamageValue();
            }
        }

        /// <summary>
        /// This method and the per-type methods below share one pattern: fetch every attack entity
        /// of one attack type and make each one recompute its damage info. A null array means the
        /// owner has no entity of that type.
        /// </summary>
        private void ApplyAirAttackDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.AirAttack);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        /// <summary>
        /// Normal attacks. The weapon-damage and attack-damage branches pair this call with the
        /// air-attack refresh.
        /// </summary>
        private void ApplyAttackDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.Attack);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        /// <summary>
        /// Charge damage feeds both the charge attack and the fully charged attack, so both entity
        /// groups are refreshed.
        /// </summary>
        private void ApplyChargeDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.ChargeAttack);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }

            attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.ChargeMaxAttack);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        private void ApplySkillDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.Skill);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        private void ApplyDashDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.DashAttack);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        private void ApplySubWeaponDamageStat()
        {
            var attackEntities = Owner.attackSystem.GetAttackEntities(CharacterAttackTypes.SubWeapon);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].InitializeDamageInfo();
                }
            }
        }

        /// <summary>
        /// Recomputes max health as (base HP + FixedMaxHealth) * MaxHealth rate +
        /// ExtraFixedMaxHealth + predation. Example: HP 100, fixed 20, rate 1.5 gives 180. With
        /// predation 5 per elite, 3 elites killed and a cap of 10, the bonus is min(15, 10) = 10.
        /// With extra 30 the total is 220, rounded to the nearest int. Any missing owner, data or
        /// health component aborts without change.
        /// </summary>
        private void ApplyHealthStat()
        {
            if (Owner == null) { return; }
            if (Owner.DataCharacter == null) { return; }
            if (Owner.MyVital == null) { return; }
            if (Owner.MyVital.health == null) { return; }

            float rateMaxHealth = FindValue(StatNames.MaxHealth);
            float fixedMaxHealth = FindValue(StatNames.FixedMaxHealth);

            // The rate multiplies the base plus fixed bonus only. ExtraFixedMaxHealth and
            // predation are added after the multiplication and are never scaled.
            float totalMaxHealth = (Owner.DataCharacter.HP + fixedMaxHealth) * rateMaxHealth;

            float predation = 0f;
            // 스테이지 시작시 초기화됩니다.
            if (GameApp.data.result.NumberOfEliteKilled > 0)
            {
                // Predation scales with the elite kill count from the run result, capped by
                // MaxPredation. When no elite has been killed, or the stat is zero or negative, it
                // adds nothing.
                predation = FindValue(StatNames.Predation);
                if (predation > 0f)
                {
                    float maxPredation = FindValue(StatNames.MaxPredation);
                    predation = Mathf.Min(predation * GameApp.data.result.NumberOfEliteKilled, maxPredation);
                }
            }

            float extraFixedMaxHealth = FindValue(StatNames.ExtraFixedMaxHealth);
            totalMaxHealth = totalMaxHealth + extraFixedMaxHealth + predation;

            // The float total is rounded to the nearest int before it is handed to health.
            Owner.MyVital.health.SetMaxAndCurrentValue(Mathf.RoundToInt(totalMaxHealth));
            Owner.MyVital.health.RefreshProgressBar();
        }

        /// <summary>
        /// Sums the barrier max: FixedBarrier plus ceil(current health * BarrierByHealth), ceil(max
        /// health * BarrierByMaxHealth), ceil(current mana * BarrierByMana) and ceil(max mana *
        /// BarrierByMaxMana). Ratios of zero or below are skipped. Example: fixed 10,
        /// BarrierByMaxHealth 0.1 and max health 205 give 10 + ceil(20.5) = 31.
        /// </summary>
        private void ApplyBarrierStat()
        {
            if (Owner.MyVital == null || Owner.MyVital.barrier == null) { return; }

            int totalBarrier = FindValueToInt(StatNames.FixedBarrier);

            if (Owner.MyVital.health != null)
            {
                // Current health of 1 or less is treated as not yet populated, so health is
                // applied first and the scaled barrier does not collapse to nothing.
                if (Owner.MyVital.health.Current <= 1) { ApplyHealthStat(); }

                var barrierByHealth = FindValue(StatNames.BarrierByHealth);
                if (barrierByHealth > 0f)
                {
                    totalBarrier += Mathf.CeilToInt(Owner.MyVital.CurrentHealth * barrierByHealth);
                }

                var barrierByMaxHealth = FindValue(StatNames.BarrierByMaxHealth);
                if (barrierByMaxHealth > 0f)
                {
                    totalBarrier += Mathf.CeilToInt(Owner.MyVital.MaxHealth * barrierByMaxHealth);
                }
            }

            if (Owner.MyVital.mana != null)
            {
                // Likewise, mana at exactly 0 triggers ApplyManaStat before the mana-scaled terms
                // are read.
                if (Owner.MyVital.mana.Current == 0) { ApplyManaStat(); }

                var barrierByMana = FindValue(StatNames.BarrierByMana);
                if (barrierByMana > 0f)
                {
                    totalBarrier += Mathf.CeilToInt(Owner.MyVital.CurrentMana * barrierByMana);
                }

                var barrierByMaxMana = FindValue(StatNames.BarrierByMaxMana);
                if (barrierByMaxMana > 0f)
                {
                    totalBarrier += Mathf.CeilToInt(Owner.MyVital.MaxMana * barrierByMaxMana);
                }
            }

            if (Owner.MyVital.barrier != null)
            {
                Owner.MyVital.barrier.SetMaxValue(totalBarrier);
            }
        }

        /// <summary>
        /// A barrier max of 0 removes the bar entirely. Otherwise the bar is spawned (when
        /// TrySpawnProgressBar allows it) and refreshed only while the barrier currently holds some
        /// value. A max above zero with a current of 0 leaves the bar as it is.
        /// </summary>
        private void RefreshBarrierProgressBar()
        {
            if (Owner.MyVital.barrier != null)
            {
                if (Owner.MyVital.barrier.Max == 0)
                {
                    Owner.MyVital.barrier.DespawnProgressBar();
                    return;
                }

                if (Owner.MyVital.barrier.Current > 0)
                {
                    if (Owner.MyVital.barrier.TrySpawnProgressBar())
                    {
                        Owner.MyVital.barrier.SpawnProgressBar();
                    }
                    Owner.MyVital.barrier.RefreshProgressBar();
                }
            }
        }

        /// <summary>
        /// A non-zero BarrierActivate value is used as a duration: it grants or updates the player
        /// barrier buff and activates the barrier. A zero value breaks the barrier instead.
        /// </summary>
        private void ApplyBarrierActivateStat()
        {
            float barrierDuration = FindValue(StatNames.BarrierActivate);

            bool hasBarrierBuff = Owner.buffSystem.ContainsKey(BuffNames.PlayerBarrier);
            bool isAlreadyActiveBarrier = Owner.MyVital.barrier.IsActiveBarrier;

            if (!barrierDuration.IsZero())
            {
                AddBuffPlayerBarrier(barrierDuration);

                ActivateBarrier();
            }
            else
            {
                BreakBarrier();
            }
        }

        private void ApplyBarrierDeactivateStat()
        {
            RemoveBarrierBuff();
        }

        /// <summary>
        /// Only players get the barrier buff. The duration is rounded up to the buff level, so 2.3
        /// becomes level 3, and an existing buff has its level replaced instead of a second buff
        /// being added.
        /// </summary>
        private void AddBuffPlayerBarrier(float barrierrDuration)
        {
            if (Owner.buffSystem != null)
            {
                if (Owner.Type == CharacterTypes.Player)
                {
                    int level = Mathf.CeilToInt(barrierrDuration);
                    if (!Owner.buffSystem.ContainsKey(BuffNames.PlayerBarrier))
                    {
                        // 버프가 없으면 생성합니다.
                        Owner.buffSystem.Insert(BuffNames.PlayerBarrier, 1, level);
                    }
                    else
                    {
                        // 버프가 있으면, 지속시간을 스탯값으로 바꿉니다.
                        var buffEntity = Owner.buffSystem.FindEntity(BuffNames.PlayerBarrier);
                        buffEntity.SetLevel(level);
                    }
                }
            }
        }

        private void ActivateBarrier()
        {
            if (Owner == null) { return; }
            if (Owner.MyVital == null) { return; }

            if (Owner.MyVital.barrier != null)
            {
                Owner.MyVital.barrier.Activate();
            }
        }

        private void BreakBarrier()
        {
            if (Owner == null) { return; }
            if (Owner.MyVital == null) { return; }

            if (Owner.MyVital.barrier != null)
            {
                Owner.MyVital.barrier.BreakBarrier();
            }
        }

        /// <summary>
        /// Deactivation delegates entirely to the buff system's barrier-buff removal.
        /// </summary>
        private void RemoveBarrierBuff()
        {
            if (Owner == null) { return; }

            if (Owner.buffSystem != null)
            {
                Owner.buffSystem.RemoveBarrierBuff();
            }
        }

        /// <summary>
        /// Recharge amount = ceil(max health * BarrierRechargeByMaxHeatlh + current mana *
        /// BarrierRechargeByMana). Example: max health 200 at 0.05 plus mana 40 at 0.1 gives
        /// ceil(10 + 4) = 14. A total of 0 skips the recharge, and otherwise the barrier recharges
        /// only when TryRecharge allows it.
        /// </summary>
        private void ApplyBarrierRechargeStat()
        {
            int totalBarrier = Mathf.CeilToInt(
                 0f
                 + Owner.MyVital.health.Max * FindValue(StatNames.BarrierRechargeByMaxHeatlh)
                + Owner.MyVital.mana.Current * FindValue(StatNames.BarrierRechargeByMana)
                );

            if (totalBarrier != 0)
            {
                if (Owner.MyVital.barrier.TryRecharge())
                {
                    Owner.MyVital.barrier.Recharge(totalBarrier);
                }
            }
        }

        /// <summary>
        /// Max mana = (base MP + FixedMaxMana) * MaxMana rate, rounded to the nearest int. Example:
        /// MP 50, fixed 10, rate 1.2 gives 72. Unlike health, only the max is set here.
        /// </summary>
        private void ApplyManaStat()
        {
            if (Owner == null) { return; }
            if (Owner.DataCharacter == null) { return; }
            if (Owner.MyVital == null) { return; }
            if (Owner.MyVital.mana == null) { return; }

            float rateMaxMana = FindValue(StatNames.MaxMana);
            float fixedMaxMana = FindValue(StatNames.FixedMaxMana);
            float totalMaxMana = (Owner.DataCharacter.MP + fixedMaxMana) * rateMaxMana;

            Owner.MyVital.mana.SetMaxValue(Mathf.RoundToInt(totalMaxMana));
            Owner.MyVital.mana.RefreshProgressBar();
        }

        /// <summary>
        /// Base speed is taken from the airborne or ground value depending on whether the owner is
        /// flying. The result is (base + AdditionalMoveSpeed) * rate.
        /// </summary>
        private void ApplyMoveSpeedStat()
        {
            float movementSpeed = 0f;
            if (Owner.IsFlying)
            {
                movementSpeed = Owner.DataCharacter.MoveSpeedInAir;
            }
            else
            {
                movementSpeed = Owner.DataCharacter.MoveSpeed;
            }

            float rateValue = FindValue(StatNames.MoveSpeed);
            float additionalValue = FindValue(StatNames.AdditionalMoveSpeed);

            // A negative rate is clamped to 0, so total speed never goes below zero from the rate.
            // The animator below still receives the raw, unclamped rate.
            float totalSpeed = (movementSpeed + additionalValue) * Mathf.Max(rateValue, 0);
            if (Owner.physicsController != null)
            {
                Owner.physicsController.ApplyCharacterMoveData(totalSpeed);
                // Jump info is refreshed after the move data because it is derived from the move
                // data just applied.
                Owner.physicsController.ApplyMoveDataToJumpInfo();
            }

            if (Owner.characterAnimator != null)
            {
                Owner.characterAnimator.UpdateAnimatorMoveSpeedParameter(rateValue);
            }
        }

        /// <summary>
        /// Adds AttackSpeedBasedOnMissingHealth once per full 10% of missing health. Example:
        /// health rate 0.63 means 37% is missing, which floors to 3 steps. With a base of 1.0 and
        /// 0.05 per step, the animator gets 1.15. Nothing is done when there is no animator.
        /// </summary>
        private void ApplyAttackSpeedStat()
        {
            if (Owner.characterAnimator != null)
            {
                float value = FindValue(StatNames.AttackSpeed);

                float valueBasedOnMissingHealth = FindValue(StatNames.AttackSpeedBasedOnMissingHealth);
                if (valueBasedOnMissingHealth > 0)
                {
                    int missingHealthAmount = Mathf.FloorToInt((1 - Owner.MyVital.HealthRate) * 10);

                    value += valueBasedOnMissingHealth * missingHealthAmount;
                }
                Owner.characterAnimator.UpdateAnimatorAttackSpeedParameter(value);
            }
        }

        /// <summary>
        /// The same extra charge duration is pushed both to the owner's charge system and to the
        /// current weapon entity, whichever of them exists.
        /// </summary>
        private void ApplyChargeDuration()
        {
            if (Owner != null)
            {
                float additionalDuration = FindValue(StatNames.ChargeDuration);

                // 플레이어의 차지 시스템
                if (Owner.chargeSystem != null)
                {
                    Owner.chargeSystem.SetAdditionalMaxValue(additionalDuration);
                }
                // 무기 엔티티
                if (Owner.attackSystem != null)
                {
                    if (Owner.attackSystem.WeaponEntity != null)
                    {
                        Owner.attackSystem.WeaponEntity.SetAdditionalMaxValue(additionalDuration);
                    }
                }
            }
        }

        /// <summary>
        /// Only a skill entity that is a projectile entity can take extra projectile times. Any
        /// other skill entity is left alone.
        /// </summary>
        private void ApplyAdditionalSkillProjectileTimes()
        {
            if (Owner != null)
            {
                if (Owner.attackSystem != null)
                {
                    var attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);
                    if (attackEntity != null && attackEntity is AttackProjectileEntity)
                    {
                        (attackEntity as AttackProjectileEntity).ExternSetAddtionalTimes();
                    }
                }
            }
        }

        //-----------------------------------------------------------------------------------------------------
        private void ApplyAdditionalFireAmmo()
        {
            // The rounded-up AdditionalFireAmmo value becomes the extra loaded ammo for normal
            // attacks.
            if (Owner.ammoSystem != null)
            {
                int additionalLoadedAmmos = FindValueToInt(StatNames.AdditionalFireAmmo);
                Owner.ammoSystem.SetAddtionalLoadedAmmos(CharacterAttackTypes.Attack, additionalLoadedAmmos);
            }
        }

        private void ApplyAttackCountStat()
        {
            if (Owner.attackSystem != null)
            {
                // 추가 공격 횟수
                Owner.attackSystem.RefreshMaxAttackOrder();
            }
        }

        private void ApplyDashCountStat()
        {
            if (Owner.ammoSystem != null)
            {
                // 추가 대시 횟수
                int additionalLoadedAmmos = FindValueToInt(StatNames.AdditionalDashCount);
                // Extra dash charges are modelled as additional loaded ammo on the Dash attack
                // type.
                Owner.ammoSystem.SetAddtionalLoadedAmmos(CharacterAttackTypes.Dash, additionalLoadedAmmos);
            }
        }

        //-----------------------------------------------------------------------------------------------------
        private void ApplyResurrectionHealth()
        {
            // Restores health as ResurrectionHealth times max health, rounded, for example 0.3 of
            // 200 gives 60. This happens only when the resurrection data allows an immediate
            // resurrection for the current stage and the stat is not at its default.
            int currentStageTID = GameApp.data.stage.CurrentStageTID;

            // 즉시 실행할 수 있는 부활 횟수가 있다면, 체력을 적용합니다.
            if (GameApp.data.resurrection.TryApplyResurrectionHealth(currentStageTID))
            {
                var statValue = Find(StatNames.ResurrectionHealth);
                if (statValue.IsDefaultValue == false)
                {
                    int health = Mathf.RoundToInt(Owner.MyVital.health.Max * statValue.Value);
                    Owner.MyVital.health.SetCurrentValue(health);

                    string onResurrection = StringGetter.GetStateName(BuffNames.Resurrection);
                    // The floaty text shows the resurrection state name at this component's
                    // transform.
                    XFloatyTextManager.Instance.SpawnContent(transform, onResurrection);
                }
            }
        }

        //-----------------------------------------------------------------------------------------------------
        private void ApplyHealthStealStat()
        {
            // Because both Add and Remove route through ApplyStat, any modifier change on
            // HealthSteal heals once by the stat's resulting total, rounded up. A total of 0 heals
            // nothing.
            int healthStealStat = FindValueToInt(StatNames.HealthSteal);
            if (healthStealStat != 0)
            {
                Owner.MyVital.HealHealth(healthStealStat);
            }
        }

        private void ApplyManaStealStat()
        {
            // Same as health steal: each change recovers mana equal to the new rounded-up total,
            // and zero is skipped.
            int manaStealStat = FindValueToInt(StatNames.ManaSteal);
            if (manaStealStat != 0)
            {
                Owner.MyVital.RecoveryMana(manaStealStat);
            }
        }

        private void ApplyGemStealStat()
        {
            // Gems are credited directly to the currency data and shown as floaty currency text,
            // so no drop object is spawned.
            int gemStealStat = FindValueToInt(StatNames.GemSteal);
            if (gemStealStat != 0)
            {
                GameApp.data.currency.Add(CurrencyNames.Gem, gemStealStat);
                XFloatyTextManager.Instance.SpawnCurrency(transform, gemStealStat, CurrencyNames.Gem);
            }
        }

        /// <summary>
        /// Totals above 10 are split into 10 drops of floor(total / 10) each. Example: 27 gives 10
        /// drops of 2, and the remaining 7 is added straight to the currency data one second later.
        /// Totals from 1 to 10 spawn that many drops worth 1 each. Zero or negative totals spawn
        /// nothing.
        /// </summary>
        private void ApplySpawnCurrency(CurrencyNames currencyName, int totalValue)
        {
            if (totalValue > 10)
            {
                // Inside this branch totalValue is above 10, so count is always 10 and the
                // division is integer division.
                int count = Mathf.Min(10, totalValue);
                int value = Mathf.FloorToInt(totalValue / count);

                int remainder = totalValue - (value * count);
                DropObjectEx.SpawnCurrency(count, value, currencyName, position);

                if (remainder > 0)
                {
                    CoroutineNextTimer(1f, () =>
                    {
                        GameApp.data.currency.Add(currencyName, remainder);
                    });
                }
            }
            else
            {
                if (totalValue > 0)
                {
                    DropObjectEx.SpawnCurrency(totalValue, 1, currencyName, position);
                }
            }
        }

        //-----------------------------------------------------------------------------------------------------
        private void ApplyCooldownReduction(CharacterAttackTypes attackType)
        {
            // Each attack entity of the given type re-reads its cooldown reduction stat itself.
            // The stat value is not passed in.
            var attackEntities = Owner.attackSystem.GetAttackEntities(attackType);
            if (attackEntities != null)
            {
                for (int i = 0; i < attackEntities.Length; i++)
                {
                    attackEntities[i].ApplyCooldownReductionStat();
                }
            }
        }

        private void ApplyHyperCoreCooldownReduction(float cooldownReduction)
        {
            Owner.coreSystem.SetHyperCoreCooldownReduction(cooldownReduction);
        }

        private void ApplyActiveGearCooldownReduction(float cooldownReduction)
        {
            Owner.gearSystem.ReduceCooldown(cooldownReduction);
        }

        /// <summary>
        /// Replaces the reload-duration reduction for the attack type with the given stat value.
        /// </summary>
        private void ApplyReloadDurationReduction(CharacterAttackTypes attackType, float statValue)
        {
            Owner.ammoSystem.SetReloadDurationReduction(attackType, statValue);
        }

        /// <summary>
        /// Applies the stat's current total once, as a direct cut to a running cooldown, instead of
        /// as a lasting reduction. Values approximately equal to zero are ignored. The fixed skill
        /// variant goes through ReduceFixedCooldown rather than ReduceCooldown.
        /// </summary>
        private void ApplyCooldownReductionOnce(StatNames statName)
        {
            var cooldownReduction = FindValue(statName);
            if (Mathf.Approximately(0f, cooldownReduction))
            {
                return;
            }

            switch (statName)
            {
                // 쿨다운 감소 (1회성)
                case StatNames.AttackCooldownReductionOnce:
                    Owner.attackSystem.ReduceCooldown(CharacterAttackTypes.Attack, cooldownReduction);
                    break;
                case StatNames.SkillCooldownReductionOnce:
                    Owner.attackSystem.ReduceCooldown(CharacterAttackTypes.Skill, cooldownReduction);
                    break;
                case StatNames.FixedSkillCooldownReductionOnce:
                    Owner.attackSystem.ReduceFixedCooldown(CharacterAttackTypes.Skill, cooldownReduction);
                    break;
                case StatNames.SubWeaponCooldownReductionOnce:
                    Owner.attackSystem.ReduceCooldown(CharacterAttackTypes.SubWeapon, cooldownReduction);
                    break;
                case StatNames.ActiveGearCooldownReductionOnce:
                    Owner.gearSystem.ReduceCooldown(cooldownReduction);
                    break;
                case StatNames.HyperCoreCooldownReductionOnce:
                    Owner.coreSystem.ReduceHyperCoreCooldown(cooldownReduction);
                    break;
            }
        }

        public override void AutoGetComponents()
        {
            // Searches upward from this component for the first Character, so the stat system must
            // sit on or under its character.
            Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                // The lookup is repeated only when Owner is still unset, so an Owner assigned
                // earlier is kept.
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }
        }

        public void ResetValues()
        {
            // Drops every stat and its modifiers. Initialize must run again before defaults are
            // available from the map.
            _stats.Clear();
        }

        /// <summary>
        /// Turns character data into modifiers through Add, so each one also triggers ApplyStat and
        /// the stat-added event. Zero critical damage or rate values add nothing.
        /// </summary>
        public void ApplyCharacterData()
        {
            if (!Owner.DataCharacter.CriticalDamage.IsZero())
            {
                Add(StatNames.CriticalTotalDamage, new StatModifier(Owner.DataCharacter.CriticalDamage, StatModType.Add));
            }

            if (!Owner.DataCharacter.CriticalRate.IsZero())
            {
                Add(StatNames.CriticalTotalChance, new StatModifier(Owner.DataCharacter.CriticalRate, StatModType.Add));
            }

            // 몬스터, 엘리트는 이동 속도 랜덤 부여
            if (Owner.Type == CharacterTypes.Monster || Owner.Type == CharacterTypes.Elite)
            {
                // Monsters and elites get a random additive move-speed offset between -0.1 and
                // 0.1, so such characters do not all move at the same speed.
                var modifier = new StatModifier(RandomEx.Range(-0.1f, 0.1f), StatModType.Add);
                Add(StatNames.MoveSpeed, modifier);
            }
        }

        // 스탯을 초기화합니다.
        public void Initialize()
        {
            // Walks the StatNames values in declaration order, stopping before the last one, and
            // inserts a stat at its data default only when the data marks it as a default stat and
            // it is not already stored. This keeps Insert from throwing on duplicates.
            var _statNames = (StatNames[])System.Enum.GetValues(typeof(StatNames));
            for (int i = 0; i < _statNames.Length - 1; i++)
            {
                var targetStat = JsonDataManager.FindStatDataClone(_statNames[i]);
                if (targetStat != null)
                {
                    if (targetStat.IsDefaultStat
                        && !ContainsKey(_statNames[i]))
                    {
                        var statValue = new CharacterStat(_statNames[i], targetStat.DefaultValue);
                        Insert(_statNames[i], statValue);
                    }
                }
            }

            // Character-data modifiers are added after the defaults exist, so Add finds the seeded
            // entries.
            ApplyCharacterData();
        }

        // 스탯 이름과 일치하는 스탯이 담겨 있는지 확인합니다.
        public bool ContainsKey(StatNames statName)
        {
            // An empty map answers false without a lookup.
            if (_stats == null || _stats.Count == 0)
            {
                return false;
            }
            return _stats.ContainsKey(statName);
        }

        // 어떤 스탯이 초기값인지 확인합니다.
        public bool IsDefaultValue(StatNames statName)
        {
            // An absent stat counts as default. A present stat is compared to the data default
            // with approximate float equality.
            if (ContainsKey(statName))
            {
                var myValue = FindValue(statName);
                var defaultStatData = JsonDataManager.FindStatDataClone(statName);

                return Mathf.Approximately(myValue, defaultStatData.DefaultValue);
            }

            return true;
        }

        // 스탯을 직접 추가합니다.
        public void Insert(StatNames statName, CharacterStat characterStat)
        {
            // Dictionary.Add throws if the name is already stored, so callers check ContainsKey
            // first, as Initialize, Add and Replace do.
            _stats.Add(statName, characterStat);
        }

        // 스탯에 변경 값을 추가합니다.
        public void Add(StatNames statName, StatModifier modifier)
        {
            // A missing stat is first created at its data default, so the modifier stacks on top
            // of the default value rather than on zero.
            if (!ContainsKey(statName))
            {
                var statData = JsonDataManager.FindStatDataClone(statName);
                if (statData != null)
                {
                    var statValue = new CharacterStat(statName, statData.DefaultValue);
                    Insert(statName, statValue);
                }
                else
                {
                    Log.Error("스탯 데이터를 찾을 수 없습니다. {0}", statName.ToLogString());
                }
            }

            // 스탯 설정 전 최종값
            float beforeValue = _stats[statName].CalculateFinalValue();
            // 스탯 설정
            _stats[statName].AddModifier(modifier);
            // 스탯 설정 후 최종값
            float afterValue = _stats[statName].CalculateFinalValue();

            // The modifier is stored before ApplyStat, so the refresh reads the new final value.
            ApplyStat(statName);

            // Players broadcast only the stat name. Other characters also send their SID so
            // listeners can tell which character changed.
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StatNames>.Send(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, statName);
            }
            else
            {
                GlobalEvent<SID, StatNames>.Send(GlobalEventType.MONSTER_CHARACTER_STAT_ADDED, Owner.SID, statName);
            }
        }

        // 스탯에서 변경 값을 삭제합니다.
        public void Remove(StatNames statName, StatModifier modifier)
        {
            // Removing from a stat that is not stored does nothing and sends no event.
            if (ContainsKey(statName))
            {
                _stats[statName].RemoveModifier(modifier);
                // ApplyStat runs after the modifier is removed, so dependent systems see the
                // reduced value.
                ApplyStat(statName);
                _stats[statName].CalculateFinalValue();

                if (Owner.Type == CharacterTypes.Player)
                {
                    GlobalEvent<StatNames>.Send(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, statName);
                }
                else
                {
                    GlobalEvent<SID, StatNames>.Send(GlobalEventType.MONSTER_CHARACTER_STAT_REMOVED, Owner.SID, statName);
                }
            }
        }

        // 스탯에 변경 값을 대체합니다.
        public void Replace(StatNames statName, StatModifier modifier, StatModifier newModifier)
        {
            // Replace works even when the old modifier or the stat is absent: the stat is created
            // at its data default and the new modifier is still added.
            if (ContainsKey(statName))
            {
                _stats[statName].RemoveModifier(modifier);
            }

            if (!ContainsKey(statName))
            {
                var statData = JsonDataManager.FindStatDataClone(statName);
                var statValue = new CharacterStat(statName, statData.DefaultValue);
                Insert(statName, statValue);
            }

            // 스탯 설정 전 최종값
            float beforeValue = _stats[statName].CalculateFinalValue();
            // 스탯 설정
            _stats[statName].AddModifier(newModifier);
            // 스탯 설정 후 최종값
            float afterValue = _stats[statName].CalculateFinalValue();

            ApplyStat(statName);

            // Unlike Add and Remove, only player characters get an event here, and it is the
            // UPDATED event rather than ADDED or REMOVED.
            SendPlayerStatGlobalEvent(statName);
        }

        // 일치하는 스탯을 반환합니다.
        public CharacterStat Find(StatNames statName)
        {
            // Returns the live CharacterStat, not a copy, or null when absent.
            if (ContainsKey(statName))
            {
                return _stats[statName];
            }
            return null;
        }

        // 일치하는 스탯의 값을 반환합니다.
        public float FindValue(StatNames statName)
        {
            // The final value is recalculated from the modifiers on every call. An absent stat
            // falls back to its data default, and to 0 when there is no data either.
            if (ContainsKey(statName))
            {
                return _stats[statName].CalculateFinalValue();
            }

            var statData = JsonDataManager.FindStatDataClone(statName);
            if (statData != null)
            {
                return statData.DefaultValue;
            }

            return 0f;
        }

        // 일치하는 스탯의 값을 반환합니다.
        public float FindValue(StatNames statName, float defaultValue)
        {
            // Unlike the one-argument overload, an absent stat returns the caller's default and
            // the stat data is never consulted.
            if (ContainsKey(statName))
            {
                return _stats[statName].CalculateFinalValue();
            }
            return defaultValue;
        }

        // 일치하는 스탯의 값을 반환합니다.
        public int FindValueToInt(StatNames statName)
        {
            // Rounds up, so 2.1 becomes 3 and -2.5 becomes -2. An absent stat gives 0, not the
            // data default.
            if (ContainsKey(statName))
            {
                return Mathf.CeilToInt(_stats[statName].CalculateFinalValue());
            }
            return 0;
        }

        // 일치하는 스탯의 값을 반환합니다.
        public int FindValueToInt(StatNames statName, int defaultValue)
        {
            // Same rounding up, with the caller's default for an absent stat.
            if (ContainsKey(statName))
            {
                return Mathf.CeilToInt(_stats[statName].CalculateFinalValue());
            }
            return defaultValue;
        }

        // 무기에 해당하는 치명타 발동 확률
        private float GetCriticalWeaponAttackRate()
        {
            // Only player characters have weapon-specific critical chance. Any other owner gets 0.
            if (Owner is PlayerCharacter)
            {
                float value = 0;

                var weaponName = GameApp.data.weapon.CurrentWeaponName;
                // Each weapon maps to one of three slot chances. A weapon not listed adds only the
                // general weapon chance below.
                switch (weaponName)
                {
                    case WeaponNames.Chainsaw:
                    case WeaponNames.Katana:
                    case WeaponNames.ChainSickle:
                    case WeaponNames.Doom:
                        value = FindValue(StatNames.CriticalWeapon1AttackChance);
                        break;
                    case WeaponNames.Axe:
                    case WeaponNames.Bow:
                    case WeaponNames.JennyWeapon2:
                    case WeaponNames.ZettWeapon2:
                        value = FindValue(StatNames.CriticalWeapon2AttackChance);
                        break;
                    case WeaponNames.Gun:
                    case WeaponNames.Spear:
                    case WeaponNames.JennyWeapon3:
                    case WeaponNames.ZettWeapon3:
                        value = FindValue(StatNames.CriticalWeapon3AttackChance);
                        break;
                }

                // 무기 전용 치명타 발동 확률 계산
                value += FindValue(StatNames.CriticalWeaponAttackChance);

                return value;
            }

            return 0f;
        }

        // 치명타 발동 확률
        public float GetCriticalChance(AttackMethods method, bool isPowerAttack)
        {
            // Result = CriticalTotalChance + the chance for the attack category +
            // CriticalPowerAttackChance (power attacks only) + the weapon chance (weapon attacks
            // only). Example: 0.05 total, 0.10 attack, 0.05 power and 0.03 weapon give 0.23.
            float defaultPercent = FindValue(StatNames.CriticalTotalChance);
            float value = 0;

            if (XAttackComparer.IsAttack(method))
            {
                value = FindValue(StatNames.CriticalAttackChance);
            }
            else if (XAttackComparer.IsSkill(method))
            {
                value = FindValue(StatNames.CriticalSkillChance);
            }
            else if (XAttackComparer.IsSubWeapon(method))
            {
                value = FindValue(StatNames.CriticalSubWeaponChance);
            }
            else if (XAttackComparer.IsDashAttack(method))
            {
                value = FindValue(StatNames.CriticalDashChance);
            }

            if (isPowerAttack)
            {
                float powerValue = FindValue(StatNames.CriticalPowerAttackChance);
                // Power and weapon bonuses are added only when positive, while the category chance
                // above is added as it is.
                if (powerValue > 0f)
                {
                    value += powerValue;
                }
            }

            if (XAttackComparer.IsWeaponAttack(method))
            {
                float weaponValue = GetCriticalWeaponAttackRate();
                if (weaponValue > 0f)
                {
                    value += weaponValue;
                }
            }

            return defaultPercent + value;
        }

        // 내 마나율에 비례..
        public float GetCriticalChanceByMana()
        {
            // Grants CriticalChanceByMana once per full CriticalChanceByManaRate step of the
            // owner's current mana rate. Example: 75% mana with a 25% step gives 3 steps, so a
            // 0.02 stat yields 0.06. A zero mana rate, stat or step returns 0.
            var manaRate = Owner.MyVital.ManaRate;
            if (Mathf.Approximately(0f, manaRate))
            {
                return 0f;
            }

            float statValue = FindValue(StatNames.CriticalChanceByMana);
            if (Mathf.Approximately(0f, statValue))
            {
                return 0f;
            }

            float manaRateByCrirical = FindValue(StatNames.CriticalChanceByManaRate);
            if (Mathf.Approximately(0f, manaRateByCrirical))
            {
                return 0f;
            }

            // Both rates are converted to whole percents and divided as integers, so partial steps
            // are discarded.
            int manaPercent = Mathf.FloorToInt(manaRate * 100f);
            int criticalManaRate = Mathf.FloorToInt(manaRateByCrirical * 100f);

            var manaRateCount = Mathf.FloorToInt(manaPercent / criticalManaRate);
            return statValue * manaRateCount;
        }

        // 얼음 상태의 대상에게 치명타를 추가 발동하는 확률
        public float GetCriticalChanceFrozen(Character attacker)
        {
            // Owner is the target here, so the bonus comes from the attacker's stats. Frozen is
            // checked before Frozen100 with else-if, so the bonus is added once even when both
            // buffs are present.
            float value = 0;

            if (Owner.buffSystem.ContainsKey(BuffNames.Frozen))
            {
                value += attacker.statSystem.FindValue(StatNames.CriticalFrozenChance);
            }
            else if (Owner.buffSystem.ContainsKey(BuffNames.Frozen100))
            {
                value += attacker.statSystem.FindValue(StatNames.CriticalFrozenChance);
            }
            return value;
        }

        // 얼음 상태의 대상에게 치명타 발동시 추가 대미지
        public float GetCriticalAdditionalDamage(Character attacker)
        {
            // Uses the same target and attacker split and the same single-count rule as the frozen
            // chance, but reads the attacker's frozen damage stat.
            float value = 0;

            if (Owner.buffSystem.ContainsKey(BuffNames.Frozen))
            {
                value += attacker.statSystem.FindValue(StatNames.CriticalFrozenDamage);
            }
            else if (Owner.buffSystem.ContainsKey(BuffNames.Frozen100))
            {
                value += attacker.statSystem.FindValue(StatNames.CriticalFrozenDamage);
            }
            return value;
        }

        public float CalculateCritialDamage(AttackMethods method)
        {
            // Starts from CriticalTotalDamage and adds the positive extras that belong to the
            // attack method. Normal, charge and their projectile forms add weapon and attack
            // critical damage. Skills add weapon and skill critical damage. Methods not listed get
            // the base value only.
            float value = FindValue(StatNames.CriticalTotalDamage);

            switch (method)
            {
                case AttackMethods.NormalAttack:
                case AttackMethods.ChargeAttack:
                case AttackMethods.ProjectileNormal:
                case AttackMethods.ProjectileCharge:
                    float weaponValue = FindValue(StatNames.CriticalWeaponDamage);
                    if (weaponValue > 0f) { value += weaponValue; }

                    float attackValue = FindValue(StatNames.CriticalAttackDamage);
                    if (attackValue > 0f) { value += attackValue; }
                    break;
                case AttackMethods.SkillAttack:
                case AttackMethods.ProjectileSkill:
                    float weaponSkillValue = FindValue(StatNames.CriticalWeaponDamage);
                    if (weaponSkillValue > 0f) { value += weaponSkillValue; }

                    float skillValue = FindValue(StatNames.CriticalSkillDamage);
                    if (skillValue > 0f) { value += skillValue; }
                    break;
                case AttackMethods.SubWeaponAttack:
                case AttackMethods.ProjectileSubWeapon:
                    float subValue = FindValue(StatNames.CriticalSubWeaponDamage);
                    if (subValue > 0f) { value += subValue; }
                    break;
                case AttackMethods.DashAttack:
                case AttackMethods.ProjectileDash:
                    float dashValue = FindValue(StatNames.CriticalDashDamage);
                    if (dashValue > 0f) { value += dashValue; }
                    break;
            }
            return value;
        }

        //-----------------------------------------------------------------------------------------------------
        // 처형(스탯)
        public bool TryExecute(StatNames statName)
        {
            // 해당 스탯이 없다면 실행하지 않습니다.
            if (!ContainsKey(statName))
            {
                return false;
            }

            // 퍼센트가 실패했다면 실행하지 않습니다.
            if (RandomEx.GetFloatValue() > FindValue(statName))
            {
                return false;
            }

            if (Owner != null && Owner.floatyTextManager != null)
            {
                // The floaty text is looked up by a key built from the stat's enum name.
                string message = JsonDataManager.FindStringClone($"Stat_Execute_{statName}");
                Owner.floatyTextManager.SpawnFloatyStateText(message);
            }

            return true;
        }

        /// <summary>
        /// Sends the updated-stat event for player characters only. Other characters get no event
        /// from this helper.
        /// </summary>
        private void SendPlayerStatGlobalEvent(StatNames statName)
        {
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StatNames>.Send(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED, statName);
            }
        }
    }
}
