/*
 * Orders XCore entries by grade, highest first, by comparing b's integer grade with a's. When
 * either side is null, the pair counts as equal.
 */
using System.Collections.Generic;
using ObmeRix.Data;

namespace ObmeRix
{
	public class AudioCoreInfoGradeComparer : IComparer<XCore>
	{
		public int Compare(XCore a, XCore b)
		{
			if (null != a && null != b)
			{
				int grade_a = BitConvert.Enum32ToInt<int>(a.Grade);
				int grade_b = BitConvert.Enum32ToInt<int>(b.Grade);
				return grade_b.CompareTo(grade_a);
			}

			return 0;
		}
	}
}
