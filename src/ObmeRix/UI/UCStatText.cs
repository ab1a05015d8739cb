using System.Text;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    /// <summary>
    /// Shows either the localized title of StatName or the player's current value for it, chosen by
    /// Type.
    /// </summary>
    public class UCStatText : UCBaseText
    {
        public enum Types
        {
            None = 0,
            Title,
            Value,
        }
        public Types Type;
        public StatNames StatName;
        public string StatNameString;
        private StringBuilder _stringBuilder = new StringBuilder();

        private StatData _statData;

        /// <summary>
        /// StatNameString is only overwritten when StatName is set; with None the old string is
        /// kept.
        /// </summary>
        public override void AutoSetting()
        {
            if (StatName != StatNames.None)
            {
                StatNameString = StatName.ToString();
            }
            RefreshText();
        }

        /// <summary>
        /// Empty override: this text runs no automatic naming.
        /// </summary>
        public override void AutoNaming()
        {
        }

        /// <summary>
        /// Type None leaves the text unchanged.
        /// </summary>
        public override void RefreshText()
        {
            switch (Type)
            {
                case Types.Title:
                    SetText(FindTitleString());
                    break;

                case Types.Value:
                    SetText(FindValueString());
                    break;
            }
        }


        private string FindTitleString()
        {
            // The stats listed here use pause-screen string keys. Every other stat falls back to
            // the generic stat name.
            switch (StatName)
            {
                case StatNames.AttackDamage:          // 통상 공격 데미지
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_NormalAttackDamage");

                case StatNames.SkillDamage:           // 스킬 공격 데미지
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SkillAttackDamage");

                case StatNames.SubWeaponDamage:       // 보조 무기 데미지
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SubweaponAttackDamage");

                case StatNames.SkillManaConsumption:  // 스킬 소모 마나 감소
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SkillManaCost");

                case StatNames.SubWeaponManaConsumption:  // 보조 무기 소모 마나 감소
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SubweaponManaCost");

                case StatNames.CriticalTotalChance:       // 치명타 확률
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_CriticalRate");

                case StatNames.CriticalTotalDamage:       // 치명타 데미지
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_CriticalDamage");

                case StatNames.CriticalAttackChance:      // 통상 공격 치명타 확률
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_NormalAttackCriticalRate");

                case StatNames.CriticalSkillChance:       // 스킬 치명타 확률
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SkillAttackCriticalRate");

                case StatNames.CriticalSubWeaponChance:   // 보조 무기 치명타 확률
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_SubWeaponAttackCriticalRate");

                case StatNames.AdditionalDashCount:		// 추가 대쉬 타수
                    return JsonDataManager.FindStringClone("Stat_Name_In_Pause_DashCount");
            }

            return StringGetter.GetStatName(StatName);
        }

        /// <summary>
        /// 실제 플레이어 스탯 값 텍스트를 찾음
        /// </summary>
        private string FindValueString()
        {
            // Any stat not listed below logs an error, and null is passed to SetText.
            switch (StatName)
            {
                case StatNames.TotalDamage:           // 총 피해량
                    return ValueStringEx.GetPercentString(this.FindPlayerStatValue(StatName)); // 퍼센트로 리턴

                case StatNames.AttackDamage:          // 통상 공격 데미지
                    HitmarkNames attackHitmarkName = this.FindAttackHitmark();
                    return this.CalculateDamage(attackHitmarkName);

                case StatNames.SkillDamage:           // 스킬 공격 데미지
                    HitmarkNames skillHitmarkName = this.FindSkillHitmark();
                    return this.CalculateDamage(skillHitmarkName);

                case StatNames.SubWeaponDamage:       // 보조 무기 데미지
                    HitmarkNames subWeaponHitmarkName = this.FindSubWeaponHitmark();
                    return this.CalculateDamage(subWeaponHitmarkName);

                case StatNames.CriticalAttackChance:      // 통상 공격 치명타 확률
                case StatNames.CriticalSkillChance:       // 스킬 치명타 확률
                case StatNames.CriticalSubWeaponChance:   // 보조 무기 치명타 확률
                    return this.CalculateCriticalChance();

                case StatNames.CriticalTotalDamage:       // 치명타 데미지
                    return this.CalculateCriticalDamage();

                case StatNames.DamageReduction:       // 받는 데미지 감소
                    return this.CalculateDamageReduction();

                case StatNames.AttackSpeed:           // 공격 속도 증가
                    return this.CalculateAttackSpeed();

                case StatNames.SkillCooldownReduction:    // 스킬 사용 대기시간 감소
                    return this.CalculateSkillCooldownReduction();

                case StatNames.AdditionalDashCount:	// 추가 대쉬 타수
                    // Dash count is shown as a base of 1 plus the stat value, for example
                    // GetValueString(1, 2) when the stat is 2.
                    float minValue1 = 1f;
                    float midValue1 = this.FindPlayerStatValue(StatName);
                    return ValueStringEx.GetValueString(minValue1, midValue1);

                case StatNames.Evasion:               // 회피 확률
                    return ValueStringEx.GetPercentString(this.FindPlayerStatValue(StatName)); // 퍼센트로 리턴

                case StatNames.DamageReflection:      // 공격 반사
                    return ValueStringEx.GetPercentString(this.FindPlayerStatValue(StatName)); // 퍼센트로 리턴

                case StatNames.ResistanceElectric:
                case StatNames.ResistanceIgnition:
                case StatNames.ResistanceFrozen:
                case StatNames.ResistancePoison:
                case StatNames.ResistanceBleeding:
                    return ValueStringEx.GetPercentString(this.FindPlayerStatValue(StatName)); // 퍼센트로 리턴
            }

            Log.Error("스탯 텍스트를 갱신할 수 없습니다. {0}", StatName.ToLogString());
            return null;
        }

        /// <summary>
        /// 플레이어 체력 퍼센트 찾기
        /// </summary>
        private float FindPlayerHealthRate()
        {
            // Returns 0 when there is no player or vital. In CalculateAttackSpeed, 0 counts as
            // fully missing health, which gives the largest multiplier of 10.
            if (CharacterManager.playerCharacter != null)
            {
                Vital vital = CharacterManager.playerCharacter.MyVital;
                if (vital != null)
                {
                    return vital.HealthRate;
                }
            }

            return 0;
        }

        private float FindPlayerStatValue(StatNames statName)
        {
            // Every stat reads as 0 while there is no player or stat system.
            if (CharacterManager.playerCharacter != null)
            {
                StatSystem statSystem = CharacterManager.playerCharacter.statSystem;
                if (statSystem != null)
                {
                    return CharacterManager.playerCharacter.statSystem.FindValue(statName);
                }
            }

            return 0;
        }

        private HitmarkNames FindAttackHitmark()
        {
            // Uses the first entry of the weapon's Attacks list. None, returned when anything is
            // missing, is displayed as "0" by CalculateDamage.
            if (CharacterManager.playerCharacter != null)
            {
                WeaponSystem weaponSystem = CharacterManager.playerCharacter.weaponSystem;
                if (weaponSystem != null)
                {
                    WeaponEntity weaponData = weaponSystem.WeaponEntity;
                    if (weaponData != null)
                    {
                        return weaponData.Attacks[0];
                    }
                }
            }

            return HitmarkNames.None;
        }

        private HitmarkNames FindSkillHitmark()
        {
            if (CharacterManager.playerCharacter != null)
            {
                WeaponSystem weaponSystem = CharacterManager.playerCharacter.weaponSystem;
                if (weaponSystem != null)
                {
                    WeaponEntity weaponData = weaponSystem.WeaponEntity;
                    if (weaponData != null)
                    {
                        return weaponData.Skill[0];
                    }
                }
            }

            return HitmarkNames.None;
        }

        private HitmarkNames FindSubWeaponHitmark()
        {
            if (CharacterManager.playerCharacter != null)
            {
                WeaponSystem weaponSystem = CharacterManager.playerCharacter.weaponSystem;
                if (weaponSystem != null)
                {
                    WeaponEntity weaponData = weaponSystem.WeaponEntity;
                    if (weaponData != null)
                    {
                        return weaponData.SubWeapon[0];
                    }
                }
            }

            return HitmarkNames.None;
        }

        /* 현재 스탯을 적용한 데미지 계산식
         0. 원본 데미지
         1. 근력 추가 데미지 값
         2. 기본 핵심 데미지 추가 값
         3. 핵심 추가 데미지 값
         4. 기본 공격 계열 의상 데미지 추가 값 (예: 트리키 코스튬)
         5. 공격 방식 계열 핵심 데미지 추가 값
         6. 공격 방식 계열 의상 데미지 추가 값 (예: 트리키 코스튬)
        */
        private string CalculateDamage(HitmarkNames hitmarkName)
        {
            // A None hitmark skips the damage calculation and shows "0".
            string resultString = "0";

            if (hitmarkName == HitmarkNames.None)
            {
                return resultString;
            }

            // The attacker is only set when a player exists, so the result then excludes the
            // player's stat bonuses.
            XDamage xDamage = new XDamage();
            if (CharacterManager.playerCharacter != null)
            {
                xDamage.SetAttacker(CharacterManager.playerCharacter);
            }
            xDamage.SetHitmark(hitmarkName);
            // Order matters: the default damage and the bonuses must be loaded before
            // DefaultDamage is read, and the result must be calculated before ResultDamage is
            // read.
            xDamage.ClearString();
            xDamage.LoadDefaultDamage();
            xDamage.LoadAdditionalDamageValue();
            int minDamage = xDamage.DefaultDamage;
            xDamage.CalculateResultDamage();
            // The second value is the bonus over the base damage. For example, default 100 and
            // result 130 are shown as GetValueString(100, 30).
            int maxDamage = xDamage.ResultDamage - minDamage;
            resultString = ValueStringEx.GetValueString(minDamage, maxDamage);
            xDamage.LogString();

            return resultString;
        }

        /* 치명타 확률 계산식
         0. 원본 치명타 확률
         1. 근력 추가 치명타 확률
         2. 민첩 추가 치명타 확률
         3. 의상 추가 치명타 확률
         4. 핵심 추가 치명타 확률
         5. 마나 추가 치명타 확률
        */
        private string CalculateCriticalChance()
        {
            // The first value is the character's base rate. The second is the summed stat, mana
            // and per-attack-type chance minus that base, so the base is not counted twice.
            CharacterData characterData = JsonDataManager.FindCharacterDataClone(GameApp.data.character.CurrentCharacterTID);

            float defaultValue = 0f;
            float totalValue = 0f;

            // 기본 치명타 확률
            if (characterData != null)
            {
                defaultValue += characterData.CriticalRate;
            }

            if (CharacterManager.playerCharacter != null)
            {
                // 스탯 추가 치명타 확률
                totalValue += CharacterManager.playerCharacter.statSystem.FindValue(StatNames.CriticalTotalChance);

                // 스탯 무기공격력(또는 스킬공격력, 보조무기공격력) 수치에 따른 치명타 확률 보정
                totalValue += CharacterManager.playerCharacter.statSystem.FindValue(this.StatName);

                // 마나 수치에 따른 치명타 확률 보정
                totalValue += CharacterManager.playerCharacter.statSystem.GetCriticalChanceByMana();

                // The base is subtracted only when the sum is nonzero. A zero sum stays 0 instead
                // of going negative. Example: base 0.05 with a sum of 0.15 gives (0.05, 0.10).
                if (!ValueTypeEx.IsZero(totalValue))
                {
                    totalValue -= characterData.CriticalRate;
                }
            }

            return ValueStringEx.GetPercentString(defaultValue, totalValue); // 퍼센트로 리턴
        }

        /* 치명타 데미지 계산식
         0. 원본 치명타 데미지
         1. 근력 추가 치명타 데미지
         2. 민첩 추가 치명타 데미지
         3. 의상 추가 치명타 데미지
         4. 핵심 추가 치명타 데미지
        */
        private string CalculateCriticalDamage()
        {
            CharacterData characterData = JsonDataManager.FindCharacterDataClone(GameApp.data.character.CurrentCharacterTID);

            // Critical damage starts at 1 (100%) plus the character's bonus. For example, a
            // CriticalDamage of 0.5 gives a default of 1.5.
            float defaultValue = 1f;
            float totalValue = 0f;

            // 기본
            if (characterData != null)
            {
                defaultValue += characterData.CriticalDamage;
            }

            // 스탯
            totalValue = this.FindPlayerStatValue(this.StatName);
            // The stat value includes the character's CriticalDamage, which is removed to leave
            // only the bonus. Example: stat 0.8 minus 0.5 gives 0.3. A zero stat stays 0.
            if (!ValueTypeEx.IsZero(totalValue))
            {
                totalValue -= characterData.CriticalDamage;
            }
            return ValueStringEx.GetPercentString(defaultValue, totalValue); // 퍼센트로 리턴
        }

        /* 받는 피해량 감소 계산식 
         0. 원본 값
         1. 의상 추가 값
         2. 핵심 추가 값
        */
        private string CalculateDamageReduction()
        {
            float value = this.FindPlayerStatValue(this.StatName);

            // The frozen-core bonus applies once per Frozen core held. For example, 0.02 with 3
            // cores adds 0.06.
            float frozenCoreAddValue = this.FindPlayerStatValue(StatNames.DamageReductionByFrozenCore);
            if (frozenCoreAddValue > 0)
            {
                // 프로즌 핵심이 몇개인지 검사
                XCore[] typeCores = GameApp.data.core.FindCoresByType(CoreTypes.Frozen);

                // 추가해준다.
                value += frozenCoreAddValue * typeCores.Length;
            }

            return ValueStringEx.GetPercentString(value);
        }

        /* 공격 속도 계산식 (스탯에는 일단 StatDefaultValue가 있으면 빼주고 합산해준다.)
         0. 원본 값 (일단 스탯에서는 1로 되어 있음)
         1. 의상 추가 값
         2. 핵심 추가 값
         3. 체력에 비례하여 증가해주는 추가 값
        */
        private string CalculateAttackSpeed()
        {
            // Kept in a field; the stat data is looked up again on every refresh.
            _statData = JsonDataManager.FindStatDataClone(StatName);

            float value = this.FindPlayerStatValue(this.StatName);

            float healthAddValue = this.FindPlayerStatValue(StatNames.AttackSpeedBasedOnMissingHealth);
            if (healthAddValue > 0)
            {
                // Missing health is counted in whole 10% steps. At 55% health, (1 - 0.55) × 10 =
                // 4.5 floors to 4, so the bonus is multiplied by 4. At full health the bonus is 0.
                int mathPow = Mathf.FloorToInt((1f - FindPlayerHealthRate()) * 10f);
                healthAddValue *= mathPow;
                value += healthAddValue;
            }

            // For default stats, DefaultValue is removed from the summed value so it appears only
            // as the first number, for example (1, 0.2) rather than (1, 1.2).
            if (_statData.IsDefaultStat)
            {
                // 기존 스탯에 StatDefaultValue가 있으면 빼주고 합산
                value -= _statData.DefaultValue;
                return ValueStringEx.GetPercentString(_statData.DefaultValue, value);
            }
            else
            {
                return ValueStringEx.GetPercentString(value);
            }
        }


        /* 스킬 사용 대기시간 감소 계산식
         0. 원본 값
         1. 의상 추가 값
         2. 핵심 추가 값
         3. 전설 보물을 장착한 갯수에 비례하여 추가 값
        */
        private string CalculateSkillCooldownReduction()
        {
            StatData statData = JsonDataManager.FindStatDataClone(StatNames.SkillCooldownReduction);
            float defaultValue = statData.DefaultValue;

            float skillCooldownReduction = this.FindPlayerStatValue(StatNames.SkillCooldownReduction);
            float legendaryGearAdd = this.FindPlayerStatValue(StatNames.SkillCooldownReductionByLegendaryGear);
            // The legendary-gear bonus is multiplied by the number of Legendary-grade gears held.
            if (legendaryGearAdd > 0)
            {
                legendaryGearAdd *= GameApp.data.gear.GetCountWithGrade(GradeNames.Legendary);
            }

            float addedValue = skillCooldownReduction + legendaryGearAdd;

            // The stat's MaxValue is passed along with the default value and the added value.
            return ValueStringEx.GetPercentString(defaultValue, addedValue, statData.MaxValue);
        }

    }
}
