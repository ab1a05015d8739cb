/*
 * Tracks the resurrections left (Current) out of Max and the stage they are tied to. Reset sets
 * Max to 1 when the Resurrection trait is in the preset, otherwise 0, and refills Current.
 */
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataResurrection
	{
		public int StageTID;
		public int Current;
		public int Max;

		/// <summary>
		/// True only when a resurrection exists, at least one has been spent (Current below Max)
		/// and the stage matches the registered one.
		/// </summary>
		public bool TryApplyResurrectionHealth(int stageTID)
		{
			if (Max > 0)
			{
				if (Current < Max)
				{
					if (StageTID == stageTID)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Execute lowers Current with no bounds test of its own, so this check comes first.
		/// </summary>
		public bool TryExecute()
		{
			if (Current > 0)
			{
				return true;
			}

			return false;
		}

		public void Execute()
		{
			--Current;
		}

		public void RegisterStage(int stageTID)
		{
			StageTID = stageTID;
		}

		public void Reset()
		{
			int resurrectionTID = BitConvert.Enum32ToInt<TraitNames>(TraitNames.Resurrection);

			if (GameApp.data.trait.ContainsTraitInPreset(resurrectionTID))
			{
				Max = 1;
			}
			else
			{
				Max = 0;
			}

			Current = Max;
			StageTID = 0;
		}

		public void RemoveIngameData()
		{
			Current = 0;
			Max = 0;
			StageTID = 0;
		}

		public static GameDataResurrection CreateDefault()
		{
			GameDataResurrection instance = new GameDataResurrection();

			return instance;
		}
	}
}
