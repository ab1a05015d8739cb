/*
 * Orders GearData by grade from highest to lowest by comparing b's integer grade with a's. When
 * either side is null, the pair counts as equal.
 */
using System.Collections.Generic;
using ObmeRix.Data;

namespace ObmeRix
{
	public class AudioGearDataGradeComparer : IComparer<GearData>
	{
		public int Compare(GearData a, GearData b)
		{
			if (null != a && null != b)
			{
				int grade_a = BitConvert.Enum32ToInt(a.Grade);
				int grade_b = BitConvert.Enum32ToInt(b.Grade);
				return grade_b.CompareTo(grade_a);
			}

			return 0;
		}
	}
}
