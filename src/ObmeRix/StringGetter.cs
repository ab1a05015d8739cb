using Newtonsoft.Json;
using System.Text;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// Builds table keys as a fixed prefix plus an enum name, then looks them up. Int overloads
	/// convert the TID to the enum first, so the key uses the enum member name, not the number.
	/// </summary>
	public static class StringGetter
	{
		/// <summary>
		/// One builder is shared by every method. Each method clears it before use and finishes
		/// reading it before calling code that clears it again. Calls must not overlap, e.g. from
		/// another thread.
		/// </summary>
		private static StringBuilder stringBuilder = new StringBuilder();
		private const string kPortStateLockedStringKey = "Stageport_Locked";
		private const string kPortStateUnlockedStringKey = "Stageport_Unlocked";
		private const string kPortStateOperatingStringKey = "Stageport_Operating";
		private const string kPortStateOperatedStringKey = "Stageport_Operated";
		private const string kPortStateOperated2StringKey = "Stageport_Operated2";

		/// <summary>
		/// 호감도 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="npcName">NPC 이름</param>
		/// <returns></returns>
		public static string GetAffinityDesc(NpcNames npcName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Affinity_Desc_");
			stringBuilder.Append(npcName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		public static string GetAffinityValue(NpcNames npcName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Affinity_Value_");
			stringBuilder.Append(npcName.ToString());

			StringData data = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			// data is used without a null check, and values go through
			// ValueTypeEx.ToStringForDesc, not the abs/two-decimal path in StringEx.
			return StringEx.GetString(data.GetString(), ValueTypeEx.ToStringForDesc(values), data.Arguments);
		}

		private static string GetStringWithBuff(string format, BuffNames buffName, int level)
		{
			string[] array = BuffCalculator.CalculateValuesString(buffName, level);
			// The argument count comes from the buff's value list, not from the string's
			// Arguments, so the format must not use more indexes than the buff has values.
			return StringEx.GetString(format, array, array.Length);
		}

		/// <summary>
		/// 요리 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="cookingTID">요리 TID</param>
		/// <returns></returns>
		public static string GetCookingName(int cookingTID)
		{
			// The TID is turned into the enum, so the key is "Cooking_Name_" plus the enum name.
			return GetCookingName(BitConvert.IntToEnum32<CookingNames>(cookingTID));
		}

		/// <summary>
		/// 요리 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="cookingName">요리 이름</param>
		/// <returns></returns>
		public static string GetCookingName(CookingNames cookingName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Cooking_Name_");
			stringBuilder.Append(cookingName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 요리 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="cookingTID">요리 TID</param>
		/// <returns></returns>
		public static string GetCookingStory(int cookingTID)
		{
			return GetCookingStory(BitConvert.IntToEnum32<CookingNames>(cookingTID));
		}

		/// <summary>
		/// 요리 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="cookingName">요리 이름</param>
		/// <returns></returns>
		public static string GetCookingStory(CookingNames cookingName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Cooking_Story_");
			stringBuilder.Append(cookingName.ToString());

			string str = JsonDataManager.FindStringClone(stringBuilder.ToString());
			// A found story is quoted and colored. A missing one gives null here, while
			// GetGearStory gives "".
			if (string.IsNullOrEmpty(str) == false)
			{
				stringBuilder.Clear();
				stringBuilder.Append("<color=#00FFFF>'");
				stringBuilder.Append(str);
				stringBuilder.Append("'</color>");

				return stringBuilder.ToString();
			}

			return null;
		}

		public static string GetCookingDesc(BuffNames cookingBuffName, float value)
		{
			StringData stringData = JsonDataManager.FindStringDataClone(cookingBuffName.ToString());
			if (stringData == null)
			{
				return null;
			}

			// Only a single-argument string gets value. Any other count returns the raw text,
			// placeholders included.
			if (stringData.Arguments == 1)
			{
				// Formatted as is, with no absolute value or rounding, unlike StringEx
				// descriptions.
				return string.Format(stringData.GetString(), value);
			}
			else
			{
				return stringData.GetString();
			}
		}

		public static string GetCookingDesc(BuffNames cookingBuffName, float[] values)
		{
			StringData stringData = JsonDataManager.FindStringDataClone(cookingBuffName.ToString());
			// A null lookup result becomes "" inside StringEx.
			return StringEx.GetString(stringData, values);
		}

		/// <summary>
		/// 캐릭터 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">캐릭터 식별자</param>
		/// <returns></returns>
		public static string GetCharacterName(int tid)
		{
			return GetCharacterName(BitConvert.IntToEnum32<CharacterNames>(tid));
		}

		/// <summary>
		/// 캐릭터 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="characterName">캐릭터 이름</param>
		/// <returns></returns>
		public static string GetCharacterName(CharacterNames characterName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Character_Name_");
			stringBuilder.Append(characterName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 캐릭터 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="characterName">캐릭터 이름</param>
		/// <returns></returns>
		public static string GetCharacterColorName(CharacterNames characterName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Character_Name_Color_");
			stringBuilder.Append(characterName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 특성 종류 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">패시브 타입</param>
		/// <returns></returns>
		public static string GetTraitType(int tid)
		{
			return GetTraitType(BitConvert.IntToEnum32<CharacterTraitTypes>(tid));
		}

		/// <summary>
		/// 특성 종류 문자열을 반환합니다.
		/// </summary>
		/// <param name="passiveType">패시브 타입</param>
		/// <returns></returns>
		public static string GetTraitType(CharacterTraitTypes passiveType)
		{
			stringBuilder.Clear();
			stringBuilder.Append("CharacterTrait_Type_");
			stringBuilder.Append(passiveType.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 특성 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">패시브 식별자</param>
		/// <returns></returns>
		public static string GetTraitName(int tid)
		{
			return GetTraitName(BitConvert.IntToEnum32<TraitNames>(tid));
		}

		/// <summary>
		/// 특성 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="passiveName">패시브 이름</param>
		/// <returns></returns>
		public static string GetTraitName(TraitNames passiveName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("CharacterTrait_Name_");
			stringBuilder.Append(passiveName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return elementString;
		}

		/// <summary>
		/// 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">패시브 정보</param>
		/// <returns></returns>
		public static string GetTraitDesc(int tid, float[] values)
		{
			return GetTraitDesc(BitConvert.IntToEnum32<TraitNames>(tid), values);
		}

		/// <summary>
		/// 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="passiveName">패시브 이름</param>
		/// <returns></returns>
		public static string GetTraitDesc(TraitNames passiveName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("CharacterTrait_Desc_");
			stringBuilder.Append(passiveName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			return StringEx.GetString(stringData, values);
		}

		public static string GetSelectedTraitDesc(TraitNames passiveName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("CharacterTrait_Desc_Selected_");
			stringBuilder.Append(passiveName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			return StringEx.GetString(stringData, values);
		}

		/// <summary>
		/// 코어 타입 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreType">코어 타입</param>
		/// <returns></returns>
		public static string GetCoreType(int coreTypeTID)
		{
			return GetCoreType(BitConvert.IntToEnum32<CoreTypes>(coreTypeTID));
		}

		/// <summary>
		/// 코어 타입 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreType">코어 타입</param>
		/// <returns></returns>
		public static string GetCoreType(CoreTypes coreType)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Type_");
			stringBuilder.Append(coreType.ToString());

			string content = JsonDataManager.FindStringClone(stringBuilder.ToString());
			// A missing translation shows the enum name instead of an empty label.
			if (string.IsNullOrEmpty(content))
			{
				return coreType.ToString();
			}

			return content;
		}

		/// <summary>
		/// 코어 타입 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreType">코어 타입</param>
		/// <returns></returns>
		public static string GetCoreTypeDesc(int coreTypeTID)
		{
			return GetCoreTypeDesc(BitConvert.IntToEnum32<CoreTypes>(coreTypeTID));
		}

		/// <summary>
		/// 코어 타입 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreType">코어 타입</param>
		/// <returns></returns>
		public static string GetCoreTypeDesc(CoreTypes coreType)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Type_Desc_");
			stringBuilder.Append(coreType.ToString());

			string content = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(content))
			{
				// The description falls back to the bare type name too.
				return coreType.ToString();
			}

			return content;
		}

		/// <summary>
		/// 코어 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreTID">코어 식별자</param>
		/// <returns></returns>
		public static string GetCoreName(int coreTID)
		{
			return GetCoreName(BitConvert.IntToEnum32<CoreNames>(coreTID));
		}

		/// <summary>
		/// 코어 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreName">코어 이름</param>
		/// <returns></returns>
		public static string GetCoreName(CoreNames coreName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Name_");
			stringBuilder.Append(coreName.ToString());

			string content = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(content))
			{
				return coreName.ToString();
			}

			return content;
		}

		/// <summary>
		/// 코어 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreName">코어 이름</param>
		/// <returns></returns>
		public static string GetColorCoreName(CoreNames coreName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Name_");
			stringBuilder.Append(coreName.ToString());

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			// "#" is written before this value. In GetGradeName and GetColorWeaponName, the
			// ColorToHex result follows "color=" directly.
			string color = ColorEx.ToTextHex(coreName);

			stringBuilder.Clear();
			// Both branches produce "<color=#hex>[text]</color>". Only the text differs: the enum
			// name when no translation exists.
			if (string.IsNullOrEmpty(name))
			{
				stringBuilder.Append("<color=#");
				stringBuilder.Append(color);
				stringBuilder.Append(">[");
				stringBuilder.Append(coreName.ToString());
				stringBuilder.Append("]</color>");
				return stringBuilder.ToString();
			}
			else
			{
				stringBuilder.Append("<color=#");
				stringBuilder.Append(color);
				stringBuilder.Append(">[");
				stringBuilder.Append(name);
				stringBuilder.Append("]</color>");
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// 코어 공격 방식 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreTID">코어 공격 방식</param>
		/// <returns></returns>
		public static string GetCoreAttackMethod(int coreAttackMethod)
		{
			return GetCoreAttackMethod(BitConvert.IntToEnum32<CoreAttackMethods>(coreAttackMethod));
		}

		/// <summary>
		/// 코어 공격 방식 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreTID">코어 공격 방식</param>
		/// <returns></returns>
		public static string GetCoreAttackMethod(CoreAttackMethods coreAttackMethod)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_AttackMethod_");
			stringBuilder.Append(coreAttackMethod.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 코어 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreName">코어 이름</param>
		/// <param name="values">코어 스텟</param>
		/// <returns></returns>
		public static string GetCoreDesc(CoreNames coreName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Desc_");
			stringBuilder.Append(coreName.ToString());
			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			// A lookup miss is marked by an empty Key, so a core without this string gives null
			// rather than an empty format.
			if (stringData.IsVaild())
			{
				return StringEx.GetString(stringData, values);
			}
			return null;
		}

		/// <summary>
		/// 코어 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="coreTID">코어 식별자</param>
		/// <param name="values">코어 스텟</param>
		/// <returns></returns>
		public static string GetCoreDesc(int coreTID, float[] values)
		{
			return GetCoreDesc(BitConvert.IntToEnum32<CoreNames>(coreTID), values);
		}

		public static string GetCoreValue(CoreNames coreName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Value_");
			stringBuilder.Append(coreName.ToString());
			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			// Same miss rule as GetCoreDesc.
			if (stringData.IsVaild())
			{
				return StringEx.GetString(stringData, values);
			}
			return null;
		}

		/// <summary>
		/// 코어 식별자으로 값 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">코어 식별자</param>
		/// <param name="values">버프 스텟</param>
		/// <returns></returns>
		public static string GetCoreValue(int coreTID, float[] values)
		{
			return GetCoreValue(BitConvert.IntToEnum32<CoreNames>(coreTID), values);
		}

		/// <summary>
		/// 코어을 선택 했을 경우 (강력한 스킬(코어)을 사용합니다.) => (다음 버프 (금지된 선물))
		/// </summary>
		/// <param name="coreName">코어 이름</param>
		/// <param name="values">코어 스텟</param>
		/// <returns></returns>
		public static string GetCoreSelectedValue(CoreNames coreName, float[] values, float[] newValues)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Core_Value_Selected_");
			stringBuilder.Append(coreName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			if (stringData.IsVaild())
			{
				// Current stats take the first indexes, then the new stats follow.
				return StringEx.GetString(stringData, values, newValues);
			}
			return null;
		}

		/// <summary>
		/// 버프(코어) 선택 했을 경우 
		/// </summary>
		/// <param name="buffTID">버프 식별자</param>
		/// <param name="values">버프 스텟</param>
		/// <returns></returns>
		public static string GetCoreSelectedValue(int coreTID, float[] values, float[] newValues)
		{
			return GetCoreSelectedValue(BitConvert.IntToEnum32<CoreNames>(coreTID), values, newValues);
		}

		/// <summary>
		/// 첨병 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="droneTID">첨병 식별자</param>
		/// <returns></returns>
		public static string GetDroneName(int droneTID)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Drone_Name_");
			// Drone TIDs are read as CharacterNames, so drone keys use character enum names.
			stringBuilder.Append(BitConvert.IntToEnum32<CharacterNames>(droneTID).ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 첨병 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="droneName">첨병 이름</param>
		/// <returns></returns>
		public static string GetDroneName(CharacterNames droneName)
		{
			// Converted to int and back, so both overloads build the same key.
			return GetDroneName(BitConvert.Enum32ToInt<CharacterNames>(droneName));
		}

		/// <summary>
		/// 첨병 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="droneTID">첨병 식별자</param>
		/// <param name="level">첨병 레벨</param>
		/// <returns></returns>
		public static string GetDroneDesc(int droneTID, int level = 1)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Drone_Desc_");
			stringBuilder.Append(BitConvert.IntToEnum32<CharacterNames>(droneTID).ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			if (stringData == null)
			{
				return null;
			}

			// Strings without arguments skip the drone data lookup. The others take their
			// arguments from the drone's buff at level.
			if (stringData.Arguments == 0)
			{
				return stringData.GetString();
			}
			else
			{
				DroneData droneData = JsonDataManager.FindDroneDataClone(droneTID);
				return GetStringWithBuff(stringData.GetString(), droneData.Buff, level);
			}
		}

		/// <summary>
		/// 첨병 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="droneName">첨병 이름</param>
		/// <returns></returns>
		public static string GetDroneDesc(CharacterNames droneName)
		{
			return GetDroneDesc(BitConvert.Enum32ToInt<CharacterNames>(droneName));
		}

		/// <summary>
		/// 장비 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearTID">장비 식별자</param>
		/// <returns></returns>
		public static string GetGearName(int gearTID)
		{
			return GetGearName(BitConvert.IntToEnum32<GearNames>(gearTID));
		}

		/// <summary>
		/// 장비 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearName">장비 이름</param>
		/// <returns></returns>
		public static string GetGearName(GearNames gearName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Name_");
			stringBuilder.Append(gearName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 장비 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearName">장비 식별자</param>
		/// <returns></returns>
		public static string GetGearDesc(GearNames gearName)
		{
			XGear gear;
			float[] values;
			// An owned gear is described at its level. An unowned one is described at level 1.
			if (GameApp.data.gear.ContainsKey(gearName))
			{
				gear = GameApp.data.gear.Find(gearName);
				values = gearName.GetValuesForString(gear.Level);
				return GetGearDescString(gearName, values);
			}
			else
			{
				values = gearName.GetValuesForString(1);
				return GetGearDescString(gearName, values);
			}
		}

		public static string GetGearSelectedDescWithLevel(GearNames gearName, int level)
		{
			float[] values = gearName.GetValuesForString(level);

			// An owned gear compares its own level's values against those at level. An unowned one
			// just shows level's values.
			if (GameApp.data.gear.ContainsKey(gearName))
			{
				XGear gear = GameApp.data.gear.Find(gearName);
				float[] myValues = GearEx.GetValuesForString(gearName, gear.Level);
				return GetGearSelectedDescString(gearName, myValues, values);
			}
			else
			{
				return GetGearDescString(gearName, values);
			}
		}

		public static string GetGearSelectedDesc(GearNames gearName, int addLevel = 1)
		{
			GearData data = JsonDataManager.FindGearDataClone(gearName);
			if (GameApp.data.gear.ContainsKey(data.Name))
			{
				XGear gear = GameApp.data.gear.Find(data.Name);
				float[] myValues = gearName.GetValuesForString(gear.Level);
				// Level 0 and max level show a plain description with no comparison.
				if (gear.Level == 0)
				{
					return GetGearDescString(data.Name, myValues);
				}
				else if (gear.Level >= data.MaxLevel)
				{
					return GetGearDescString(data.Name, myValues);
				}
				else
				{
					// The next level is capped at MaxLevel. Level 3, add 1, max 5 compares 3 with
					// 4; level 4, add 2, max 5 compares 4 with 5.
					float[] values = data.Name.GetValuesForString(Mathf.Min(gear.Level + addLevel, data.MaxLevel));
					return GetGearSelectedDescString(data.Name, myValues, values);
				}
			}
			else
			{
				// An unowned gear shows the values at addLevel (default 1) as its first level.
				float[] values = data.Name.GetValuesForString(addLevel);
				return GetGearDescString(data.Name, values);
			}
		}

		/// <summary>
		/// 장비 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearTID">장비 식별자</param>
		/// <returns></returns>
		public static string GetGearDesc(int gearTID, int gearLevel)
		{
			GearData data = JsonDataManager.FindGearDataClone(gearTID);
			float[] values = data.Name.GetValuesForString(gearLevel);
			return GetGearDescString(data.Name, values);
		}

		public static string GetGearDescString(GearNames gearName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Desc_");
			stringBuilder.Append(gearName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			return StringEx.GetString(stringData, values);
		}

		public static string GetGearSelectedDescString(GearNames gearName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Desc_Selected_");
			stringBuilder.Append(gearName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			// Uses the Selected key but fills only the given values, so later indexes receive "".
			return StringEx.GetString(stringData, values);
		}

		public static string GetGearSelectedDescString(GearNames gearName, float[] values, float[] newValues)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Desc_Selected_");
			stringBuilder.Append(gearName.ToString());

			StringData stringData = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			return StringEx.GetString(stringData, values, newValues);
		}

		/// <summary>
		/// 위험 보상 장비 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearName">장비 이름</param>
		/// <returns></returns>
		public static string[] GetRiskGearDesc(GearNames gearName, float[] values)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Risk_Desc1_");
			stringBuilder.Append(gearName.ToString());
			// Both lines are filled from the same values.
			string text1 = StringEx.GetString(JsonDataManager.FindStringDataClone(stringBuilder.ToString()), values);

			stringBuilder.Clear();
			stringBuilder.Append("Gear_Risk_Desc2_");
			stringBuilder.Append(gearName.ToString());
			string text2 = StringEx.GetString(JsonDataManager.FindStringDataClone(stringBuilder.ToString()), values);

			string[] texts = new string[] { text1, text2 };
			return texts;
		}

		/// <summary>
		/// 장비 스토리 문자열을 반환합니다.
		/// </summary>
		/// <param name="gearName">장비 식별자</param>
		/// <returns></returns>
		public static string GetGearStory(GearNames gearName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Gear_Story_");
			stringBuilder.Append(gearName.ToString());

			string content = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(content))
			{
				// A missing story gives "" so callers can append it directly.
				return "";
			}

			stringBuilder.Clear();
			stringBuilder.Append("<color=#00FFFF>'");
			stringBuilder.Append(content);
			stringBuilder.Append("'</color>");

			return stringBuilder.ToString();
		}

		/// <summary>
		/// 등급 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="gradeTID">등급 식별자</param>
		/// <returns></returns>
		public static string GetGradeName(int gradeTID)
		{
			return GetGradeName(BitConvert.IntToEnum32<GradeNames>(gradeTID));
		}

		public static string GetGradeName(GradeNames grade)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Grade_");
			stringBuilder.Append(grade.ToString());

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());

			ColorData colorData = null;
			// Each known grade has its own text color. Any other grade is wrapped in white without
			// a color lookup.
			switch (grade)
			{
				case GradeNames.Normal:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextNormal);
					break;
				case GradeNames.Rare:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextRare);
					break;
				case GradeNames.Epic:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextEpic);
					break;
				case GradeNames.Legendary:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextLegendary);
					break;
				case GradeNames.Hero:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextHero);
					break;
				case GradeNames.Active:
					colorData = JsonDataManager.FindColorDataClone(ColorNames.TextActive);
					break;
				default:
					stringBuilder.Clear();
					stringBuilder.Append("<color=white>");
					stringBuilder.Append(name);
					stringBuilder.Append("</color>");
					return stringBuilder.ToString();
			}

			// Without color data, the name is returned uncolored.
			if (colorData != null)
			{
				stringBuilder.Clear();
				stringBuilder.Append("<color=");
				// The ColorToHex result goes straight after "color=", so it must carry its own "#"
				// if the markup needs one.
				stringBuilder.Append(ColorEx.ColorToHex(colorData.Color));
				stringBuilder.Append(">");
				stringBuilder.Append(name);
				stringBuilder.Append("</color>");

				return stringBuilder.ToString();
			}
			else
			{
				return name;
			}
		}

		/// <summary>
		/// 최대 레벨 문자열을 반환합니다.
		/// </summary>
		/// <returns></returns>
		public static string GetLevelMax()
		{
			// "MAX" takes the place of the number in the colored level format.
			return string.Format(JsonDataManager.FindStringClone("LevelColorFormat"), "MAX");
		}

		/// <summary>
		/// 레벨 문자열을 반환합니다.
		/// </summary>
		/// <param name="level">레벨</param>
		/// <returns></returns>
		public static string GetLevel(int level)
		{
			return string.Format(JsonDataManager.FindStringClone("LevelFormat"), level);
		}

		public static string GetColorLevel(int level)
		{
			return string.Format(JsonDataManager.FindStringClone("LevelColorFormat"), level);
		}

		public static string GetSelectLevel(int level)
		{
			return string.Format(JsonDataManager.FindStringClone("LevelFormat"), ColorStringEx.ToSelectString(level));
		}

		public static string GetLevelNext(int level)
		{
			// The format gets the current and next level: 3 gives 3 and 4.
			return string.Format(JsonDataManager.FindStringClone("LevelUpFormat"), level, level + 1);
		}

		public static string ToLowerString(this CharacterNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this WeaponNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this EnhanceNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this HitmarkNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this ProjectileNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this BuffNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this CoreNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this GearNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this CoreTypes name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this RiskTraitNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this GradeNames name)
		{
			return name.ToString().ToLower();
		}

		public static string ToLowerString(this WeaponPassiveNames name)
		{
			return name.ToString().ToLower();
		}

		/// <summary>
		/// 위험 보상 특성 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">특성 식별자</param>
		/// <returns></returns>
		public static string GetRiskTraitName(int tid)
		{
			return GetRiskTraitName(BitConvert.IntToEnum32<RiskTraitNames>(tid));
		}

		/// <summary>
		/// 위험 보상 특성 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="riskTraitName">특성 이름</param>
		/// <returns></returns>
		public static string GetRiskTraitName(RiskTraitNames riskTraitName)
		{
			// None returns null without a lookup, because no string exists for it.
			if (riskTraitName == RiskTraitNames.None)
			{
				return null;
			}

			stringBuilder.Clear();
			stringBuilder.Append("RiskTrait_Name_");
			stringBuilder.Append(riskTraitName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return elementString;
		}

		/// <summary>
		/// 위험 보상 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">특성 식별자</param>
		/// <param name="level">특성 레벨</param>
		/// <returns></returns>
		public static string GetRiskTraitDesc(int tid, int level)
		{
			return GetRiskTraitDesc(BitConvert.IntToEnum32<RiskTraitNames>(tid), level);
		}

		/// <summary>
		/// 위험 보상 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="riskTraitName">특성 이름</param>
		/// <param name="level">특성 레벨</param>
		/// <returns></returns>
		public static string GetRiskTraitDesc(RiskTraitNames riskTraitName, int level)
		{
			if (riskTraitName == RiskTraitNames.None)
			{
				return null;
			}

			stringBuilder.Clear();
			stringBuilder.Append("RiskTrait_Desc_");
			stringBuilder.Append(riskTraitName.ToString());

			StringData rule = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			// The values come from the given level.
			float[] values = riskTraitName.GetValuesForString(level);

			return StringEx.GetString(rule, values);
		}

		/// <summary>
		/// 선택된 위험 보상 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="tid">특성 식별자</param>
		/// <param name="level">특성 레벨</param>
		/// <returns></returns>
		public static string GetRiskTraitSelectedDesc(int tid, int level)
		{
			return GetRiskTraitSelectedDesc(BitConvert.IntToEnum32<RiskTraitNames>(tid), level);
		}

		/// <summary>
		/// 선택된 위험 보상 특성 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="riskTraitName">특성 이름</param>
		/// <param name="level">특성 레벨</param>
		/// <returns></returns>
		public static string GetRiskTraitSelectedDesc(RiskTraitNames riskTraitName, int level)
		{
			if (riskTraitName == RiskTraitNames.None)
			{
				return null;
			}

			stringBuilder.Clear();
			stringBuilder.Append("RiskTrait_Desc_Selected_");
			stringBuilder.Append(riskTraitName.ToString());

			StringData rule = JsonDataManager.FindStringDataClone(stringBuilder.ToString());
			float[] values = riskTraitName.GetValuesForString(level);

			// Selected text here uses only the current level's values; nothing is appended for a
			// next level.
			return StringEx.GetString(rule, values);
		}

		/// <summary>
		/// 스테이지 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="statTID">스테이지 식별자</param>
		/// <returns></returns>
		public static string GetStageName(int statTID)
		{
			return GetStageName(BitConvert.IntToEnum32<StageNames>(statTID));
		}

		/// <summary>
		/// 스테이지 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="statName">스테이지 이름</param>
		/// <returns></returns>
		public static string GetStageName(StageNames statName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Stage_Name_");
			stringBuilder.Append(statName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return elementString;
		}

		public static string GetStageState(StageNames stageName, int count)
		{
			// Always the locked-port text, with count as {0}.
			return string.Format(JsonDataManager.FindStringClone(kPortStateLockedStringKey), count);
		}

		public static string GetDifficultyDesc(BuffNames buffName, int level)
		{
			// Level 0 uses the "<buff>_Default" string, which has no values. Higher levels fill in
			// the buff stats at that level.
			if (level == 0)
			{
				return JsonDataManager.FindStringClone(string.Format("{0}_Default", buffName.ToString()));
			}

			float[] values = BuffEx.GetBuffStatValues(buffName, 1, level);
			StringData stringData = JsonDataManager.FindStringDataClone(buffName.ToString());
			return StringEx.GetString(stringData, values);
		}

		/// <summary>
		/// 능력치 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="statTID">능력치 식별자</param>
		/// <returns></returns>
		public static string GetStatName(int statTID)
		{
			return GetStatName(BitConvert.IntToEnum32<StatNames>(statTID));
		}

		/// <summary>
		/// 능력치 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="statName">능력치 이름</param>
		/// <returns></returns>
		public static string GetStatName(StatNames statName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Stat_Name_");
			stringBuilder.Append(statName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(elementString))
			{
				// A missing name shows the key itself, e.g. "Stat_Name_" plus the enum name, which
				// makes the gap visible.
				return stringBuilder.ToString();
			}

			return elementString;
		}

		public static string GetStatNameWithKey(StatNames statName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Stat_Name_");
			stringBuilder.Append(statName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(elementString))
			{
				return stringBuilder.ToString();
			}

			// A found name is shown as "name (EnumName)".
			stringBuilder.Clear();
			stringBuilder.Append(elementString);
			stringBuilder.Append(" (");
			stringBuilder.Append(statName.ToString());
			stringBuilder.Append(")");

			return stringBuilder.ToString();
		}

		public static string GetStatBuffNotice(StatNames statName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Stat_Apply_Buff_");
			stringBuilder.Append(statName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return elementString;
		}

		public static string GetStatDebuffNotice(StatNames statName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Stat_Apply_Debuff_");
			stringBuilder.Append(statName.ToString());

			string elementString = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return elementString;
		}

		/// <summary>
		/// 상태 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="buffName">버프 이름</param>
		/// <returns></returns>
		public static string GetStateName(BuffNames buffName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("State_Name_");
			stringBuilder.Append(buffName.ToString());

			string stateName = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return stateName;
		}

		/// <summary>
		/// 상태 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="stateName">상태 이름</param>
		/// <returns></returns>
		public static string GetStateName(StateNames stateName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("State_Name_");
			stringBuilder.Append(stateName.ToString());

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return name;
		}

		public static string GetStateName(string content)
		{
			stringBuilder.Clear();
			stringBuilder.Append("State_Name_");
			stringBuilder.Append(content);

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return name;
		}

		/// <summary>
		/// Extension on string. A null speakerName appends nothing, so the key becomes just
		/// "Speaker_Name_".
		/// </summary>
		public static string GetSpeakerName(this string speakerName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Speaker_Name_");
			stringBuilder.Append(speakerName);

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return name;
		}

		/// <summary>
		/// 무기 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponName(int weaponTID)
		{
			return GetWeaponName(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponName(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Name_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		public static string GetColorWeaponName(int weaponTID)
		{
			return GetColorWeaponName(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		public static string GetColorWeaponName(WeaponNames weaponName)
		{
			// Uses string.Format for the key rather than the shared builder. A missing name gives
			// "" and no color markup.
			string name = JsonDataManager.FindStringClone(string.Format("Weapon_Name_{0}", weaponName.ToString()));
			if (string.IsNullOrEmpty(name) == false)
			{
				var color = ColorEx.ColorToHex(ColorEx.ToTextColor(weaponName));
				return string.Format("<color={0}>{1}</color>", color, name);
			}
			return "";
		}

		/// <summary>
		/// 무기 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponDesc(int weaponTID)
		{
			return GetWeaponDesc(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponDesc(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Desc_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 무기 충전 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponCharge(int weaponTID)
		{
			return GetWeaponCharge(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 충전 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponCharge(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Charge_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 무기 상세설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponDetails(int weaponTID)
		{
			return GetWeaponDetails(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 스킬 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponSkill(int weaponTID)
		{
			return GetWeaponSkill(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 스킬 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponSkill(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Skill_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		public static string GetWeaponDash()
		{
			// The one dash text shared by all weapons. The overloads below look up a text for each
			// weapon.
			return JsonDataManager.FindStringClone("Weapon_Dash_Common");
		}

		/// <summary>
		/// 무기 대시 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponTID">무기 식별자</param>
		/// <returns></returns>
		public static string GetWeaponDash(int weaponTID)
		{
			return GetWeaponDash(BitConvert.IntToEnum32<WeaponNames>(weaponTID));
		}

		/// <summary>
		/// 무기 대시 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponDash(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Dash_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 보조 무기 문자열을 반환합니다.
		/// </summary>
		/// <param name="characterTID">캐릭터 식별자</param>
		/// <returns></returns>
		public static string GetSubWeapon(int characterTID)
		{
			return GetSubWeapon(BitConvert.IntToEnum32<CharacterNames>(characterTID));
		}

		/// <summary>
		/// 보조 무기 문자열을 반환합니다.
		/// </summary>
		/// <param name="characterName">캐릭터 이름</param>
		/// <returns></returns>
		public static string GetSubWeapon(CharacterNames characterName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_SubWeapon_");
			stringBuilder.Append(characterName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 무기 상세설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponName">무기 이름</param>
		/// <returns></returns>
		public static string GetWeaponDetails(WeaponNames weaponName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Weapon_Details_");
			stringBuilder.Append(weaponName.ToString());

			return JsonDataManager.FindStringClone(stringBuilder.ToString());
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetEnhanceName(int enhanceTID)
		{
			return GetEnhanceName(BitConvert.IntToEnum32<EnhanceNames>(enhanceTID));
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetEnhanceName(EnhanceNames enhanceName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("WeaponEnhance_Name_");
			stringBuilder.Append(enhanceName.ToString());

			string name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (string.IsNullOrEmpty(name))
			{
				// A missing translation shows the enum name.
				return enhanceName.ToString();
			}

			return name;
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetEnhanceDesc(int enhanceTID)
		{
			// Without a level, level 1 is described.
			return GetEnhanceDesc(enhanceTID, 1);
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetEnhanceDesc(EnhanceNames enhanceName)
		{
			return GetEnhanceDesc(enhanceName, 1);
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceTID">무기 강화 식별자</param>
		/// <param name="level">무기 강화 레벨</param>
		/// <returns></returns>
		public static string GetEnhanceDesc(int enhanceTID, int level)
		{
			return GetEnhanceDesc(BitConvert.IntToEnum32<EnhanceNames>(enhanceTID), level);
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="enhanceName">무기 강화 이름</param>
		/// <param name="level">무기 강화 레벨</param>
		/// <returns></returns>
		public static string GetEnhanceDesc(EnhanceNames enhanceName, int level)
		{
			// The values are read before the builder is cleared, so the key is built last.
			float[] values = enhanceName.GetValuesForString(level);

			stringBuilder.Clear();
			stringBuilder.Append("WeaponEnhance_Desc_");
			stringBuilder.Append(enhanceName.ToString());

			return GetEnhanceDesc(stringBuilder.ToString(), values);
		}

		private static string GetEnhanceDesc(string stringKey, float[] values)
		{
			StringData stringData = JsonDataManager.FindStringDataClone(stringKey);
			return StringEx.GetString(stringData, values);
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetWeaponPassiveName(int weaponPassiveTID)
		{
			return GetWeaponPassiveName(BitConvert.IntToEnum32<WeaponPassiveNames>(weaponPassiveTID));
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetWeaponPassiveName(WeaponPassiveNames weaponPassiveName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("WeaponPassive_Name_");
			stringBuilder.Append(weaponPassiveName.ToString());

			var name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return name;
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetWeaponPassiveName(int weaponPassiveTID, int level)
		{
			return GetWeaponPassiveName(BitConvert.IntToEnum32<WeaponPassiveNames>(weaponPassiveTID), level);
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetWeaponPassiveName(WeaponPassiveNames weaponPassiveName, int level)
		{
			stringBuilder.Clear();
			stringBuilder.Append("WeaponPassive_Name_");
			stringBuilder.Append(weaponPassiveName.ToString());

			var name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			// A level above 0 adds the colored level. Otherwise only the name is shown.
			if (level > 0)
			{
				var levelStr = GetColorLevel(level);
				return string.Format("{0} {1}", name, levelStr);
			}

			return name;
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetWeaponPassiveNameWithSelect(int weaponPassiveTID, int level)
		{
			return GetWeaponPassiveNameWithSelect(BitConvert.IntToEnum32<WeaponPassiveNames>(weaponPassiveTID), level);
		}

		/// <summary>
		/// 무기 강화 이름 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetWeaponPassiveNameWithSelect(WeaponPassiveNames weaponPassiveName, int level)
		{
			stringBuilder.Clear();
			stringBuilder.Append("WeaponPassive_Name_");
			stringBuilder.Append(weaponPassiveName.ToString());

			var name = JsonDataManager.FindStringClone(stringBuilder.ToString());
			if (level > 0)
			{
				// Adds "level to level+1" through LevelUpFormat, for a pick that raises the level.
				var levelStr = GetLevelNext(level);
				return string.Format("{0} {1}", name, levelStr);
			}

			return name;
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveTID">무기 강화 식별자</param>
		/// <returns></returns>
		public static string GetWeaponPassiveDesc(int weaponPassiveTID, int level)
		{
			return GetWeaponPassiveDesc(BitConvert.IntToEnum32<WeaponPassiveNames>(weaponPassiveTID), level);
		}

		/// <summary>
		/// 무기 강화 설명 문자열을 반환합니다.
		/// </summary>
		/// <param name="weaponPassiveName">무기 강화 이름</param>
		/// <returns></returns>
		public static string GetWeaponPassiveDesc(WeaponPassiveNames weaponPassiveName, int level)
		{
			float[] values = weaponPassiveName.GetValuesForString(level);

			stringBuilder.Clear();
			stringBuilder.Append("WeaponPassive_Desc_");
			stringBuilder.Append(weaponPassiveName.ToString());
			return GetWeaponPassiveDesc(stringBuilder.ToString(), values);
		}

		public static string GetWeaponPassiveDescWithSelected(int weaponPassiveTID, int level)
		{
			return GetWeaponPassiveDescWithSelected(BitConvert.IntToEnum32<WeaponPassiveNames>(weaponPassiveTID), level);
		}

		public static string GetWeaponPassiveDescWithSelected(WeaponPassiveNames weaponPassiveName, int level)
		{
			float[] values = weaponPassiveName.GetValuesForString(level);
			// The current level fills the low indexes, then level + 1 follows, e.g. level 2 shows
			// values for 2 then 3.
			float[] values1 = weaponPassiveName.GetValuesForString(level + 1);

			// The key is built with string.Format, so the shared builder is not touched here.
			string key = string.Format("WeaponPassive_Desc_Selected_{0}", weaponPassiveName.ToString());
			return StringEx.GetString(JsonDataManager.FindStringDataClone(key), values, values1);
		}

		private static string GetWeaponPassiveDesc(string stringKey, float[] values)
		{
			StringData stringData = JsonDataManager.FindStringDataClone(stringKey);
			return StringEx.GetString(stringData, values);
		}

		public static string GetWarningText(WarningTypes WarningStringName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Warning_");
			stringBuilder.Append(WarningStringName.ToString());

			var stringTable = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return stringTable;
		}

		public static string GetCommandName(CommandNames commandName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Command_");
			stringBuilder.Append(commandName.ToString());

			var stringTable = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return stringTable;
		}

		public static string GetPassiveName(PassiveNames passiveName)
		{
			stringBuilder.Clear();
			stringBuilder.Append("Passive_Name_");
			stringBuilder.Append(passiveName.ToString());

			var stringTable = JsonDataManager.FindStringClone(stringBuilder.ToString());
			return stringTable;
		}
	}
}
