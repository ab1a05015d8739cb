/*
 * Holds one cooldown's timing: a base duration, a reduced result duration, accumulated elapsed
 * time and a cooling-down flag. ApplyCooldownReductionStat reloads the base time from the
 * hitmark's asset data and picks which reduction stats apply from the hitmark's attack method,
 * damage type or linked gear. CalculateDuration then derives the result duration. Callers advance
 * and reset elapsed time and the flag through AddElapsedTime, SetCooldowning and ResetValues; this
 * class never compares elapsed time with Duration itself.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
    public class XCooldown
    {
        /// <summary>
        /// Key for the asset lookup in ApplyCooldownReductionStat, so SetHitmark must be called
        /// before it.
        /// </summary>
        private HitmarkNames hitmarkName;

        private GearNames gearName;

        private bool isCooldown;
        private float elapsedTime;
        /// <summary>
        /// Base duration before reductions, clamped to at least zero by SetDuration.
        /// </summary>
        private float duration;

        /// <summary>
        /// Fraction removed from the base duration; for example, 0.2 removes 20 percent. It is set
        /// by SetReduction or by the stat methods.
        /// </summary>
        private float reductionRate;
        /// <summary>
        /// Seconds subtracted after the rate is applied. Only the skill and dash stat methods
        /// assign it.
        /// </summary>
        private float fixedReduction;
        /// <summary>
        /// Reduced duration exposed as Duration. SetDuration resets it to the base until
        /// CalculateDuration runs.
        /// </summary>
        private float resultDuration;

        #region Set

        public bool CheckIgnore(Character owner)
        {
            return false;
        }

        public void SetHitmark(HitmarkNames hitmarkName)
        {
            this.hitmarkName = hitmarkName;
        }

        public void SetGear(GearNames gearName)
        {
            this.gearName = gearName;
        }

        public void SetDuration(float duration)
        {
            this.duration = Mathf.Max(0f, duration);
            resultDuration = Mathf.Max(0f, duration);
        }

        #endregion Set

        #region Elapsed Time

        /// <summary>
        /// 경과시간 증가, 경과시간 리턴
        /// </summary>
        public float AddElapsedTime(float elapsedTime)
        {
            // Returns the new total after adding the given time.
            this.elapsedTime += elapsedTime;
            return this.elapsedTime;
        }

        public void ResetElapsedTime()
        {
            elapsedTime = 0;
        }

        #endregion Elapsed Time

        #region Functions

        /// <summary>
        /// Sets the rate directly; Duration only changes after CalculateDuration runs.
        /// </summary>
        public void SetReduction(float reduction)
        {
            reductionRate = reduction;
        }

        /// <summary>
        /// 쿨다운중을 뜻함
        /// </summary>
        public void SetCooldowning(bool value)
        {
            isCooldown = value;
        }

        /// <summary>
        /// 현재 쿨다운 줄이기 : 지정한 퍼센티지 만큼 줄어든 값
        /// </summary>
        public void ReduceDuration(float percent)
        {
            //쿨다운이 감소한다는 것은 실제 경과시간이 오래된 것
            elapsedTime += Duration * percent;
        }

        /// <summary>
        /// 현재 쿨다운 줄이기 : 입력한 값만큼 줄어든 값
        /// </summary>
        public void ReduceFixedDuration(float fixedDuration)
        {
            //고정값이 감소한다는 것은 실제 경과시간이 오래된 것
            elapsedTime += fixedDuration;
        }

        /// <summary>
        /// Applies the rate to the base duration first, then the fixed amount, then clamps at zero.
        /// For example, base 10 s with rate 0.2 and fixed 1 s gives 10 - 2 - 1 = 7 s, while a rate
        /// of 1.5 gives 0 s.
        /// </summary>
        public void CalculateDuration()
        {
            float duration = this.duration;
            if (!ValueTypeEx.IsZero(reductionRate))
            {
                duration -= this.duration * reductionRate;
            }

            if (!ValueTypeEx.IsZero(fixedReduction))
            {
                duration -= fixedReduction;
            }

            resultDuration = Mathf.Max(0f, duration);
        }

        /// <summary>
        /// Clears only the flag and elapsed time; durations and reductions are kept.
        /// </summary>
        public void ResetValues()
        {
            isCooldown = false;
            elapsedTime = 0;
        }

        #region Cooldown Reduction

        /// <summary>
        /// 쿨다운 감소 스탯을 적용합니다.
        /// </summary>
        public void ApplyCooldownReductionStat(Character owner)
        {
            // Missing or None-named asset data returns early and leaves every timing value
            // unchanged.
            HitmarkAssetData data = AssetManager.FindHitmarkDataClone(hitmarkName);
            if (data == null || data.Name == HitmarkNames.None)
            {
                return;
            }

            SetDuration(data.CooldownTime);

            // Only the first matching branch applies, so an attack hitmark never gets the hyper or
            // gear reduction. When no branch matches, the earlier reductionRate and fixedReduction
            // are carried into CalculateDuration.
            if (data.AttackMethod.IsAttack())
            {
                ApplyAttackReductionStat(owner);
            }
            else if (data.AttackMethod.IsSkill())
            {
                ApplySkillReductionStat(owner);
            }
            else if (data.AttackMethod.IsSubWeapon())
            {
                ApplySubWeaponReductionStat(owner);
            }
            else if (data.AttackMethod.IsDash())
            {
                ApplyDashReductionStat(owner);
            }
            else if (data.DamageType == DamageTypes.Hyper)
            {
                ApplyHyperCoreReductionStat(owner);
            }
            else if (data.LinkedGear != GearNames.None)
            {
                ApplyActiveGearReductionStat(owner, data.LinkedGear);
            }

            CalculateDuration();
        }

        private void ApplyAttackReductionStat(Character owner)
        {
            reductionRate = StatEx.FindValue(StatNames.AttackCooldownReduction, owner);
        }

        private void ApplySkillReductionStat(Character owner)
        {
            float basicValue = StatEx.FindValue(StatNames.SkillCooldownReduction, owner);

            // The legendary stat is multiplied by the number of legendary gears in game data. For
            // example, 0.05 with 3 legendary gears adds 0.15 to the rate.
            float legendaryValue = StatEx.FindValue(StatNames.SkillCooldownReductionByLegendaryGear, owner);
            if (legendaryValue > 0f)
            {
                int count = GameApp.data.gear.GetCountWithGrade(GradeNames.Legendary);
                legendaryValue *= count;
            }

            reductionRate = basicValue + legendaryValue;

            fixedReduction = StatEx.FindValue(StatNames.FixedSkillCooldownReduction, owner);
        }

        private void ApplySubWeaponReductionStat(Character owner)
        {
            reductionRate = StatEx.FindValue(StatNames.SubWeaponCooldownReduction, owner);
        }

        private void ApplyDashReductionStat(Character owner)
        {
            reductionRate = StatEx.FindValue(StatNames.DashCooldownReduction, owner);
            fixedReduction = StatEx.FindValue(StatNames.FixedDashCooldownReduction, owner);
        }

        private void ApplyHyperCoreReductionStat(Character owner)
        {
            reductionRate = StatEx.FindValue(StatNames.HyperCoreCooldownReduction, owner);
        }

        private void ApplyActiveGearReductionStat(Character owner, GearNames gearName)
        {
            GearData gearData = JsonDataManager.FindGearDataClone(gearName);
            // Only gear graded Active changes the rate; any other grade leaves reductionRate at
            // its earlier value.
            if (gearData.Grade == GradeNames.Active)
            {
                reductionRate = StatEx.FindValue(StatNames.ActiveGearCooldownReduction, owner);
            }
        }

        #endregion Cooldown Reduction

        #endregion Functions

        #region Property

        public HitmarkNames HitmarkName
        {
            get
            {
                return hitmarkName;
            }
        }

        /// <summary>
        /// Returns the reduced duration, not the base.
        /// </summary>
        public float Duration
        {
            get
            {
                return resultDuration;
            }
        }

        public bool IsCooldown
        {
            get
            {
                return isCooldown;
            }
        }

        /// <summary>
        /// Log label: the hitmark name if set, otherwise the gear name, otherwise an empty string.
        /// </summary>
        private string NameString
        {
            get
            {
                if (hitmarkName != HitmarkNames.None)
                {
                    return hitmarkName.ToLogString();
                }

                if (gearName != GearNames.None)
                {
                    return gearName.ToLogString();
                }

                return "";
            }
        }

        #endregion Property
    }
}
