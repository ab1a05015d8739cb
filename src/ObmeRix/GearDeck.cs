/*
 * Picks random gear candidates from the full gear table after filtering them by name, type, grade
 * and level. Callers set GearType, GradeName and the ignore lists first, then call one of the Pick
 * methods. Each pick builds a Deck of names that pass CheckGearName, CheckGearGrade, CheckGearType
 * and CheckGearLevel, shuffles it, and reads from it. IgnoreGearNames is shared state that only
 * grows. Every pick adds the incompatible names of entries in GameApp.data.gear, and
 * PickCandidateNames also adds each name it returns, so later calls on the same instance exclude
 * them.
 */
using System;
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using Random = UnityEngine.Random;

namespace ObmeRix
{
	public class GearDeck
	{
		/// <summary>
		/// This is the required gear type. When it is zero, CheckGearType passes every type except
		/// those in IgnoreGearTypes.
		/// </summary>
		public GearTypes GearType;

		/// <summary>
		/// This is the required grade. None lets every grade through.
		/// </summary>
		public GradeNames GradeName;

		/// <summary>
		/// Names excluded from picks. AddIgnoreGearName keeps this list free of None and
		/// duplicates.
		/// </summary>
		public List<GearNames> IgnoreGearNames;

		public List<GearTypes> IgnoreGearTypes;

		/// <summary>
		/// Scratch field reused by lookups. It holds the last gear record fetched.
		/// </summary>
		private GearData _gearData;

		public GearDeck()
		{
			GearType = GearTypes.None;
			GradeName = GradeNames.None;
			IgnoreGearNames = new List<GearNames>();
			IgnoreGearTypes = new List<GearTypes>();
		}

		/// <summary>
		/// Converts a template id to its GearNames value and adds that gear to the ignore list.
		/// </summary>
		public void AddIgnoreGearName(int gearTID)
		{
			GearNames gearName = BitConvert.IntToEnum32<GearNames>(gearTID);
			AddIgnoreGearName(gearName);
		}

		/// <summary>
		/// None is never stored, and a name already present is not added a second time.
		/// </summary>
		public void AddIgnoreGearName(GearNames gearName)
		{
			if (gearName != GearNames.None && !IgnoreGearNames.Contains(gearName))
			{
				IgnoreGearNames.Add(gearName);
			}
		}

		/// <summary>
		/// Ignores the gear that the given gear lists as incompatible, not the given gear itself. A
		/// None incompatible entry is dropped by AddIgnoreGearName.
		/// </summary>
		public void AddIncompatibleGearName(int gearTID)
		{
			_gearData = JsonDataManager.FindGearDataClone(gearTID);
			AddIgnoreGearName(_gearData.Incompatible);
		}

		public void AddIgnoreGearType(GearTypes gearType)
		{
			if (!IgnoreGearTypes.Contains(gearType))
			{
				IgnoreGearTypes.Add(gearType);
			}
		}

		public void AddIgnoreGearTypes(GearTypes[] gearTypes)
		{
			for (int i = 0; i < gearTypes.Length; i++)
			{
				if (!IgnoreGearTypes.Contains(gearTypes[i]))
				{
					IgnoreGearTypes.Add(gearTypes[i]);
				}
			}
		}

		/// <summary>
		/// Walks every key in GameApp.data.gear and ignores whatever each entry lists as
		/// incompatible, so candidates exclude those names.
		/// </summary>
		private void AddIncompatibleGears()
		{
			for (int i = 0; i < GameApp.data.gear.Keys.Length; i++)
			{
				_gearData = JsonDataManager.FindGearDataClone(GameApp.data.gear.Keys[i]);
				if (_gearData.Incompatible != GearNames.None)
				{
					AddIgnoreGearName(_gearData.Incompatible);
				}
			}
		}

		private bool CheckGearName(GearNames gearName)
		{
			if (gearName == GearNames.None)
			{
				return false;
			}
			if (IgnoreGearNames.Contains(gearName))
			{
				return false;
			}
			return true;
		}

		private bool CheckGearType(GearNames gearName, GearTypes gearType)
		{
			// A zero GearType means there is no type requirement. Otherwise the type must match
			// exactly.
			if (GearType != 0)
			{
				if (GearType != gearType)
				{
					return false;
				}
				// For Risk gear, any name already present in GameApp.data.gear is rejected, so
				// Risk picks only offer gear not held there.
				if (GearType == GearTypes.Risk && GameApp.data.gear.ContainsKey(gearName))
				{
					return false;
				}
			}
			if (IgnoreGearTypes.Contains(gearType))
			{
				return false;
			}
			return true;
		}

		private bool CheckGearGrade(GradeNames gradeName)
		{
			if (GradeName != GradeNames.None && GradeName != gradeName)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rejects gear whose entry in GameApp.data.gear has reached MaxLevel. A MaxLevel of zero
		/// or less means there is no cap. Example: with MaxLevel 3, a held level of 3 fails and a
		/// level of 2 passes.
		/// </summary>
		private bool CheckGearLevel(GearNames gearName, int maxLevel)
		{
			if (maxLevel > 0)
			{
				XGear xGear = GameApp.data.gear.Find(gearName);
				if (xGear != null && xGear.Level >= maxLevel)
				{
					return false;
				}
			}
			return true;
		}

		public int PickCandidateTID()
		{
			return BitConvert.Enum32ToInt(PickCandidateName());
		}

		public int[] PickCandidateTIDs()
		{
			GearNames[] array = PickCandidateNames();
			return EnumConverter.ToInt(array);
		}

		/// <summary>
		/// Fills count slots. The one-element array is replaced by the out result.
		/// </summary>
		public int[] PickCandidateTIDs(int count)
		{
			GearNames[] gearNames = new GearNames[1];
			PickCandidateNames(count, out gearNames);
			return EnumConverter.ToInt(gearNames);
		}

		/// <summary>
		/// Returns one random name that passes the filters. Unlike PickCandidateNames, it does not
		/// add the result to the ignore list.
		/// </summary>
		public GearNames PickCandidateName()
		{
			Deck<GearNames> deck = new Deck<GearNames>();
			GearData[] allGearDataClone = JsonDataManager.GetAllGearDataClone();
			// This must run before the filter loop so that incompatible names are already ignored
			// when CheckGearName runs.
			AddIncompatibleGears();
			for (int i = 0; i < allGearDataClone.Length; i++)
			{
				if (CheckGearName(allGearDataClone[i].Name) && CheckGearGrade(allGearDataClone[i].Grade) && CheckGearType(allGearDataClone[i].Name, allGearDataClone[i].Type) && CheckGearLevel(allGearDataClone[i].Name, allGearDataClone[i].MaxLevel))
				{
					deck.Add(allGearDataClone[i].Name);
				}
			}
			deck.Shuffle();
			return deck.Get(0);
		}

		public GearNames[] PickCandidateNames()
		{
			Deck<GearNames> deck = new Deck<GearNames>();
			GearData[] allGearDataClone = JsonDataManager.GetAllGearDataClone();
			AddIncompatibleGears();
			for (int i = 0; i < allGearDataClone.Length; i++)
			{
				if (CheckGearName(allGearDataClone[i].Name) && CheckGearType(allGearDataClone[i].Name, allGearDataClone[i].Type) && CheckGearGrade(allGearDataClone[i].Grade) && CheckGearLevel(allGearDataClone[i].Name, allGearDataClone[i].MaxLevel))
				{
					// Repeats the level-cap test, this time with the gear looked up by TID instead
					// of by name.
					XGear xGear = GameApp.data.gear.Find(allGearDataClone[i].TID);
					if (xGear == null || allGearDataClone[i].MaxLevel <= 0 || xGear.Level < allGearDataClone[i].MaxLevel)
					{
						deck.Add(allGearDataClone[i].Name);
						// Ignoring each accepted name means a repeated call on this instance
						// cannot return it again.
						AddIgnoreGearName(allGearDataClone[i].Name);
					}
				}
			}
			deck.Shuffle();
			return deck.ToArray();
		}

		/// <summary>
		/// Pads with None when fewer candidates exist than requested. It returns true when at least
		/// one slot holds a real name. Example: count 3 with two candidates gives [first, second,
		/// None] and true; no candidates gives all None and false.
		/// </summary>
		public bool PickCandidateNames(int count, out GearNames[] result)
		{
			GearNames[] array = PickCandidateNames();
			bool result2 = false;
			result = new GearNames[count];
			for (int i = 0; i < count; i++)
			{
				if (array.Length > i)
				{
					result[i] = array[i];
					result2 = true;
				}
				else
				{
					result[i] = GearNames.None;
				}
			}
			return result2;
		}
	}
}
