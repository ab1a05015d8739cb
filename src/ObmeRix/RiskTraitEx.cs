/*
 * Builds a flat list of numbers for a risk trait at a given level, always using grade 1.
 * GetValuesForString reads the trait record and appends buff numbers from GetBuffValues first,
 * then passive numbers from GetPassiveValues. Positions in the result follow that order.
 */
using System.Collections.Generic;
using ObmeRix.Data;

namespace ObmeRix
{
	public static class RiskTraitEx
	{
		public static float[] GetValuesForString(this RiskTraitNames riskTraitName, int level)
		{
			// None or a missing record gives null rather than an empty array.
			if (riskTraitName == RiskTraitNames.None)
			{
				return null;
			}
			RiskTraitData riskTraitData = JsonDataManager.FindRiskTraitDataClone(riskTraitName);
			if (riskTraitData == null)
			{
				return null;
			}
			List<float> list = new List<float>();
			// Buffs are only read when the first slot is set. A trait whose first buff is None
			// contributes no buff values, even if later slots are filled.
			if (riskTraitData.Buffs.Length > 0 && riskTraitData.Buffs[0] != 0)
			{
				float[] array = GetBuffValues(riskTraitData, level);
				if (array != null && array.Length != 0)
				{
					list.AddRange(array);
				}
			}
			// Passives follow the same rule: an empty first slot skips the whole passive list.
			if (riskTraitData.Passives.Length > 0 && riskTraitData.Passives[0] != 0)
			{
				float[] array2 = GetPassiveValues(riskTraitData, level);
				if (array2 != null && array2.Length != 0)
				{
					list.AddRange(array2);
				}
			}
			return list.ToArray();
		}

		private static float[] GetPassiveValues(RiskTraitData riskTraitData, int level)
		{
			List<float> list = new List<float>();
			for (int i = 0; i < riskTraitData.Passives.Length; i++)
			{
				// Skips empty slots and appends each passive's grade-1 values in slot order.
				if (riskTraitData.Passives[i] != 0)
				{
					float[] passiveValuesForString = riskTraitData.Passives[i].GetPassiveValuesForString(1, level);
					if (passiveValuesForString != null && passiveValuesForString.Length != 0)
					{
						list.AddRange(passiveValuesForString);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// For each buff, appends in order its damage, its time values, its stat values, and then
		/// the stat values of its area buff, leaving out every zero. Example: damage 10, times [5,
		/// 0] and stats [0.2] give 10, 5, 0.2.
		/// </summary>
		private static float[] GetBuffValues(RiskTraitData riskTraitData, int level)
		{
			List<float> list = new List<float>();
			for (int i = 0; i < riskTraitData.Buffs.Length; i++)
			{
				if (riskTraitData.Buffs[i] == BuffNames.None)
				{
					continue;
				}
				BuffData buffData = JsonDataManager.FindBuffDataClone(riskTraitData.Buffs[i]);
				float buffDamage = riskTraitData.Buffs[i].GetBuffDamage(1, level);
				float[] buffTimeValues = riskTraitData.Buffs[i].GetBuffTimeValues(level);
				float[] buffStatValues = riskTraitData.Buffs[i].GetBuffStatValues(1, level);
				// Reads the stat values of the buff named by this buff record's AppliedBuffInArea.
				float[] buffStatValues2 = buffData.AppliedBuffInArea.GetBuffStatValues(1, level);
				if (buffDamage != 0f)
				{
					list.Add(buffDamage);
				}
				if (buffTimeValues != null)
				{
					for (int j = 0; j < buffTimeValues.Length; j++)
					{
						if (buffTimeValues[j] != 0f)
						{
							list.Add(buffTimeValues[j]);
						}
					}
				}
				if (buffStatValues != null)
				{
					for (int k = 0; k < buffStatValues.Length; k++)
					{
						if (buffStatValues[k] != 0f)
						{
							list.Add(buffStatValues[k]);
						}
					}
				}
				if (buffStatValues2 != null)
				{
					for (int l = 0; l < buffStatValues2.Length; l++)
					{
						if (buffStatValues2[l] != 0f)
						{
							list.Add(buffStatValues2[l]);
						}
					}
				}
			}
			return list.ToArray();
		}
	}
}
