/*
 * Tracks the weapon enhance IDs the player owns, the per-weapon enhance lists kept for the armory,
 * the enhance list kept for a stage, and every enhance ID ever added. Add and Remove change
 * Enhances and send a global event. Add also updates the history and may grant a per-weapon
 * achievement. The level queries read an enhance ID as a base that is a multiple of ten plus a
 * level digit. For example, 31 to 35 are levels 1 to 5 of one enhance. RemoveIngameData clears the
 * run data but leaves the history list untouched, so achievement progress built on it carries
 * over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataEnhance
	{
		/// <summary>
		/// Owned enhance IDs. Add and Remove check Contains first, so an ID appears at most once.
		/// </summary>
		public List<int> Enhances = new List<int>();

		/// <summary>
		/// SetHankEnhanceListInArmory keeps at most one entry per weapon, replacing that entry's
		/// list in place instead of adding a second one.
		/// </summary>
		public List<HankEnhancesInArmory> HankEnhancesInArmory = new List<HankEnhancesInArmory>();

		public List<int> HankEnhancesInStage = new List<int>();

		/// <summary>
		/// Grows only, through OnAdd. Remove and RemoveIngameData never shrink it, so it records
		/// ownership across runs.
		/// </summary>
		public List<int> EnhancesHaveEverHad = new List<int>();

		public int[] HankEnhanceListInArmory;

		/// <summary>
		/// An ID already owned is ignored completely: the list, the history and the event are all
		/// left alone.
		/// </summary>
		public void Add(int tid)
		{
			if (!Contains(tid))
			{
				Enhances.Add(tid);
				// OnAdd runs before the event is sent, so listeners already see the updated
				// history and any granted achievement.
				OnAdd(tid);
				GlobalEvent<int>.Send(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, tid);
			}
		}

		private void OnAdd(int tid)
		{
			if (!EnhancesHaveEverHad.Contains(tid))
			{
				EnhancesHaveEverHad.Add(tid);
			}
			// The added enhance's weapon is looked up. Every ID in that weapon's WeaponEnhances
			// must be in the history both as itself and as itself plus 4. For example,
			// WeaponEnhances {11, 21} needs 11, 15, 21 and 25. The first missing one returns
			// without granting anything.
			WeaponEnhanceData weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(tid);
			WeaponData weaponData = JsonDataManager.FindWeaponDataClone(weaponEnhanceData.WeaponName);
			for (int i = 0; i < weaponData.WeaponEnhances.Length; i++)
			{
				int num = BitConvert.Enum32ToInt(weaponData.WeaponEnhances[i]);
				if (!EnhancesHaveEverHad.Contains(num))
				{
					return;
				}
				if (!EnhancesHaveEverHad.Contains(num + 4))
				{
					return;
				}
			}
			// A weapon with no case here grants no achievement even when the history check passes.
			switch (weaponEnhanceData.WeaponName)
			{
				case WeaponNames.Chainsaw:
					GameApp.data.achievements.Add(GameAchievements.Achieve_Chainsaw_Enhance);
					break;

				case WeaponNames.Axe:
					GameApp.data.achievements.Add(GameAchievements.Achieve_Axe_Enhance);
					break;

				case WeaponNames.Gun:
					GameApp.data.achievements.Add(GameAchievements.Achieve_Gun_Enhance);
					break;

				case WeaponNames.Katana:
					GameApp.data.achievements.Add(GameAchievements.Achieve_Katana_Enhance);
					break;

				case WeaponNames.ChainSickle:
					GameApp.data.achievements.Add(GameAchievements.Achieve_Chainsickle_Enhance);
					break;
			}
		}

		/// <summary>
		/// Only the owned list changes. The history keeps the ID.
		/// </summary>
		public void Remove(int tid)
		{
			if (Contains(tid))
			{
				Enhances.Remove(tid);
				GlobalEvent<int>.Send(GlobalEventType.PLAYER_WEAPON_ENHANCE_REMOVED, tid);
			}
		}

		public void Remove(EnhanceNames name)
		{
			Remove(BitConvert.Enum32ToInt(name));
		}

		/// <summary>
		/// A null or empty list returns false instead of throwing, so queries work on freshly
		/// loaded data.
		/// </summary>
		public bool Contains(int tid)
		{
			if (Enhances == null || Enhances.Count == 0)
			{
				return false;
			}
			return Enhances.Contains(tid);
		}

		public bool Contains(EnhanceNames name)
		{
			return Contains(BitConvert.Enum32ToInt(name));
		}

		/// <summary>
		/// Returns true at the first owned enhance with this attack method that has a passive whose
		/// changed attack has a non-empty ChangedAnimation. Otherwise it returns false, including
		/// when nothing is owned.
		/// </summary>
		public bool ContainsChanged(AttackMethods attackMethod)
		{
			for (int i = 0; i < Enhances.Count; i++)
			{
				WeaponEnhanceData weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(Enhances[i]);
				if (weaponEnhanceData.AttackMethod == attackMethod)
				{
					for (int j = 0; j < weaponEnhanceData.Passives.Length; j++)
					{
						PassiveData passiveData = JsonDataManager.FindPassiveDataClone(weaponEnhanceData.Passives[j]);
						for (int k = 0; k < passiveData.ChangedAttacks.Length; k++)
						{
							if (!string.IsNullOrEmpty(passiveData.ChangedAttacks[k].ChangedAnimation))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public int GetLevel(EnhanceNames enhanceName)
		{
			return GetLevel(BitConvert.Enum32ToInt(enhanceName));
		}

		/// <summary>
		/// The base is the ID minus its last digit. Levels base+1 upward are counted until the
		/// first one not owned. For example, 42 with 41 and 42 owned gives base 40: 41 is owned, 42
		/// is owned, 43 is not, so the result is 2. Owning only 42 gives 0, because 41 stops the
		/// count.
		/// </summary>
		public int GetLevel(int enhanceTID)
		{
			int num = enhanceTID - enhanceTID % 10;
			for (int i = 1; i <= 5; i++)
			{
				if (!Contains(num + i))
				{
					int result = i - 1;
					return result;
				}
			}
			return 5;
		}

		public int GetCount()
		{
			return Enhances.Count;
		}

		public int GetCount(WeaponNames weaponName)
		{
			WeaponEnhanceData weaponEnhanceData = null;
			int num = 0;
			for (int i = 0; i < Enhances.Count; i++)
			{
				weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(Enhances[i]);
				if (weaponEnhanceData != null && weaponEnhanceData.WeaponName == weaponName)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Keeps only owned IDs whose last digit is 1, which is level 1 under the ID rule used by
		/// GetLevel.
		/// </summary>
		public EnhanceNames[] GetFirstEnhances()
		{
			List<EnhanceNames> list = new List<EnhanceNames>();
			for (int i = 0; i < Enhances.Count; i++)
			{
				if (Enhances[i] % 10 == 1)
				{
					EnhanceNames item = BitConvert.IntToEnum32<EnhanceNames>(Enhances[i]);
					list.Add(item);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Unlike GetFirstEnhances, this reads the Level field from the enhance data, not the last
		/// digit of the ID.
		/// </summary>
		public EnhanceNames[] FindFirst(AttackMethods attackMethod)
		{
			List<EnhanceNames> list = new List<EnhanceNames>();
			for (int i = 0; i < Enhances.Count; i++)
			{
				WeaponEnhanceData weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(Enhances[i]);
				if (weaponEnhanceData.AttackMethod == attackMethod && weaponEnhanceData.Level == 1)
				{
					list.Add(weaponEnhanceData.Name);
				}
			}
			return list.ToArray();
		}

		public EnhanceNames[] Find(AttackMethods attackMethod)
		{
			List<EnhanceNames> list = new List<EnhanceNames>();
			for (int i = 0; i < Enhances.Count; i++)
			{
				WeaponEnhanceData weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(Enhances[i]);
				if (weaponEnhanceData.AttackMethod == attackMethod)
				{
					list.Add(weaponEnhanceData.Name);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Expects the level-1 ID: 31 checks whether 35 is owned.
		/// </summary>
		public bool CheckMaxLevel(int enhanceTID)
		{
			return Contains(enhanceTID + 4);
		}

		public bool CheckMaxLevel(EnhanceNames enhanceName)
		{
			return CheckMaxLevel(BitConvert.Enum32ToInt(enhanceName));
		}

		/// <summary>
		/// Counts owned IDs ending in 5 across all weapons. It returns true at three or more,
		/// whichever weapons they belong to.
		/// </summary>
		public bool CheckAllWeaponEnhancesMaxLevel()
		{
			int num = 0;
			for (int i = 0; i < Enhances.Count; i++)
			{
				if (Enhances[i] % 10 == 5)
				{
					num++;
				}
			}
			return num >= 3;
		}

		/// <summary>
		/// Overwrites the list of an existing weapon entry and returns. Only an unseen weapon gets
		/// a new entry.
		/// </summary>
		public void SetHankEnhanceListInArmory(WeaponNames weaponName, EnhanceNames[] enhances)
		{
			for (int i = 0; i < HankEnhancesInArmory.Count; i++)
			{
				if (HankEnhancesInArmory[i].WeaponName == weaponName)
				{
					HankEnhancesInArmory[i].Enhances = enhances.ToInt();
					return;
				}
			}

			HankEnhancesInArmory.Add(new HankEnhancesInArmory
			{
				WeaponName = weaponName,
				Enhances = enhances.ToInt()
			});
		}

		/// <summary>
		/// Returns null, not an empty array, when the weapon has no entry.
		/// </summary>
		public EnhanceNames[] GetHankEnhanceListInArmory(WeaponNames weaponName)
		{
			for (int i = 0; i < HankEnhancesInArmory.Count; i++)
			{
				if (HankEnhancesInArmory[i].WeaponName == weaponName)
				{
					return HankEnhancesInArmory[i].Enhances.ToEnhances();
				}
			}
			return null;
		}

		public void ClearHankEnhanceListInArmory()
		{
			HankEnhancesInArmory.Clear();
		}

		/// <summary>
		/// Replaces the whole stage list rather than merging into it.
		/// </summary>
		public void SetHankEnhanceListInStage(EnhanceNames[] enhances)
		{
			HankEnhancesInStage.Clear();
			HankEnhancesInStage.AddRange(enhances.ToInt());
		}

		public EnhanceNames[] GetHankEnhanceListInStage()
		{
			return HankEnhancesInStage.ToArray().ToEnhances();
		}

		public void ClearHankEnhanceListInStage()
		{
			HankEnhancesInStage.Clear();
		}

		/// <summary>
		/// EnhancesHaveEverHad is left alone, so the history OnAdd checks survives a reset.
		/// </summary>
		public void RemoveIngameData()
		{
			Enhances.Clear();
			HankEnhancesInArmory.Clear();
			HankEnhancesInStage.Clear();
			HankEnhanceListInArmory = null;
		}

		public static GameDataEnhance CreateDefault()
		{
			return new GameDataEnhance
			{
				Enhances = new List<int>(),
				HankEnhancesInArmory = new List<HankEnhancesInArmory>(),
				EnhancesHaveEverHad = new List<int>(),
				HankEnhancesInStage = new List<int>(),
				HankEnhanceListInArmory = null
			};
		}
	}

	public class HankEnhancesInArmory
	{
		public WeaponNames WeaponName;

		public int[] Enhances;
	}
}
