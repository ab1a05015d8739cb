/*
 * Converts between enums, integer TIDs and strings. Enum-to-int and int-to-enum conversions go
 * through BitConvert. The TID helpers build and split IDs by decimal place, so a weapon ID is a
 * character ID with one more digit, and passive and enhance IDs append two or three digits to a
 * weapon ID. The string parsers wrap Enum.TryParse, log the failing string, and return the enum's
 * None value. Callers can therefore test for None instead of catching exceptions.
 */
using UnityEngine;

namespace ObmeRix
{
    public static class EnumConverter
    {
        public static int ToInt<TEnum>(this TEnum enumName) where TEnum : struct
        {
            return BitConvert.Enum32ToInt(enumName);
        }

        /// <summary>
        /// Builds a new array of the same length in which each element is converted by its own
        /// position, so order is preserved.
        /// </summary>
        public static int[] ToInt<TEnum>(this TEnum[] enumNames) where TEnum : struct
        {
            int[] idArray = new int[enumNames.Length];

            for (int i = 0; i < enumNames.Length; ++i)
            {
                idArray[i] = BitConvert.Enum32ToInt(enumNames[i]);
            }
            return idArray;
        }

        public static EnhanceNames ToEnhance(this int tid)
        {
            return BitConvert.IntToEnum32<EnhanceNames>(tid);
        }

        /// <summary>
        /// Same element-by-element mapping as ToInt on arrays, running in the opposite direction.
        /// </summary>
        public static EnhanceNames[] ToEnhances(this int[] tids)
        {
            EnhanceNames[] nameArray = new EnhanceNames[tids.Length];

            for (int i = 0; i < tids.Length; ++i)
            {
                nameArray[i] = tids[i].ToEnhance();
            }
            return nameArray;
        }

        public static BuffNames ToBuff(this int tid)
        {
            return BitConvert.IntToEnum32<BuffNames>(tid);
        }

        public static BuffNames[] ToBuffs(this int[] tids)
        {
            BuffNames[] nameArray = new BuffNames[tids.Length];
            for (int i = 0; i < tids.Length; ++i)
            {
                nameArray[i] = tids[i].ToBuff();
            }
            return nameArray;
        }

        /// <summary>
        /// Overload for lists. It sizes the result from Count and reads by index, so the output
        /// order matches the list.
        /// </summary>
        public static BuffNames[] ToBuffs(this System.Collections.Generic.IList<int> tids)
        {
            BuffNames[] nameArray = new BuffNames[tids.Count];

            for (int i = 0; i < tids.Count; ++i)
            {
                nameArray[i] = tids[i].ToBuff();
            }
            return nameArray;
        }

        /// <summary>
        /// The weapon ID appends one decimal digit to the character ID. For example, character 301
        /// with index 2 gives weapon 3012.
        /// </summary>
        public static int CharacterToWeapon(int characterTID, int index)
        {
            return characterTID * 10 + index;
        }

        /// <summary>
        /// Undoes ToWeaponPassive by integer division. For example, ToWeaponPassive(3012, 5) gives
        /// 301205, and 301205 / 100 gives 3012. This holds only while the index stays within 0 to
        /// 99.
        /// </summary>
        public static int PassiveToWeapon(this int weaponPassiveTID)
        {
            return weaponPassiveTID / 100;
        }

        /// <summary>
        /// Undoes ToWeaponEnhance. For example, ToWeaponEnhance(3012, 2, 7) gives 3012207, and
        /// 3012207 / 1000 gives 3012. Recovery needs index * 100 + level to stay below 1000.
        /// </summary>
        public static int EnhanceToWeapon(this int weaponEnhnaceTID)
        {
            return weaponEnhnaceTID / 1000;
        }

        public static CharacterNames EliteToMonster(this CharacterNames characterName)
        {
            return EliteToMonster((int)characterName);
        }

        /// <summary>
        /// Elite IDs sit exactly 1000 above their base monster, so 3005 maps back to 2005.
        /// MonsterToElite applies the opposite offset.
        /// </summary>
        public static CharacterNames EliteToMonster(this int eliteMonsterTID)
        {
            return BitConvert.IntToEnum32<CharacterNames>(eliteMonsterTID - 1000);
        }

        public static CharacterNames MonsterToElite(this CharacterNames characterName)
        {
            return MonsterToElite((int)characterName);
        }

        public static CharacterNames MonsterToElite(this int monsterTID)
        {
            return BitConvert.IntToEnum32<CharacterNames>(monsterTID + 1000);
        }

        public static int ToWeaponPassive(int weaponTID, int index)
        {
            return weaponTID * 100 + index;
        }

        /// <summary>
        /// Packs three fields into one number: the weapon takes the thousands and above, the index
        /// the hundreds, and the level the last two digits. For example, weapon 3012, index 2,
        /// level 7 gives 3012207.
        /// </summary>
        public static int ToWeaponEnhance(int weaponTID, int index, int level)
        {
            return weaponTID * 1000 + index * 100 + level;
        }

        /// <summary>
        /// Enum.TryParse also accepts numeric strings, so in this and the similar parsers below,
        /// "5" yields the value 5 whether or not a member defines it. Any other failure logs the
        /// string and returns None.
        /// </summary>
        public static BuffNames ConvertToBuff(this string nameString)
        {
            BuffNames buffName = BuffNames.None;
            if (System.Enum.TryParse(nameString, out buffName))
            {
                return buffName;
            }
            Log.Error("버프 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return BuffNames.None;
        }

        public static HitmarkNames ConvertToHitmark(this string nameString)
        {
            HitmarkNames hitmarkName = HitmarkNames.None;
            if (System.Enum.TryParse(nameString, out hitmarkName))
            {
                return hitmarkName;
            }
            Log.Error("히트마크 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return HitmarkNames.None;
        }

        public static WeaponNames ConvertToWeapon(this string nameString)
        {
            WeaponNames weaponName = WeaponNames.None;
            if (System.Enum.TryParse(nameString, out weaponName))
            {
                return weaponName;
            }
            Log.Error("무기 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return WeaponNames.None;
        }

        public static CharacterNames ConvertToCharacter(this string nameString)
        {
            CharacterNames characterName = CharacterNames.None;
            int characterTID = 0;
            // Strings that parse as an integer are rejected before the enum parse. Enum.TryParse
            // would otherwise accept them as a raw number. Only member names get through; numeric
            // strings and unknown names both log and return None.
            if (!int.TryParse(nameString, out characterTID) && System.Enum.TryParse(nameString, out characterName))
            {
                return characterName;
            }
            Log.Error("캐릭터 스트링 변환에 실패하였습니다. string: {0}, int: {1}", nameString, characterTID);
            return CharacterNames.None;
        }

        public static StageNames ConvertToStage(this string nameString)
        {
            StageNames stageName = StageNames.None;
            if (System.Enum.TryParse(nameString, out stageName))
            {
                return stageName;
            }
            Log.Error("스테이지 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return StageNames.None;
        }

        public static StatNames ConvertToStat(this string nameString)
        {
            StatNames statName = StatNames.None;
            if (System.Enum.TryParse(nameString, out statName))
            {
                return statName;
            }
            Log.Error("스탯 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return StatNames.None;
        }

        public static FVNames ConvertToForceVelocity(this string nameString)
        {
            FVNames forceVelocityName = FVNames.None;
            if (System.Enum.TryParse(nameString, out forceVelocityName))
            {
                return forceVelocityName;
            }
            Log.Error("강제이동 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return FVNames.None;
        }

        public static TutorialNames ConvertToTutorial(this string nameString)
        {
            TutorialNames tutorialName = TutorialNames.None;

            // The only parser here that ignores case, so "TUTORIAL" and "tutorial" both match a
            // member with the same letters.
            if (System.Enum.TryParse(nameString, true, out tutorialName))
            {
                return tutorialName;
            }
            Log.Error("튜토리얼 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return TutorialNames.None;
        }

        public static CommandNames ConvertToCommand(this string nameString)
        {
            CommandNames commandName = CommandNames.None;
            if (System.Enum.TryParse(nameString, out commandName))
            {
                return commandName;
            }
            Log.Error("커맨드 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return CommandNames.None;
        }

        public static DropObjectNames ConvertToDropObject(this string nameString)
        {
            DropObjectNames dropObjectName = DropObjectNames.None;
            if (System.Enum.TryParse(nameString, out dropObjectName))
            {
                return dropObjectName;
            }
            Log.Error("드랍오브젝트 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return DropObjectNames.None;
        }

        public static StackNames ConvertToStack(this string nameString)
        {
            StackNames stackName = StackNames.None;
            if (System.Enum.TryParse(nameString, out stackName))
            {
                return stackName;
            }
            Log.Error("스택 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return StackNames.None;
        }

        public static ProjectileNames ConvertToProjectile(this string nameString)
        {
            ProjectileNames projectileName = ProjectileNames.None;
            if (System.Enum.TryParse(nameString, out projectileName))
            {
                return projectileName;
            }
            Log.Error("발사체 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return ProjectileNames.None;
        }

        public static BlinkNames ConvertToBlink(this string nameString)
        {
            BlinkNames dashBlinkName = BlinkNames.None;
            if (System.Enum.TryParse(nameString, out dashBlinkName))
            {
                return dashBlinkName;
            }
            Log.Error("블링크 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return BlinkNames.None;
        }

        public static ColorNames ConvertToColor(this string nameString)
        {
            ColorNames colorName = ColorNames.None;
            if (System.Enum.TryParse(nameString, out colorName))
            {
                return colorName;
            }
            Log.Error("블링크 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return ColorNames.None;
        }

        public static GlobalEventType ConvertToGlobalEventType(this string nameString)
        {
            GlobalEventType globalEventTypeName = GlobalEventType.NONE;
            if (System.Enum.TryParse(nameString, out globalEventTypeName))
            {
                return globalEventTypeName;
            }
            Log.Error("글로벌 이벤트 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return GlobalEventType.NONE;
        }

        public static CharacterTrailNames ConvertToTrail(this string nameString)
        {
            CharacterTrailNames trailName = CharacterTrailNames.None;
            if (System.Enum.TryParse(nameString, out trailName))
            {
                return trailName;
            }
            Log.Error("트레일 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return CharacterTrailNames.None;
        }

        public static AttackMethods ConvertToAttackMethod(this string nameString)
        {
            AttackMethods attackMethod = AttackMethods.None;
            if (System.Enum.TryParse(nameString, out attackMethod))
            {
                return attackMethod;
            }
            Log.Error("트레일 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return AttackMethods.None;
        }

        public static CharacterFXTypes ConvertToCharacterFXType(this string nameString)
        {
            CharacterFXTypes typeName = CharacterFXTypes.None;
            if (System.Enum.TryParse(nameString, out typeName))
            {
                return typeName;
            }
            Log.Error("이펙트 스트링 변환에 실패하였습니다. string: {0}", nameString);
            return CharacterFXTypes.None;
        }

        /// <summary>
        /// Generic form without a None fallback. When parsing fails, TryParse leaves enumName at
        /// default(TEnum), the zero value, and that is what gets returned after logging.
        /// </summary>
        public static TEnum ConvertTo<TEnum>(this string nameString) where TEnum : struct
        {
            TEnum enumName;

            if (System.Enum.TryParse(nameString, out enumName))
            {
                return enumName;
            }
            Log.Error("변환에 실패하였습니다. string: {0}", nameString);
            return enumName;
        }

        /// <summary>
        /// Writes to name only on success and returns true only then. A null or empty string
        /// returns false without logging, and a string that fails to parse logs before returning
        /// false; in both cases name keeps its previous value.
        /// </summary>
        public static bool ConvertTo<TEnum>(ref TEnum name, string nameString) where TEnum : struct
        {
            if (string.IsNullOrEmpty(nameString))
            {
                return false;
            }

            TEnum tempName;
            if (!System.Enum.TryParse(nameString, out tempName))
            {
                Log.Error("변환에 실패하였습니다. string: {0}", nameString);
                return false;
            }

            name = tempName;
            return true;
        }

        /// <summary>
        /// Parses into the caller's existing array in place rather than allocating a new one. The
        /// result is false if any entry failed, but every entry is still attempted.
        /// </summary>
        public static bool ConvertTo<TEnum>(ref TEnum[] names, string[] nameStrings) where TEnum : struct
        {
            bool success = true;

            for (int i = 0; i < nameStrings.Length; ++i)
            {

                // Strings past the end of names are skipped silently. Slots past the end of
                // nameStrings keep their old values.
                if (names.Length > i)
                {
                    // TryParse writes straight into the slot, so a failed entry is overwritten
                    // with default(TEnum) rather than left as it was.
                    if (!System.Enum.TryParse(nameStrings[i], out names[i]))
                    {
                        Log.Error("변환에 실패하였습니다. string: {0}", nameStrings[i]);
                        success = false;
                    }
                }
            }
            return success;
        }
    }
}
