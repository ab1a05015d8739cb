/*
 * Holds the stage state of a run: the current, previous and pending next stage, the stages entered
 * and cleared, the risk level with its minimum and matching risk traits, and the assault
 * difficulty. The Move methods read the current StageAsset to choose the new current stage and
 * return false with a logged error when an asset is missing. Adding a risk trait is refused once
 * the list is as long as RiskLevel, and each risk change is announced through GlobalEvent.
 * RemoveIngameData resets per-run data but keeps cleared stages and difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataStage
	{
		/// <summary>
		/// Ordered by when each trait was added. The last entry counts as the current trait and is
		/// the first one removed.
		/// </summary>
		public List<LevelData> RiskTraits = new List<LevelData>();
		public List<int> EnteredStage = new List<int>();
		public List<int> ClearedStage = new List<int>();

		public int CurrentStageTID;
		public int PrevStageTID;
		/// <summary>
		/// The destination to use after a stop at Aircraft or MeetingPlace. MoveNextStage falls
		/// back to it when the current stage picks no port stage.
		/// </summary>
		public int NextStageTID;
		public int NextIngameShopTID;
		public int RiskLevel;
		public int RiskMinLevel;
		public float ElapsedTime;

		public int Difficulty;
		public int MaxDifficulty;

		public StageNames CurrentStageName
		{
			get
			{
				return BitConvert.IntToEnum32<StageNames>(CurrentStageTID);
			}
		}

		public StageNames PrevStageName
		{
			get
			{
				return BitConvert.IntToEnum32<StageNames>(PrevStageTID);
			}
		}

		public StageNames NextStageName
		{
			get
			{
				return BitConvert.IntToEnum32<StageNames>(NextStageTID);
			}
		}

		/// <summary>
		/// Follows the current asset's PrevStageName, and on success the stage being left becomes
		/// PrevStageTID. Returns false with an error when the asset is missing or names no previous
		/// stage.
		/// </summary>
		public bool MovePrevStage()
		{
			StageAsset currentStageAsset = AssetManager.GetStageAsset(CurrentStageTID);

			if (currentStageAsset != null)
			{
				if (currentStageAsset.Data.PrevStageName != StageNames.None)
				{
					PrevStageTID = CurrentStageTID;
					CurrentStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.PrevStageName);
					return true;
				}

				Log.Error("PlayerStage::PrevStage() prev stage is not setting.");
			}
			else
			{
				Log.Error("PlayerStage::NextStage() stage asset is null.");
			}

			return false;
		}

		/// <summary>
		/// If the current asset picks a port stage, the move goes either to Aircraft or, when
		/// enough door stages were entered and the asset allows it, to MeetingPlace, with the
		/// picked stage saved in NextStageTID. Otherwise the move goes straight to the picked
		/// stage. Example: a stage whose CheckStagesToAirCraft is true and which picks stage X sets
		/// Current to Aircraft and Next to X. If Aircraft's asset then picks nothing, the next call
		/// moves to X.
		/// </summary>
		public bool MoveNextStage()
		{
			StageAsset currentStageAsset = AssetManager.GetStageAsset(CurrentStageTID);

			if (currentStageAsset == null)
			{
				Log.Error("PlayerStage::NextStage() failed to move next stage. stage asset is null.");
				return false;
			}

			DesignatedStageAsset designatedStageAsset = AssetManager.GetDesignatedStageAsset();

			if (designatedStageAsset == null)
			{
				Log.Error("PlayerStage::NextStage() failed to move next stage. designated stage asset is null.");
				return false;
			}

			StageNames nextStageName = currentStageAsset.Data.PickPortStage();

			if (nextStageName != StageNames.None)
			{
				if (currentStageAsset.CheckStagesToAirCraft())
				{
					PrevStageTID = CurrentStageTID;
					CurrentStageTID = BitConvert.Enum32ToInt(StageNames.Aircraft);
					NextStageTID = BitConvert.Enum32ToInt(nextStageName);
					return true;
				}
				else
				{
					// Door progress is read through the global GameApp.data.stage instance.
					if (GameApp.data.stage.CheckClearedAllDoorStage() && currentStageAsset.CheckStageToMeetingPlace())
					{
						PrevStageTID = CurrentStageTID;
						CurrentStageTID = BitConvert.Enum32ToInt(StageNames.MeetingPlace);
						NextStageTID = BitConvert.Enum32ToInt(nextStageName);
						return true;
					}
					else
					{
						PrevStageTID = CurrentStageTID;
						CurrentStageTID = BitConvert.Enum32ToInt(nextStageName);

						return true;
					}
				}
			}
			else
			{
				// Zero means no destination is stored, so the move fails and the error below is
				// logged.
				if (NextStageTID != 0)
				{
					PrevStageTID = CurrentStageTID;
					CurrentStageTID = NextStageTID;
					return true;
				}
			}

			Log.Error("다음 스테이지로 이동할 수 없습니다. 이전 스테이지: {0}, 현재 스테이지: {1}, 다음 스테이지: {2}", PrevStageName, CurrentStageName, NextStageName);
			return false;
		}

		/// <summary>
		/// PrevStageTID comes from the target asset's PrevStageName, not from the stage being left.
		/// For HonkCar and SophiaLaboratory, NextStageTID keeps its old value; for every other
		/// stage it is picked again from the target asset.
		/// </summary>
		public bool MoveCustomStage(int newStageTID)
		{
			StageNames currentStageName = BitConvert.IntToEnum32<StageNames>(newStageTID);
			StageAsset currentStageAsset = AssetManager.GetStageAsset(newStageTID);

			if (currentStageAsset != null)
			{
				PrevStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.PrevStageName);
				CurrentStageTID = newStageTID;

				if (currentStageName != StageNames.HonkCar
					&& currentStageName != StageNames.SophiaLaboratory)
				{
					NextStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.PickPortStage());
				}

				return true;
			}

			Log.Error("지정된 스테이지로 이동할 수 없습니다. 이전 스테이지: {0}, 현재 스테이지: {1}, 지정 스테이지: {2}", PrevStageName, CurrentStageName, currentStageName);
			return false;
		}

		/// <summary>
		/// Moves to a random door stage of the current asset. PrevStageTID is set from that asset's
		/// PrevStageName, and NextStageTID from the port stage it picks, so MoveNextStage can fall
		/// back to that stage later.
		/// </summary>
		public bool MoveDoorStage()
		{
			StageAsset currentStageAsset = AssetManager.GetStageAsset(CurrentStageTID);

			if (currentStageAsset == null)
			{
				Log.Error("현재 스테이지의 StageAsset를 찾을 수 없습니다. 현재 스테이지: {0}", CurrentStageName);
				return false;
			}

			DesignatedStageAsset designatedStageAsset = AssetManager.GetDesignatedStageAsset();

			if (designatedStageAsset == null)
			{
				Log.Error("DesignatedStageAsset를 찾을 수 없습니다.");
				return false;
			}

			int stageInt = PickDoorStage(currentStageAsset.Data.DoorStageNames);

			PrevStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.PrevStageName);
			CurrentStageTID = stageInt;
			NextStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.PickPortStage());
			return true;
		}

		/// <summary>
		/// Returns 0 when the array is null. Otherwise it builds a deck of door stage TIDs that are
		/// not yet in EnteredStage, each added once, then shuffles the deck and picks one.
		/// </summary>
		private int PickDoorStage(StageNames[] bonusStages)
		{
			if (bonusStages != null)
			{
				Deck<int> bonusStageDeck = new Deck<int>();

				for (int i = 0; i < bonusStages.Length; i++)
				{
					int bonusStageTID = BitConvert.Enum32ToInt(bonusStages[i]);

					if (EnteredStage.Contains(bonusStageTID) == false)
					{
						if (bonusStageDeck.Contains(bonusStageTID) == false)
						{
							bonusStageDeck.Add(bonusStageTID);
						}
					}
				}

				bonusStageDeck.Shuffle();
				int bonusStage = bonusStageDeck.Pick();
				return bonusStage;
			}

			return 0;
		}

		/// <summary>
		/// A zero TID is ignored and duplicates are skipped, so EnteredStage acts as a set.
		/// RegisterClearStage keeps ClearedStage the same way.
		/// </summary>
		public void RegisterEnterStage()
		{
			if (CurrentStageTID != 0)
			{
				if (EnteredStage.Contains(CurrentStageTID) == false)
				{
					EnteredStage.Add(CurrentStageTID);
				}
			}
		}

		public bool CheckEnteredStage(StageNames stageName)
		{
			int stageTID = BitConvert.Enum32ToInt(stageName);
			return EnteredStage.Contains(stageTID);
		}

		/// <summary>
		/// True only if the asset of some entered stage has StageType IngameStage. Entries of other
		/// stage types do not count.
		/// </summary>
		public bool CheckEnteredAnyStage()
		{
			for (int i = 0; i < EnteredStage.Count; i++)
			{
				StageAsset stageAsset = AssetManager.GetStageAsset(EnteredStage[i]);
				if (stageAsset.Data.StageType == StageTypes.IngameStage)
				{
					return true;
				}
			}

			return false;
		}

		public void RegisterClearStage()
		{
			if (CurrentStageTID != 0)
			{
				if (ClearedStage.Contains(CurrentStageTID) == false)
				{
					ClearedStage.Add(CurrentStageTID);
				}
			}
		}

		public bool CheckClearedStage(StageNames stageName)
		{
			int stageInt = BitConvert.Enum32ToInt(stageName);
			return ClearedStage.Contains(stageInt);
		}

		public bool CheckClearedStage(int stageTID)
		{
			return ClearedStage.Contains(stageTID);
		}

		/// <summary>
		/// Counts how many of the current stage's door stages are in EnteredStage (entered, not
		/// necessarily cleared) and compares that with NumberOfDoorStageMustCleared. Example: three
		/// door stages, two entered and a requirement of 2 gives true. A missing current asset, or
		/// a stage with no door stages, also returns true.
		/// </summary>
		public bool CheckClearedAllDoorStage()
		{
			DesignatedStageAsset godStartAsset = AssetManager.GetDesignatedStageAsset();

			StageAsset currentStageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
			if (currentStageAsset == null)
			{
				return true;
			}

			if (currentStageAsset.Data.DoorStageNames == null
				|| currentStageAsset.Data.DoorStageNames.Length == 0)
			{
				return true;
			}

			int count = 0;

			for (int i = 0; i < currentStageAsset.Data.DoorStageNames.Length; i++)
			{
				int bonusStageTID = BitConvert.Enum32ToInt(currentStageAsset.Data.DoorStageNames[i]);

				if (EnteredStage.Contains(bonusStageTID))
				{
					++count;
				}
			}

			return count >= godStartAsset.NumberOfDoorStageMustCleared;
		}

		public bool CheckDangerLevelMax()
		{
			return RiskLevel >= GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
		}

		public bool CheckDangerMinLevelMax()
		{
			return RiskMinLevel >= GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
		}

		/// <summary>
		/// Adds only the given trait, at most once whatever the amount. At max level only
		/// ElapsedTime changes and no event is sent.
		/// </summary>
		public void DangerLevelUp(int amount, int riskTraitTID)
		{
			// 현재 진행된 시간을 준비시간으로 초기화 합니다.
			ElapsedTime = 0F;

			if (CheckDangerLevelMax() == false)
			{
				int maxDangerLevel = GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
				int newRiskLevel = Mathf.Clamp(RiskLevel + amount, RiskMinLevel, maxDangerLevel);
				RiskLevel = newRiskLevel;

				AddDangerTrait(riskTraitTID);

				GlobalEvent.Send(GlobalEventType.STAGE_RISK_LEVEL_UP);
			}
		}

		/// <summary>
		/// Adds one random trait for each level actually gained. Example with a max of 5: RiskLevel
		/// 4 plus amount 3 clamps to 5, so realAmount is 1 and one trait is added.
		/// </summary>
		public void DangerLevelUp(int amount = 1)
		{
			// 현재 진행된 시간을 준비시간으로 초기화 합니다.
			ElapsedTime = 0F;

			if (CheckDangerLevelMax() == false)
			{
				int maxDangerLevel = GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
				int newRiskLevel = Mathf.Clamp(RiskLevel + amount, RiskMinLevel, maxDangerLevel);
				int realAmount = newRiskLevel - RiskLevel;
				RiskLevel = newRiskLevel;

				for (int i = 0; i < realAmount; i++)
				{
					AddDangerTrait();
				}

				GlobalEvent.Send(GlobalEventType.STAGE_RISK_LEVEL_UP);
			}
		}

		/// <summary>
		/// True only when RiskLevel is above both zero and RiskMinLevel.
		/// </summary>
		public bool TryDangerLevelDown()
		{
			if (RiskLevel == 0)
			{
				return false;
			}

			if (RiskLevel <= RiskMinLevel)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Lowers the level, clamped at RiskMinLevel, and removes up to amount traits from the end
		/// of the list. At or below the minimum nothing changes and an error is logged.
		/// </summary>
		public void DangerLevelDown(int amount = 1)
		{
			if (RiskLevel > RiskMinLevel)
			{
				int maxDangerLevel = GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX;
				int newRiskLevel = Mathf.Clamp(RiskLevel - amount, RiskMinLevel, maxDangerLevel);
				RiskLevel = newRiskLevel;

				RemoveRiskTrait(amount);

				GlobalEvent.Send(GlobalEventType.STAGE_RISK_LEVEL_DOWN);
				return;
			}

			Log.Error("최소 위험수준보다 더 위험수준을 낮출 수 없습니다. Risk Level:{0}, Risk MinLevel: {1}", RiskLevel, RiskMinLevel);
		}

		/// <summary>
		/// Raises the floor within 0 and the max. If the floor now exceeds RiskLevel, it lifts
		/// RiskLevel through DangerLevelUp, which also resets ElapsedTime and adds random traits.
		/// Example: a floor going from 2 to 4 with RiskLevel 3 calls DangerLevelUp(1).
		/// </summary>
		public void DangerMinLevelUp(int level)
		{
			int newDangerLevelMin = Mathf.Clamp(RiskMinLevel + level, 0, GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX);

			if (RiskMinLevel != newDangerLevelMin)
			{
				RiskMinLevel = newDangerLevelMin;
				GlobalEvent.Send(GlobalEventType.STAGE_RISK_MIN_LEVEL_UP);
			}

			if (RiskMinLevel > RiskLevel)
			{
				DangerLevelUp(RiskMinLevel - RiskLevel);
			}
		}

		/// <summary>
		/// Only the floor moves; RiskLevel and the traits stay as they are.
		/// </summary>
		public void DangerMinLevelDown(int level)
		{
			int newDangerLevelMin = Mathf.Clamp(RiskMinLevel - level, 0, GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX);

			if (RiskMinLevel != newDangerLevelMin)
			{
				RiskMinLevel = newDangerLevelMin;
				GlobalEvent.Send(GlobalEventType.STAGE_RISK_MIN_LEVEL_DOWN);
			}
		}

		/// <summary>
		/// Looks up the risk data for RiskLevel. Returns the elite level directly when min and max
		/// match, otherwise a random value from RandomEx.Range with max + 1 as the upper bound, and
		/// 0 when there is no data.
		/// </summary>
		public int GetEliteLevel()
		{
			RiskLevelData riskLevel = JsonDataManager.FindDangerLevelDataClone(RiskLevel);

			if (riskLevel != null)
			{
				if (riskLevel.AppearEliteMinLevel == riskLevel.AppearEliteMaxLevel)
				{
					return riskLevel.AppearEliteMinLevel;
				}

				return RandomEx.Range(riskLevel.AppearEliteMinLevel, riskLevel.AppearEliteMaxLevel + 1);
			}

			return 0;
		}

		public bool ContaisRiskTrait(RiskTraitNames riskTraitName)
		{
			int riskTraitTID = BitConvert.Enum32ToInt(riskTraitName);

			for (int i = 0; i < RiskTraits.Count; i++)
			{
				if (RiskTraits[i].TID == riskTraitTID)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns a new array of the held traits whose risk trait data targets the given character
		/// type.
		/// </summary>
		public LevelData[] GetDangerTraits(CharacterTypes characterType)
		{
			List<LevelData> riskTraitList = new List<LevelData>();

			if (RiskTraits != null)
			{
				if (RiskTraits.Count > 0)
				{
					for (int i = 0; i < RiskTraits.Count; i++)
					{
						var riskTraitData = JsonDataManager.FindRiskTraitDataClone(RiskTraits[i].TID);

						if (riskTraitData.Character == characterType)
						{
							riskTraitList.Add(RiskTraits[i]);
						}
					}
				}
			}

			return riskTraitList.ToArray();
		}

		/// <summary>
		/// This guard keeps RiskTraits.Count at or below RiskLevel, and the trait level is drawn
		/// with RandomEx.Range(1, MaxLevel).
		/// </summary>
		private void AddDangerTrait(int riskTraitTID)
		{
			if (RiskTraits.Count >= RiskLevel)
			{
				return;
			}

			RiskTraitData riskTraitData = JsonDataManager.FindRiskTraitDataClone(riskTraitTID);
			int maxLevel = RandomEx.Range(1, riskTraitData.MaxLevel);

			RiskTraits.Add(new LevelData(riskTraitTID, maxLevel));
			GlobalEvent<int>.Send(GlobalEventType.STAGE_RISK_TRAIT_ADDED, riskTraitTID);
		}

		/// <summary>
		/// Walks the non-default risk traits in random order and adds the first one not already
		/// held. If every one is held, nothing is added and no event is sent.
		/// </summary>
		private void AddDangerTrait()
		{
			if (RiskTraits.Count >= RiskLevel)
			{
				return;
			}

			var dataArray = JsonDataManager.GetUndefaultRiskTraitDataClone();
			Deck<int> deck = Deck<int>.CreateRandomDeck(dataArray.Length);

			for (int i = 0; i < deck.Count; i++)
			{
				int deckIdx = deck.Get(i);
				int newRiskTraitTID = dataArray[deckIdx].TID;

				bool isContains = false;
				for (int k = 0; k < RiskTraits.Count; k++)
				{
					if (RiskTraits[k].TID == newRiskTraitTID)
					{
						isContains = true;
					}
				}

				if (isContains == false)
				{
					int maxLevel = RandomEx.Range(1, dataArray[deckIdx].MaxLevel);
					RiskTraits.Add(new LevelData(newRiskTraitTID, maxLevel));
					GlobalEvent<int>.Send(GlobalEventType.STAGE_RISK_TRAIT_ADDED, dataArray[deckIdx].TID);
					return;
				}
			}
		}

		private void RemoveRiskTrait(int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				if (RiskTraits.Count > 0)
				{
					var riskTraits = RiskTraits[RiskTraits.Count - 1];
					// The event is sent before RemoveAt, so listeners can still find the trait in
					// RiskTraits.
					GlobalEvent<int>.Send(GlobalEventType.STAGE_RISK_TRAIT_REMOVED, riskTraits.TID);
					RiskTraits.RemoveAt(RiskTraits.Count - 1);
				}
			}
		}

		/// <summary>
		/// An index out of range returns a default LevelData instead of throwing.
		/// </summary>
		public LevelData FindRiskTraitWithIndex(int index)
		{
			if (index >= 0)
			{
				if (RiskTraits.Count > index)
				{
					return RiskTraits[index];
				}
			}

			return new LevelData();
		}

		public LevelData FindCurrentRiskTrait()
		{
			if (RiskTraits.Count > 0)
			{
				return RiskTraits[RiskTraits.Count - 1];
			}

			return new LevelData();
		}

		public void ResetDifficulty()
		{
			Difficulty = 0;
			MaxDifficulty = 0;
		}

		/// <summary>
		/// Resets Difficulty to 0 when it is above MaxDifficulty, rather than clamping it to
		/// MaxDifficulty.
		/// </summary>
		public void RefreshDifficulty()
		{
			if (Difficulty > MaxDifficulty)
			{
				Difficulty = 0;
			}
		}

		/// <summary>
		/// Unlocks one level above the current Difficulty and never lowers MaxDifficulty. Example:
		/// Difficulty 2 with MaxDifficulty 2 gives 3, while Difficulty 1 with MaxDifficulty 4 keeps
		/// 4.
		/// </summary>
		public void UpgradeMaxDifficulty()
		{
			if (Difficulty < GameDefine.DEFAULT_STAGE_DIFFICULTY_MAX)
			{
				MaxDifficulty = Mathf.Max(Difficulty + 1, MaxDifficulty);
			}
		}

		/// <summary>
		/// This method never takes MaxDifficulty below 1, and it pulls Difficulty down to stay
		/// within the new maximum.
		/// </summary>
		public void DowngradeMaxDifficulty()
		{
			if (MaxDifficulty > 1)
			{
				MaxDifficulty -= 1;

				if (Difficulty > MaxDifficulty)
				{
					Difficulty = MaxDifficulty;
				}
			}
		}

		public int GetMaxDifficulty()
		{
			return MaxDifficulty;
		}

		public void SetDifficulty(int diffinity)
		{
			if (Difficulty != diffinity)
			{
				Difficulty = diffinity;
				GlobalEvent.Send(GlobalEventType.DIFFICULTY_CHANGED);
			}
		}

		public int GetDifficulty()
		{
			return Difficulty;
		}

		/// <summary>
		/// Both steps clamp to 0 and MaxDifficulty, so at a bound SetDifficulty sees no change and
		/// sends no event.
		/// </summary>
		public void UpgradeDifficulty()
		{
			SetDifficulty(Mathf.Clamp(Difficulty + 1, 0, MaxDifficulty));
		}

		public void DowngradeDifficulty()
		{
			SetDifficulty(Mathf.Clamp(Difficulty - 1, 0, MaxDifficulty));
		}

		/// <summary>
		/// Checks from the highest tier down and adds only the first tier met. Difficulty 9 adds
		/// only the level 8 achievement, and anything below 3 adds none.
		/// </summary>
		public void TryAddDifficultyAchievement()
		{
			if (Difficulty >= 10)
			{
				GameApp.data.achievements.Add(GameAchievements.Clear_AssaultLevel_10);
				return;
			}

			if (Difficulty >= 8)
			{
				GameApp.data.achievements.Add(GameAchievements.Clear_AssaultLevel_8);
				return;
			}

			if (Difficulty >= 5)
			{
				GameApp.data.achievements.Add(GameAchievements.Clear_AssaultLevel_5);
				return;
			}

			if (Difficulty >= 3)
			{
				GameApp.data.achievements.Add(GameAchievements.Clear_AssaultLevel_3);
				return;
			}
		}

		/// <summary>
		/// Chooses the start stage from tutorial progress. It is Tutorial_Prison until
		/// ElectraOffice is done, then Tutorial_Esperanza until ReportEscape is done, then HankRoom
		/// once MeetElectra is done. If only MeetElectra is still missing, CurrentStageTID is left
		/// unchanged.
		/// </summary>
		public void RemoveIngameData()
		{
			if (GameApp.data.tutorial.CheckCompleted(TutorialNames.ElectraOffice) == false)
			{
				CurrentStageTID = BitConvert.Enum32ToInt(StageNames.Tutorial_Prison);
			}
			else if (GameApp.data.tutorial.CheckCompleted(TutorialNames.ReportEscape) == false)
			{
				CurrentStageTID = BitConvert.Enum32ToInt(StageNames.Tutorial_Esperanza);
			}
			else if (GameApp.data.tutorial.CheckCompleted(TutorialNames.MeetElectra))
			{
				CurrentStageTID = BitConvert.Enum32ToInt(StageNames.HankRoom);
			}
			
			PrevStageTID = BitConvert.Enum32ToInt(StageNames.None);
			RiskLevel = 0;
			RiskMinLevel = 0;
			ElapsedTime = 0F;
			EnteredStage.Clear();
			RiskTraits.Clear();
		}

		public static GameDataStage CreateDefault()
		{
			GameDataStage instance = new GameDataStage();
			instance.CurrentStageTID = BitConvert.Enum32ToInt(StageNames.Tutorial_Prison);
			instance.PrevStageTID = 0;
			instance.NextStageTID = 0;
			instance.RiskLevel = 0;
			instance.ElapsedTime = 0F;
			instance.EnteredStage = new List<int>();
			instance.ClearedStage = new List<int>();
			instance.RiskTraits = new List<LevelData>();

			return instance;
		}
	}
}
