using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 버프의 등급, 레벨에 따른 수치 계산
	/// </summary>
	public static class BuffCalculator
	{
		/// <summary>
		/// 버프에 포함된 스탯의 등급, 레벨 값
		/// 스탯 값 = 기본 값 + ((레벨 - 1) * 레벨 당 증가 값) + (등급 * 등급 당 증가 값)
		/// 4등급 이상부터는 등급 당 증가 값을 한 번만 적용합니다.
		/// </summary>
		public static float CalculateStatValueInBuff(BuffNames buffName, StatNames statName, int grade, int level)
		{
			if (buffName == BuffNames.None || statName == StatNames.None)
			{
				return 0f;
			}

			Data.BuffData buffData = Data.JsonDataManager.FindBuffDataClone(buffName);
			if (buffData == null || buffData.Stats == null)
			{
				return 0f;
			}

			// Stats, DefaultValues, LevelValues and GradeValues are parallel arrays, so this index
			// selects the same stat in each of them.
			int index = System.Array.IndexOf(buffData.Stats, statName);
			if (index < 0)
			{
				Log.Error("버프에 스탯이 없습니다. {0}, {1}", LogStringEx.ToLogString(buffName), LogStringEx.ToLogString(statName));
				return 0f;
			}

			// Example with default 10, level value 2 and grade value 5. Level 3 and grade 2 give
			// 10 + 2*2 + 5*2 = 24. Grade 5 gives 10 + 4 + 5 = 19. A level of 0 or below adds
			// nothing at all.
			float value = 0f;
			if (level > 0)
			{
				value += GetValue(buffData.DefaultValues, index);
			}
			if (level > 1)
			{
				value += GetValue(buffData.LevelValues, index) * (level - 1);
			}
			if (grade > 0 && grade < 4)
			{
				value += GetValue(buffData.GradeValues, index) * grade;
			}
			else if (grade >= 4)
			{
				value += GetValue(buffData.GradeValues, index);
			}
			return value;
		}

		/// <summary>
		/// 설명 문자열에 들어갈 버프의 수치들. 순서는 지속 시간 => 적용 주기 => 스탯 => 피해량 입니다.
		/// </summary>
		public static string[] CalculateValuesString(BuffNames buffName, int level)
		{
			List<float> values = new List<float>();

			float[] timeValues = BuffEx.GetBuffTimeValues(buffName, level);
			if (timeValues != null)
			{
				values.AddRange(timeValues);
			}

			// Grade 0 is passed, so description values never include a grade bonus.
			float[] statValues = BuffEx.GetBuffStatValues(buffName, 0, level);
			if (statValues != null)
			{
				values.AddRange(statValues);
			}

			int damage = BuffEx.GetBuffDamage(buffName, 0, level);
			// A damage of 0 is left out, so what follows the stats depends on the buff.
			if (damage != 0)
			{
				values.Add(damage);
			}

			return ValueTypeEx.ToStringForDesc(values.ToArray());
		}

		/// <summary>
		/// A null or short array counts as 0 instead of throwing.
		/// </summary>
		private static float GetValue(float[] values, int index)
		{
			if (values == null || values.Length <= index)
			{
				return 0f;
			}
			return values[index];
		}
	}
}
