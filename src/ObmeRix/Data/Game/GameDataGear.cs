/*
 * Keeps the owned gears keyed by gear ID with a level, the single active gear and its count, every
 * gear ID ever held, and a saved gear list for one screen. Each GearNames overload converts the
 * name to an ID and forwards to the int version. Add on a gear already owned falls through to
 * Upgrade, and both clamp the level to the data's MaxLevel when it is positive. Adding an
 * Active-grade gear first removes the previous active gear, then registers the new one. Adding or
 * registering a gear records it in the history and grants the all-gears achievement once every
 * gear ID in the data has been held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObmeRix.Data.Game
{
	[System.Serializable]
	public class GameDataGear
	{
		/// <summary>
		/// Gear ID to owned gear. Add sets each XGear.TID equal to its key.
		/// </summary>
		public Dictionary<int, XGear> MyGears = new Dictionary<int, XGear>();

		public List<int> GearsHaveEverHad = new List<int>();

		public int[] DjangoGearListInJazzBar;

		/// <summary>
		/// 0 means no gear is active. RemoveActive and UnregisterActive both rely on this.
		/// </summary>
		public int ActiveGear;

		/// <summary>
		/// SetActiveGearCount writes it only while ActiveGear is nonzero, and UnregisterActive
		/// zeroes both together.
		/// </summary>
		public int ActiveGearCount;

		public GearNames ActiveGearName
		{
			get
			{
				return BitConvert.IntToEnum32<GearNames>(ActiveGear);
			}
		}

		public int Count
		{
			get
			{
				return MyGears.Count;
			}
		}

		public int[] Keys
		{
			get
			{
				if (MyGears != null && MyGears.Count > 0)
				{
					return MyGears.Keys.ToArray();
				}
				return new int[0];
			}
		}

		/// <summary>
		/// Unlike Keys, this returns null instead of an empty array when no gears are owned.
		/// </summary>
		public XGear[] Values
		{
			get
			{
				if (MyGears != null && MyGears.Count > 0)
				{
					return MyGears.Values.ToArray();
				}
				return null;
			}
		}

		public void Add(GearNames name)
		{
			Add(BitConvert.Enum32ToInt(name), 1);
		}

		public void Add(GearNames name, int addLevel)
		{
			Add(BitConvert.Enum32ToInt(name), addLevel);
		}

		public void Remove(GearNames name)
		{
			Remove(BitConvert.Enum32ToInt(name));
		}

		public bool ContainsKey(GearNames name)
		{
			return ContainsKey(BitConvert.Enum32ToInt(name));
		}

		public XGear Find(GearNames name)
		{
			return Find(BitConvert.Enum32ToInt(name));
		}

		public void Upgrade(GearNames name)
		{
			Upgrade(BitConvert.Enum32ToInt(name), 1);
		}

		public void Upgrade(GearNames name, int addLevel)
		{
			Upgrade(BitConvert.Enum32ToInt(name), addLevel);
		}

		public void Downgrade(GearNames name)
		{
			Downgrade(BitConvert.Enum32ToInt(name));
		}

		public void RegisterActive(GearNames gearName)
		{
			RegisterActive(BitConvert.Enum32ToInt(gearName));
		}

		public void Add(int gearTID)
		{
			Add(gearTID, 1);
		}

		/// <summary>
		/// A new gear's level is clamped when MaxLevel is positive. For example, addLevel 5 with
		/// MaxLevel 3 stores 3. A MaxLevel of 0 or less leaves it unclamped.
		/// </summary>
		public void Add(int gearTID, int addLevel)
		{
			if (!ContainsKey(gearTID))
			{
				GearData gearData = JsonDataManager.FindGearDataClone(gearTID);
				if (gearData.MaxLevel > 0)
				{
					addLevel = Mathf.Min(addLevel, gearData.MaxLevel);
				}
				MyGears.Add(gearTID, new XGear
				{
					TID = gearTID,
					Level = addLevel
				});
				if (gearData.Grade == GradeNames.Active)
				{
					// RemoveActive must run before UnregisterActive, because it finds the old gear
					// through ActiveGear. In the reverse order the old gear would stay in MyGears.
					// SetActiveGearCount comes after RegisterActive because it only writes while
					// ActiveGear is nonzero.
					RemoveActive();
					UnregisterActive();
					RegisterActive(gearData.Name);
					SetActiveGearCount(gearData.ActiveCount);
				}
				TryAddGearAchievement(gearTID);
				// The event carries the clamped level, not the requested one.
				GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_GEAR_ADDED, gearTID, addLevel);
			}
			else
			{
				// A gear already owned gains addLevel on top of its current level.
				Upgrade(gearTID, addLevel);
			}
		}

		public void Remove(int gearTID)
		{
			if (ContainsKey(gearTID))
			{
				MyGears.Remove(gearTID);
				GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_REMOVED, gearTID);
			}
		}

		/// <summary>
		/// Deletes the active gear from MyGears but leaves ActiveGear and ActiveGearCount set. Add
		/// follows it with UnregisterActive.
		/// </summary>
		public void RemoveActive()
		{
			if (ActiveGear != 0)
			{
				Remove(ActiveGear);
			}
		}

		public bool ContainsKey(int gearTID)
		{
			if (MyGears == null || MyGears.Count == 0)
			{
				return false;
			}
			return MyGears.ContainsKey(gearTID);
		}

		public XGear Find(int gearTID)
		{
			if (ContainsKey(gearTID))
			{
				return MyGears[gearTID];
			}
			return null;
		}

		public int GetCountWithGrade(GradeNames grade)
		{
			int num = 0;
			for (int i = 0; i < Keys.Length; i++)
			{
				if (JsonDataManager.FindGearDataClone(Keys[i]).Grade == grade)
				{
					num++;
				}
			}
			return num;
		}

		public GearNames[] FindGears(GradeNames grade, GearTypes gearType)
		{
			List<GearNames> list = new List<GearNames>();
			for (int i = 0; i < Keys.Length; i++)
			{
				GearData gearData = JsonDataManager.FindGearDataClone(Keys[i]);
				if (gearData.Type == gearType && gearData.Grade == grade)
				{
					list.Add(gearData.Name);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// True only for a gear not yet owned whose data MaxLevel is not negative. It changes
		/// nothing.
		/// </summary>
		public bool TryAdd(int gearTID)
		{
			if (MyGears.ContainsKey(gearTID))
			{
				return false;
			}
			if (JsonDataManager.FindGearDataClone(gearTID).MaxLevel < 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the data has no cap (MaxLevel 0 or less), the gear is not owned, or its level
		/// is below the cap. For example, MaxLevel 3 at level 3 gives false.
		/// </summary>
		public bool TryUpgrade(int gearTID)
		{
			GearData gearData = JsonDataManager.FindGearDataClone(gearTID);
			return gearData.MaxLevel <= 0 || !MyGears.ContainsKey(gearTID) || MyGears[gearTID].Level < gearData.MaxLevel;
		}

		public void Upgrade(int gearTID)
		{
			Upgrade(gearTID, 1);
		}

		/// <summary>
		/// A gear not owned is ignored. The summed level is clamped to a positive MaxLevel. If the
		/// clamped value equals the current level, as when the gear is already at its cap, no field
		/// changes and no event is sent.
		/// </summary>
		public void Upgrade(int gearTID, int addLevel)
		{
			if (!ContainsKey(gearTID))
			{
				return;
			}
			GearData gearData = JsonDataManager.FindGearDataClone(gearTID);
			int num = MyGears[gearTID].Level + addLevel;
			if (gearData.MaxLevel > 0)
			{
				num = Mathf.Min(num, gearData.MaxLevel);
			}
			if (MyGears[gearTID].Level != num)
			{
				MyGears[gearTID].Level = num;
				// Points ActiveGear at this gear again and resets the count to the data's
				// ActiveCount. Unlike Add, it does not remove another active gear first.
				if (gearData.Grade == GradeNames.Active)
				{
					RegisterActive(gearData.Name);
					SetActiveGearCount(gearData.ActiveCount);
				}
				GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_GEAR_LEVEL_UP, gearTID, MyGears[gearTID].Level);
			}
		}

		/// <summary>
		/// Drops the level by one. Reaching 0 removes the gear entirely, but ActiveGear is not
		/// cleared even if this was the active gear.
		/// </summary>
		public void Downgrade(int gearTID)
		{
			if (ContainsKey(gearTID))
			{
				MyGears[gearTID].Level--;
				if (MyGears[gearTID].Level < 1)
				{
					Remove(gearTID);
				}
			}
		}

		/// <summary>
		/// Overwrites ActiveGear without checking that the gear is owned, and leaves
		/// ActiveGearCount as it was.
		/// </summary>
		public void RegisterActive(int gearTID)
		{
			ActiveGear = gearTID;
			TryAddGearAchievement(gearTID);
			GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_ACTIVE_REGISTERED, gearTID);
		}

		public void UnregisterActive()
		{
			if (ActiveGear != 0)
			{
				ActiveGear = 0;
				ActiveGearCount = 0;
				GlobalEvent.Send(GlobalEventType.PLAYER_GEAR_ACTIVE_UNREGISTERED);
			}
		}

		/// <summary>
		/// With no active gear it only logs an error and leaves the count unchanged.
		/// </summary>
		public void SetActiveGearCount(int activeCoreCount)
		{
			if (ActiveGear != 0)
			{
				ActiveGearCount = activeCoreCount;
				return;
			}
			Log.Error("[GameData] 액티브 기어 개수를 설정할 수 없습니다. 설정된 액티브 기어가 없습니다.");
		}

		/// <summary>
		/// Every gear of this grade in the data must be owned, and CheckMaxLevel must pass on the
		/// data clone itself. A grade with no gears returns true.
		/// </summary>
		public bool ContainsAllGearsWithGrade(GradeNames gradeName)
		{
			GearData[] array = JsonDataManager.FindGearDataCloneWithGrade(gradeName);
			for (int i = 0; i < array.Length; i++)
			{
				if (!ContainsKey(array[i].TID))
				{
					return false;
				}
				if (!array[i].CheckMaxLevel())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The ID is stored in the history even when the achievement is not granted. Because this
		/// runs on every add and register, the achievement Add can be called again after all gears
		/// are held.
		/// </summary>
		private void TryAddGearAchievement(int gearTID)
		{
			if (!GearsHaveEverHad.Contains(gearTID))
			{
				GearsHaveEverHad.Add(gearTID);
			}

			int[] allGearTIDs = JsonDataManager.GetAllGearTIDs();
			for (int i = 0; i < allGearTIDs.Length; i++)
			{
				if (!GearsHaveEverHad.Contains(allGearTIDs[i]))
				{
					return;
				}
			}
			GameApp.data.achievements.Add(GameAchievements.GetAllGears_All_Gears);
		}

		public void SetDjangoGearListInJazzBar(GearNames[] gears)
		{
			DjangoGearListInJazzBar = new int[gears.Length];
			for (int i = 0; i < gears.Length; i++)
			{
				DjangoGearListInJazzBar[i] = BitConvert.Enum32ToInt(gears[i]);
			}
		}

		/// <summary>
		/// Returns null both when the list was never set or was cleared, and when it is empty.
		/// </summary>
		public GearNames[] GetDjangoGearListInJazzBar()
		{
			if (DjangoGearListInJazzBar == null)
			{
				return null;
			}
			if (DjangoGearListInJazzBar.Length == 0)
			{
				return null;
			}

			GearNames[] array = new GearNames[DjangoGearListInJazzBar.Length];
			for (int i = 0; i < DjangoGearListInJazzBar.Length; i++)
			{
				array[i] = BitConvert.IntToEnum32<GearNames>(DjangoGearListInJazzBar[i]);
			}

			return array;
		}

		public void ClearDjangoGearListInJazzBar()
		{
			DjangoGearListInJazzBar = null;
		}

		/// <summary>
		/// Empties the owned gears and the jazz bar list and clears the active gear. A null
		/// collection is recreated, and the contents of GearsHaveEverHad are kept.
		/// </summary>
		public void RemoveIngameData()
		{
			if (MyGears == null)
			{
				MyGears = new Dictionary<int, XGear>();
			}
			else
			{
				MyGears.Clear();
			}
			if (GearsHaveEverHad == null)
			{
				GearsHaveEverHad = new List<int>();
			}
			DjangoGearListInJazzBar = null;
			ActiveGear = 0;
			ActiveGearCount = 0;
		}

		public static GameDataGear CreateDefault()
		{
			return new GameDataGear
			{
				MyGears = new Dictionary<int, XGear>(),
				GearsHaveEverHad = new List<int>(),
				DjangoGearListInJazzBar = null,
				ActiveGear = 0,
				ActiveGearCount = 0
			};
		}
	}
}
