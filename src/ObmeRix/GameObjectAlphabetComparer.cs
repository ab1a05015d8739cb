/*
 * Orders GameObjects by name using string CompareTo. When either object is null, the two compare
 * as equal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
	public class GameObjectAlphabetComparer : IComparer<GameObject>
	{
		public int Compare(GameObject a, GameObject b)
		{
			if (null != a && null != b)
			{
				string name_a = a.name;
				string name_b = b.name;
				return name_a.CompareTo(name_b);
			}

			return 0;
		}
	}
}
