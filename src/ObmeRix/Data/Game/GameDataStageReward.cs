/*
 * Plans and holds the reward for each stage of a chapter. AddRewardTypes builds a shuffled list
 * with one reward type per stage, and RewardIndex points at the current entry. SetCandidates and
 * SetReserved turn that entry into core or currency choices, setting the matching kind and
 * clearing the other. RemoveIngameData clears everything for a new run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataStageReward
	{
		public List<StageRewardTypes> RewardTypes = new List<StageRewardTypes>();

		/// <summary>
		/// Null means no candidates are set, and CheckSettingCandidates tests whether either array
		/// is non-null.
		/// </summary>
		public CoreTypes[] CoreCandidates;
		public CurrencyNames[] CurrencyCandidates;

		/// <summary>
		/// CoreTypes.None and CurrencyNames.None mean nothing is reserved, which is what the Cancel
		/// methods and CheckSettingReservedReward rely on.
		/// </summary>
		public CoreTypes ReservedCoreType;
		public CurrencyNames ReservedCurrencyName;

		public int RewardIndex;

		public void RegisterCoreCandidates(CoreTypes[] candidates)
		{
			CoreCandidates = candidates;
		}

		public void UnregisterCoreCandidates()
		{
			CoreCandidates = null;
		}

		public void RegisterCurrencyCandidates(CurrencyNames[] candidates)
		{
			CurrencyCandidates = candidates;
		}

		public void UnregisterCurrencyCandidates()
		{
			CurrencyCandidates = null;
		}

		public void ReserveCoreType(CoreTypes coreType)
		{
			ReservedCoreType = coreType;
		}

		public void CancelCoreType()
		{
			ReservedCoreType = CoreTypes.None;
		}

		public void ReserveCurrency(CurrencyNames currencyName)
		{
			ReservedCurrencyName = currencyName;
		}

		public void CancelCurrency()
		{
			ReservedCurrencyName = CurrencyNames.None;
		}

		public bool CheckSettingRewardTypes()
		{
			if (RewardTypes != null)
			{
				if (RewardTypes.Count > 0)
				{
					return true;
				}
			}

			return false;
		}

		public bool CheckSettingReservedReward()
		{
			if (ReservedCoreType != CoreTypes.None
				|| ReservedCurrencyName != CurrencyNames.None)
			{
				return true;
			}

			return false;
		}

		public bool CheckSettingCandidates()
		{
			return CoreCandidates != null || CurrencyCandidates != null;
		}

		/// <summary>
		/// The first CurrencyRewardStageCount slots become Currency and the rest Core, then the
		/// order is shuffled. Example: StageCount 5 with CurrencyRewardStageCount 2 gives two
		/// Currency and three Core entries in random order. RewardIndex is not changed here.
		/// </summary>
		public void AddRewardTypes(ChapterNames chapterName)
		{
			ChapterAsset chapterAsset = AssetManager.GetChapterAsset(chapterName);

			RewardTypes.Clear();

			Deck<StageRewardTypes> newRewardTypes = new Deck<StageRewardTypes>();
			newRewardTypes.NotCheckContanisSameValue = true;

			int remainCurrencyRewardStageCount = chapterAsset.CurrencyRewardStageCount;
			int stageCount = chapterAsset.StageCount;

			for (int i = 0; i < stageCount; i++)
			{
				if (remainCurrencyRewardStageCount > 0)
				{
					newRewardTypes.Add(StageRewardTypes.Currency);
					--remainCurrencyRewardStageCount;
					continue;
				}

				newRewardTypes.Add(StageRewardTypes.Core);
			}

			newRewardTypes.Shuffle();
			RewardTypes.AddRange(newRewardTypes.ToArray());
		}

		/// <summary>
		/// Advances the index and clamps it to the last entry, so calls past the end stay on the
		/// final reward. Example: with three entries, index 2 stays at 2. Candidates are then
		/// rebuilt for that entry.
		/// </summary>
		public void NextRewardType()
		{
			if (RewardTypes.Count > 0)
			{
				RewardIndex = Mathf.Clamp(++RewardIndex, 0, RewardTypes.Count - 1);

				ShowRewardType();
				SetCandidates();
			}
		}

		public void ShowRewardType()
		{
		}

		/// <summary>
		/// An index past the list falls back to Core and logs an error. One of the four types is
		/// drawn at random, and the other kind's reservation is cleared, so only one kind stays
		/// reserved.
		/// </summary>
		public void SetReserved()
		{
			StageRewardTypes rewardType;
			if (RewardTypes.Count > RewardIndex)
			{
				rewardType = RewardTypes[RewardIndex];
			}
			else
			{
				rewardType = StageRewardTypes.Core;
				Log.Error("스테이지 보상 RewardIndex가 예약된 보상 타입의 수보다 높습니다. {0}", RewardIndex);
			}

			if (rewardType == StageRewardTypes.Core)
			{
				Deck<CoreTypes> coreDeck = new Deck<CoreTypes>();
				coreDeck.Add(CoreTypes.Electric);
				coreDeck.Add(CoreTypes.Ignition);
				coreDeck.Add(CoreTypes.Frozen);
				coreDeck.Add(CoreTypes.Toughness);
				coreDeck.Shuffle();

				ReserveCoreType(coreDeck.Get(0));
				CancelCurrency();
				return;
			}

			if (rewardType == StageRewardTypes.Currency)
			{
				Deck<CurrencyNames> currencyDeck = new Deck<CurrencyNames>();
				currencyDeck.Add(CurrencyNames.Gem);
				currencyDeck.Add(CurrencyNames.Rose);
				currencyDeck.Add(CurrencyNames.Coin);
				currencyDeck.Add(CurrencyNames.Chip);
				currencyDeck.Shuffle();

				ReserveCurrency(currencyDeck.Get(0));
				CancelCoreType();
			}
		}

		/// <summary>
		/// Registers all four options of the current entry's kind in shuffled order and clears the
		/// other kind. An index past the list only logs an error and leaves the existing candidates
		/// unchanged.
		/// </summary>
		public void SetCandidates()
		{
			if (RewardTypes.Count > RewardIndex)
			{
				if (RewardTypes[RewardIndex] == StageRewardTypes.Core)
				{
					Deck<CoreTypes> coreTypes = new Deck<CoreTypes>();
					coreTypes.Add(CoreTypes.Electric);
					coreTypes.Add(CoreTypes.Ignition);
					coreTypes.Add(CoreTypes.Frozen);
					coreTypes.Add(CoreTypes.Toughness);
					coreTypes.Shuffle();

					RegisterCoreCandidates(coreTypes.ToArray());
					UnregisterCurrencyCandidates();
					return;
				}

				if (RewardTypes[RewardIndex] == StageRewardTypes.Currency)
				{
					Deck<CurrencyNames> currencyNames = new Deck<CurrencyNames>();
					currencyNames.Add(CurrencyNames.Gem);
					currencyNames.Add(CurrencyNames.Rose);
					currencyNames.Add(CurrencyNames.Coin);
					currencyNames.Add(CurrencyNames.Chip);
					currencyNames.Shuffle();

					UnregisterCoreCandidates();
					RegisterCurrencyCandidates(currencyNames.ToArray());
					return;
				}
			}
			else
			{
				Log.Error("스테이지 보상 RewardIndex가 예약된 보상 타입의 수보다 높습니다. {0}", RewardIndex);
			}
		}

		/// <summary>
		/// Also sets RewardIndex back to 0, so the next plan starts from its first entry.
		/// </summary>
		public void RemoveIngameData()
		{
			CoreCandidates = null;
			CurrencyCandidates = null;
			ReservedCoreType = CoreTypes.None;
			ReservedCurrencyName = CurrencyNames.None;
			RewardTypes.Clear();
			RewardIndex = 0;
		}

		public static GameDataStageReward CreateDefault()
		{
			GameDataStageReward instance = new GameDataStageReward();
			instance.CoreCandidates = null;
			instance.CurrencyCandidates = null;
			instance.ReservedCoreType = CoreTypes.None;
			instance.ReservedCurrencyName = CurrencyNames.None;
			instance.RewardTypes = new List<StageRewardTypes>();

			return instance;
		}
	}
}
