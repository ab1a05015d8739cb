/*
 * Counts normal, elite and boss kills for the current run. Each Increase method adds one to its
 * counter, and RemoveIngameData or CreateDefault sets all three back to zero.
 */
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataResult
	{
		public int NumberOfMonsterKilled;
		public int NumberOfEliteKilled;
		public int NumberOfBossKilled;

		public void RemoveIngameData()
		{
			NumberOfMonsterKilled = 0;
			NumberOfEliteKilled = 0;
			NumberOfBossKilled = 0;
		}

		public void IncreaseNumberOfMonsterKilled()
		{
			NumberOfMonsterKilled += 1;
		}

		public void IncreaseNumberOfEliteKilled()
		{
			NumberOfEliteKilled += 1;
		}

		public void IncreaseNumberOfBossKilled()
		{
			NumberOfBossKilled += 1;
		}

		public static GameDataResult CreateDefault()
		{
			GameDataResult instance = new GameDataResult();
			instance.NumberOfMonsterKilled = 0;
			instance.NumberOfEliteKilled = 0;
			instance.NumberOfBossKilled = 0;

			return instance;
		}
	}
}
