/*
 * Records where the player is within a run as flags, the current stage and the objects already
 * used, in a serializable class stored with the save data. Each phase method for game, stage,
 * battle and reward sets its flags and then calls GameApp.SaveGameData. OnEndBattle is the
 * exception: it only changes flags. RemoveIngameData clears the run state, and CreateDefault
 * builds a fresh instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataProgress
	{
		public bool IsGameStart;
		public bool IsStageStart;
		public bool IsBattleReady;
		public bool IsBattleStart;
		public bool IsBattleEnd;
		public bool IsGetReward;
		public bool IsStageEnd;
		public int BattleType;
		public int CurrentStageTID;
		public List<int> UsedObjectsSID = new List<int>();

		public void OnStartGame()
		{
			IsGameStart = true;

			GameApp.SaveGameData();
		}

		public void OnStartStage()
		{
			IsStageStart = true;
			IsStageEnd = false;

			GameApp.SaveGameData();
		}

		public void OnEndStage()
		{
			IsStageStart = false;
			IsStageEnd = true;

			GameApp.SaveGameData();
		}

		/// <summary>
		/// Each of the three battle methods leaves exactly one of IsBattleReady, IsBattleStart and
		/// IsBattleEnd true, so together they act as one three-way phase.
		/// </summary>
		public void OnReadyBattle()
		{
			IsBattleReady = true;
			IsBattleStart = false;
			IsBattleEnd = false;

			GameApp.SaveGameData();
		}

		public void OnStartBattle()
		{
			IsBattleReady = false;
			IsBattleStart = true;
			IsBattleEnd = false;

			GameApp.SaveGameData();
		}

		/// <summary>
		/// There is no save call here, so these flags reach disk only with the next method that
		/// saves.
		/// </summary>
		public void OnEndBattle()
		{
			IsBattleReady = false;
			IsBattleStart = false;
			IsBattleEnd = true;
		}

		public void OnGetReward()
		{
			IsGetReward = true;

			GameApp.SaveGameData();
		}

		public void SetCurrentStageTID(int stageTID)
		{
			CurrentStageTID = stageTID;
		}

		public bool ContainsUsedObject(SID sid)
		{
			return UsedObjectsSID.Contains(sid.ToInt());
		}

		/// <summary>
		/// IDs already present are skipped, so the list holds each used object once, stored as the
		/// int from SID.ToInt.
		/// </summary>
		public void AddUsedObject(SID sid)
		{
			if (ContainsUsedObject(sid) == false)
			{
				UsedObjectsSID.Add(sid.ToInt());
			}
		}

		public void ClearUsedObjects()
		{
			UsedObjectsSID.Clear();
		}

		public void RemoveIngameData()
		{
			IsGameStart = false;
			IsStageStart = false;
			IsBattleReady = false;
			IsBattleStart = false;
			IsBattleEnd = false;
			IsGetReward = false;
			BattleType = 0;
			CurrentStageTID = 0;
			UsedObjectsSID.Clear();
		}

		public static GameDataProgress CreateDefault()
		{
			GameDataProgress instance = new GameDataProgress();
			instance.IsGameStart = false;
			instance.IsStageStart = false;
			instance.IsBattleReady = false;
			instance.IsBattleStart = false;
			instance.IsBattleEnd = false;
			instance.BattleType = 0;
			instance.CurrentStageTID = 0;
			instance.UsedObjectsSID = new List<int>();

			return instance;
		}
	}
}
