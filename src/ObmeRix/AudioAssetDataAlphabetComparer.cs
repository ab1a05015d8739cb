/*
 * Orders AudioAssetData by clip name using string CompareTo. When either side is null, the pair
 * counts as equal.
 */
using System.Collections.Generic;
using ObmeRix.Data;

namespace ObmeRix
{
	public class AudioAssetDataAlphabetComparer : IComparer<AudioAssetData>
	{
		public int Compare(AudioAssetData a, AudioAssetData b)
		{
			if (null != a && null != b)
			{
				string clipName_a = a.ClipName;
				string clipName_b = b.ClipName;
				return clipName_a.CompareTo(clipName_b);
			}

			return 0;
		}
	}
}
