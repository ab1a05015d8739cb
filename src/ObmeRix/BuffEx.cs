using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
	public static class BuffEx
	{
		/// <summary>
		/// 버프 등급, 레벨에 대한 데미지 값 (0: 데미지를 입히지 않음)
		/// </summary>
		public static int GetBuffDamage(this BuffNames buffName, int grade, int level)
		{
			// Damage comes only from the activate hitmark, so buffs without one report 0.
			if (buffName == BuffNames.None)
				return 0;

			Data.BuffData buffData = Data.JsonDataManager.FindBuffDataClone(buffName);
			if (buffData == null)
				return 0;

			if (buffData.ActivateHitmark == HitmarkNames.None)
				return 0;

			return HitmarkCalculator.CalculateDamage(buffData.ActivateHitmark, grade, level);
		}

		/// <summary>
		/// 버프의 지속 시간 값 반환. 값 순서는 지속 시간 => 적용 주기 입니다.
		/// 지속 시간 = 버프 지속 시간 + (단계별 버프 지속 시간 * 단계 값)
		/// 적용 주기 = 버프 반복 주기
		/// </summary>
		public static float[] GetBuffTimeValues(this BuffNames buffName, int level)
		{
			// None gives null. Missing data or a Once buff gives an empty array.
			if (buffName == BuffNames.None)
				return null;

			List<float> values = new List<float>();

			Data.BuffData buffData = Data.JsonDataManager.FindBuffDataClone(buffName);
			if (buffData != null)
			{
				// 지속 시간 존재
				if (buffData.Time == BuffTimes.Duration)
				{
					// 지속 시간 = 버프 지속 시간 + (단계별 버프 지속 시간 * 단계 값)
					float levelDuration = (buffData.LevelDuration * (level - 1));
					float duration = buffData.Duration + levelDuration;
					// Durations of 0 or less, including infinite ones, are not listed.
					if (duration > 0f)
					{
						values.Add(duration);
					}
					return values.ToArray();
				}
				// 반복 및 지속 시간 존재
				else if (buffData.Time == BuffTimes.Repetitive)
				{
					// 지속 시간 = 버프 지속 시간 + (단계별 버프 지속 시간 * 단계 값)
					float levelDuration = (buffData.LevelDuration * (level - 1));
					float duration = buffData.Duration + levelDuration;
					if (duration > 0f)
					{
						values.Add(duration);
					}

					// 적용 주기 = 버프 반복 주기
					if (buffData.Interval > 0f)
					{
						values.Add(buffData.Interval);
					}
					return values.ToArray();
				}
			}
			return values.ToArray();
		}

		/// <summary>
		/// 버프의 스탯 값 반환. 값은 순서대로 저장됩니다.
		/// </summary>
		public static float[] GetBuffStatValues(this BuffNames buffName, int grade, int level)
		{
			if (buffName == BuffNames.None)
				return null;

			Data.BuffData buffData = Data.JsonDataManager.FindBuffDataClone(buffName);
			if (buffData == null)
				return null;

			// 스탯 목록 없으면 종료
			if (buffData.Stats.Length == 0)
				return null;

			// An empty list or a None first entry counts as having no stats.
			if (buffData.Stats[0] == StatNames.None)
				return null;

			List<float> values = new List<float>();

			for (int i = 0; i < buffData.Stats.Length; i++)
			{
				if (buffData.Stats[i] != StatNames.None)
				{
					// 스탯 수치 계산 (스탯의 기본 값 + ((레벨 - 1) * 레벨 당 스탯 증가 값) + (등급 * 등급 당 스탯 증가 값))
					float value = 0f;
					// Unlike BuffCalculator, this indexes directly, so DefaultValues, LevelValues
					// and GradeValues must be as long as Stats.
					if (level > 0)
					{
						value += buffData.DefaultValues[i];
					}
					if (level > 1)
					{
						value += (buffData.LevelValues[i] * (level - 1));
					}
					if (grade > 0 && grade < 4)
					{
						value += (buffData.GradeValues[i] * grade);
					}
					// 4단계 이상부터는 등급당 스탯을 한 번만 적용
					else if (grade >= 4)
					{
						value += buffData.GradeValues[i];
					}

					// 스탯에 따른 수치 계산
					Data.StatData statData = Data.JsonDataManager.FindStatDataClone(buffData.Stats[i]);
					if (statData != null)
					{
						// 퍼센트(%) 계산
						if (statData.Form == StatForm.Percent)
						{
							// 버프 표시용 값에는 퍼센트(%)가 적용되어 있지 않기 때문에 100을 곱한 값을 반환
							values.Add(value * 100f);
						}
						// 수치 그대로 출력
						else if (statData.Form == StatForm.Number)
						{
							values.Add(value);
						}
					}
				}
			}
			return values.ToArray();
		}
	}
}
