/*
 * Extension checks that tell whether a hitmark is tied to a damage core, a gear, a stack or a
 * trait.
 */
using ObmeRix.Data;

namespace ObmeRix
{
	public static class HitmarkEx
	{
		/// <summary>
		/// Looks up the hitmark's data and defers to the data overload.
		/// </summary>
		public static bool CheckLinked(this HitmarkNames hitmarkName)
		{
			return AssetManager.FindHitmarkDataClone(hitmarkName).CheckLinked();
		}

		public static bool CheckLinked(this HitmarkAssetData hitmarkData)
		{
			// A null record or a TID of 0 counts as unlinked.
			if (hitmarkData == null || hitmarkData.TID == 0)
			{
				return false;
			}
			if (hitmarkData.DamageCore != CoreTypes.None)
			{
				return true;
			}
			if (hitmarkData.LinkedGear != GearNames.None)
			{
				return true;
			}
			if (hitmarkData.LinkedStack != 0)
			{
				return true;
			}
			if (hitmarkData.LinkedTrait != TraitNames.None)
			{
				return true;
			}
			return false;
		}
	}
}
