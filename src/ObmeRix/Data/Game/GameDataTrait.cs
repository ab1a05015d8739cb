/*
 * Stores a character's owned traits and trait-loadout presets as serializable save data. Traits
 * maps each trait TID to an XCharacterTrait whose Level starts at 0. Add, Upgrade and Downgrade
 * change that map, and Add and Upgrade then recheck whether every trait in the JSON table is at
 * its max level, which grants an achievement. Presets holds fixed grids of trait TIDs, addressed
 * by the CurrentPreset index and by 1-based type and step numbers, with 0 marking an empty slot.
 * Point is a separate counter that PointDown and SetPoint keep at or above zero, and the lookup
 * and level methods accept a raw TID or a TraitNames value converted with BitConvert.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    //==============================================================================
    // GameDataTrait에서 사용
    //==============================================================================
    [System.Serializable]
    public class XCharacterTrait
    {
        public int TID;
        public int CharacterTID;
        public int Level;
    }

    // 캐릭터의 '특성' 정보입니다.
    [System.Serializable]
    public class GameDataTrait
    {
        /// <summary>
        /// Keyed by trait TID, and Add builds the key and the stored TID from the same argument.
        /// </summary>
        public Dictionary<int, XCharacterTrait> Traits = new Dictionary<int, XCharacterTrait>();

        public XCharacterTraitPreset[] Presets;
        public int CurrentPreset; // 선택된 프리셋
        public int Point; // 포인트

        /// <summary>
        /// Returns null rather than an empty array when there are no traits, so callers must
        /// null-check the result.
        /// </summary>
        public int[] Keys
        {
            get
            {
                if (Traits != null && Traits.Count > 0)
                {
                    return Traits.Keys.ToArray();
                }

                return null;
            }
        }

        public int Count
        {
            get { return Traits.Count; }
        }

        /// <summary>
        /// Turns a TID back into its TraitNames value so error logs show a readable name.
        /// </summary>
        private string ConvertTraitNameLog(int tid)
        {
            TraitNames traitName = BitConvert.IntToEnum32<TraitNames>(tid);
            return LogStringEx.ToLogString(traitName);
        }

        public void Add(int characterTID, TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            Add(characterTID, tid);
        }

        /// <summary>
        /// New traits start at Level 0, so a single Upgrade brings them to 1. Dictionary.Add throws
        /// ArgumentException if the TID is already present, so callers should check ContainsKey
        /// first.
        /// </summary>
        public void Add(int characterTID, int traitTID)
        {
            XCharacterTrait trait = new XCharacterTrait
            {
                TID = traitTID,
                CharacterTID = characterTID,
                Level = 0,
            };

            Traits.Add(traitTID, trait);

            // Rechecks the all-traits-maxed achievement after every addition.
            TryAddAchievement();
        }

        /// <summary>
        /// A missing TID is logged as an error rather than thrown.
        /// </summary>
        public void Remove(int traitTID)
        {
            if (ContainsKey(traitTID))
            {
                Traits.Remove(traitTID);
            }
            else
            {
                Log.Error("Failed to 'remove' character trait. {0} is not containsKey.",
                    ConvertTraitNameLog(traitTID));
            }
        }

        public void Remove(TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            Remove(tid);
        }

        public void Clear()
        {
            Traits.Clear();
        }

        public bool ContainsKey(int tid)
        {
            // Returns false when Traits is null or empty, so lookups never touch a null map.
            if (Traits == null || Traits.Count == 0)
            {
                return false;
            }

            return Traits.ContainsKey(tid);
        }

        public bool ContainsKey(TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            return ContainsKey(tid);
        }

        /// <summary>
        /// Returns null when the TID is not owned.
        /// </summary>
        public XCharacterTrait Find(int tid)
        {
            if (ContainsKey(tid))
            {
                return Traits[tid];
            }

            return null;
        }

        public XCharacterTrait Find(TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            return Find(tid);
        }

        public void Upgrade(int traitTID)
        {
            // Upgrade only acts on owned traits and never adds a missing one.
            if (ContainsKey(traitTID))
            {
                Traits[traitTID].Level++;

                // The achievement check runs before the level-up event, and the event carries the
                // TID and the new level: going from level 2 to 3 sends (tid, 3).
                TryAddAchievement();
                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_TRAIT_LEVEL_UP, traitTID, Traits[traitTID].Level);
            }
            else
            {
                Log.Error("Failed to 'Upgrade' character trait. {0} is contains key already.",
                    ConvertTraitNameLog(traitTID));
            }
        }

        public void Upgrade(TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            Upgrade(tid);
        }

        public void Downgrade(int tid)
        {
            // Level drops by one, and the trait is removed once it falls below 1. Level 2 becomes
            // 1 and stays, Level 1 becomes 0 and is removed, and a just-added trait at 0 goes to
            // -1 and is removed.
            if (ContainsKey(tid))
            {
                Traits[tid].Level--;
                if (Traits[tid].Level < 1)
                {
                    Remove(tid);
                }
            }
            else
            {
                Log.Error("Failed to 'downgrade' character trait. {0} is not contains key.", ConvertTraitNameLog(tid));
            }
        }

        public void Downgrade(TraitNames traitName)
        {
            int tid = BitConvert.Enum32ToInt<TraitNames>(traitName);
            Downgrade(tid);
        }

        /// <summary>
        /// Treats the trait's Conditions as alternatives. It returns true as soon as one entry is
        /// None or an owned trait, and false when none matches, including an empty array. For
        /// example, Conditions {A, B} with only B owned returns true.
        /// </summary>
        public bool CheckConditionTrait(int traitTID)
        {
            CharacterTraitData data = JsonDataManager.FindTraitDataClone(traitTID);
            for (int i = 0; i < data.Conditions.Length; i++)
            {
                if ((TraitNames)data.Conditions[i] == TraitNames.None)
                {
                    return true;
                }

                if (ContainsKey(data.Conditions[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the argument as given, with no clamping.
        /// </summary>
        public void PointUp(int addPoint)
        {
            Point += addPoint;
        }

        public void PointUp()
        {
            Point++;
        }

        public void PointDown()
        {
            // Clamped so Point never goes below 0 here, which means 0 stays 0.
            Point = Mathf.Max(Point - 1, 0);
        }

        public void SetPoint(int point)
        {
            // Negative values are ignored and leave Point unchanged.
            if (point >= 0)
            {
                Point = point;
            }
        }

        /// <summary>
        /// 선택된 프리셋을 변경합니다.
        /// </summary>
        public void SetCurrentPreset(int preset)
        {
            // Not range-checked here. The preset accessors below compare it against Presets.Length
            // and fall back to 0, an empty array or no action when it is out of range.
            CurrentPreset = preset;
        }

        /// <summary>
        /// traitType and step are 1-based. For example, (2, 3) reads TraitsByType[1].Traits[2] of
        /// the current preset.
        /// </summary>
        public int GetTraitInPreset(int traitType, int step)
        {
            if (Presets.Length > CurrentPreset)
            {
                return Presets[CurrentPreset].GetTrait(traitType, step);
            }

            return 0;
        }

        /// <summary>
        /// Gathers every non-zero slot of the current preset, in type order and then step order,
        /// skipping empty slots. An out-of-range preset yields an empty array.
        /// </summary>
        public int[] GetAllTraitInPreset()
        {
            List<int> occupied = new List<int>();

            if (Presets.Length > CurrentPreset)
            {
                var preset = Presets[CurrentPreset];
                for (int i = 0; i < preset.TraitsByType.Length; i++)
                {
                    occupied.AddRange(preset.TraitsByType[i].GetTraits());
                }
            }

            return occupied.ToArray();
        }

        public void SetTraitInPreset(int traitType, int step, int traitTID)
        {
            if (Presets.Length > CurrentPreset)
            {
                int old = Presets[CurrentPreset].GetTrait(traitType, step);

                // Writes and raises the event only when the slot actually changes. The event
                // carries the previous TID, which is 0 if the slot was empty, and the new one.
                if (old != traitTID)
                {
                    Presets[CurrentPreset].SetTrait(traitType, step, traitTID);

                    GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_TRAIT_SET_IN_PRISET, old, traitTID);
                }
            }
        }

        /// <summary>
        /// Passing 0 returns true whenever the current preset has an empty slot, because empty
        /// slots hold 0.
        /// </summary>
        public bool ContainsTraitInPreset(int traitTID)
        {
            if (Presets.Length > CurrentPreset)
            {
                var preset = Presets[CurrentPreset];
                for (int i = 0; i < preset.TraitsByType.Length; i++)
                {
                    if (preset.TraitsByType[i].Contains(traitTID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Grants the achievement only when every trait in the JSON table is owned and at or above
        /// its MaxLevel. The first trait that is missing or below max ends the check, and an empty
        /// table grants it at once.
        /// </summary>
        private void TryAddAchievement()
        {
            var datas = JsonDataManager.GetAllCharacterTraitDatasClone();

            for (int i = 0; i < datas.Length; i++)
            {
                int tid = datas[i].TID;
                int maxLevel = datas[i].MaxLevel;

                if (Traits.ContainsKey(tid) == false)
                {
                    return;
                }

                if (Traits[tid].Level < maxLevel)
                {
                    return;
                }
            }

            GameApp.data.achievements.Add(GameAchievements.Upgrade_All_CharacterPassive);
        }

        public static GameDataTrait CreateDefault()
        {
            // Builds five presets: indices 0 and 1 start unlocked, and 2 to 4 start locked.
            // CurrentPreset stays 0 and the player begins with 1 point.
            XCharacterTraitPreset[] presets = new XCharacterTraitPreset[5];
            for (int i = 0; i < presets.Length; i++)
            {
                XCharacterTraitPreset preset = new XCharacterTraitPreset
                {
                    IsLock = i > 1,
                };

                presets[i] = preset;
            }

            return new GameDataTrait
            {
                Traits = new Dictionary<int, XCharacterTrait>(),
                Presets = presets,
                Point = 1,
            };
        }
    }

    //==============================================================================
    // GameDataTrait에서 사용된 자료구조입니다. 
    //==============================================================================
    [System.Serializable]
    public class XCharacterTraitPreset
    {
        public int CharacterTID;
        public bool IsLock;

        public XCharacterTraitType[] TraitsByType;

        /// <summary>
        /// Creates four types numbered 1 to 4, each with four steps, for 16 slots. CharacterTID
        /// still holds its default 0 while the constructor runs, so each type copies 0.
        /// </summary>
        public XCharacterTraitPreset()
        {
            TraitsByType = new XCharacterTraitType[4];
            for (int i = 0; i < TraitsByType.Length; i++)
            {
                TraitsByType[i] = new XCharacterTraitType
                {
                    CharacterTID = CharacterTID,
                    TraitType = i + 1,
                };
            }
        }

        public int GetTrait(int traitType, int traitStep)
        {
            // Converts the 1-based traitType to an index, and types above 4 return 0.
            if (TraitsByType.Length > traitType - 1)
            {
                return TraitsByType[traitType - 1].GetTrait(traitStep);
            }

            return 0;
        }

        public void SetTrait(int traitType, int traitStep, int traitTID)
        {
            // Out-of-range types are ignored.
            if (TraitsByType.Length > traitType - 1)
            {
                TraitsByType[traitType - 1].SetTrait(traitStep, traitTID);
            }
        }
    }

    [System.Serializable]
    public class XCharacterTraitType
    {
        public int CharacterTID;
        public int TraitType;
        public int[] Traits;

        public XCharacterTraitType()
        {
            // Four steps per type, all 0 (empty) at first.
            Traits = new int[4];
        }

        public int GetTrait(int step)
        {
            // step is 1-based, and steps above 4 return 0.
            if (Traits.Length > step - 1)
            {
                return Traits[step - 1];
            }

            return 0;
        }

        public int[] GetTraits()
        {
            List<int> ret = new List<int>();

            // Skips 0 entries so only filled slots are returned.
            for (int i = 0; i < Traits.Length; i++)
            {
                if (Traits[i] != 0)
                {
                    ret.Add(Traits[i]);
                }
            }

            return ret.ToArray();
        }

        public void SetTrait(int step, int tid)
        {
            // Out-of-range steps are ignored, and writing 0 empties the slot.
            if (Traits.Length > step - 1)
            {
                Traits[step - 1] = tid;
            }
        }

        public bool Contains(int tid)
        {
            for (int i = 0; i < Traits.Length; i++)
            {
                if (Traits[i] == tid)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
