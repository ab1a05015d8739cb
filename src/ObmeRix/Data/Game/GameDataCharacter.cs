/*
 * Records which characters the player owns and which one is active, and keeps a single level and
 * experience counter for the player. The EXPs dictionary doubles as the owned-character set, keyed
 * by the integer form of CharacterNames. Each XCharacterEXP entry carries its own level and
 * experience, but the level-up path works on the shared Level and ExperiencePoint fields instead.
 * Those shared fields are copied from the Kill entry only by InitializeLevel. Experience
 * thresholds grow linearly with level, using two constants read from JsonDataManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    /// <summary>
    /// A per-character progress record that is stored as the value in GameDataCharacter.EXPs.
    /// </summary>
    [Serializable]
    public class XCharacterEXP
    {
        public int TID;
        public int Level;
        public int EXP;

        public XCharacterEXP()
        {
        }

        /// <summary>
        /// A newly owned character starts at level 1 with 0 experience.
        /// </summary>
        public XCharacterEXP(int characterTID)
        {
            this.TID = characterTID;
            Level = 1;
            EXP = 0;
        }
    }

    [Serializable]
    public class GameDataCharacter
    {
        /// <summary>
        /// key : CharacterNames를 Cast한 Int<para/>
        /// Value : XCharacterEXP
        /// </summary>
        public Dictionary<int, XCharacterEXP> EXPs = new Dictionary<int, XCharacterEXP>();

        /// <summary>
        /// Level and ExperiencePoint drive AddExp, TryLevelUp and GetEXPRate. They are separate
        /// from the per-character entries in EXPs.
        /// </summary>
        public int Level;
        public int ExperiencePoint;

        /// <summary>
        /// Stays pointing at an owned character as long as it is changed only through SetCharacter.
        /// </summary>
        public int CurrentCharacterTID;
        public CharacterNames CurrentCharacterName { get { return BitConvert.IntToEnum32<CharacterNames>(CurrentCharacterTID); } }

        //! 혼 채취 관련
        public int ReviveMaxCount;          // 최대 채취 횟수
        public int ReviveCount;             // 현재 채취 횟수
        public float ReviveHealth;          // 채취시 HP 회복량

        #region CharacterName

        /// <summary>
        /// Unlike ContainsKey, this path does not guard against EXPs being null.
        /// </summary>
        public bool ConatainsCharacter(CharacterNames characterName)
        {
            int characterTID = BitConvert.Enum32ToInt<CharacterNames>(characterName);

            return ConatainsCharacter(characterTID);
        }

        public bool ConatainsCharacter(int characterTID)
        {
            return EXPs.ContainsKey(characterTID);
        }

        public void AddCharacter(CharacterNames characterName)
        {
            int characterTID = BitConvert.Enum32ToInt<CharacterNames>(characterName);

            AddCharacter(characterTID);
        }

        /// <summary>
        /// Adding a character that is already owned does nothing, so its existing level and
        /// experience are kept.
        /// </summary>
        public void AddCharacter(int characterTID)
        {
            if (!EXPs.ContainsKey(characterTID))
            {
                XCharacterEXP expData = new XCharacterEXP(characterTID);
                EXPs.Add(characterTID, expData);
            }
        }

        public void SetCharacter(CharacterNames characterName)
        {
            int characterTID = BitConvert.Enum32ToInt<CharacterNames>(characterName);
            SetCharacter(characterTID);
        }

        /// <summary>
        /// Switching to a character that is not in EXPs is silently ignored, so the current
        /// character does not change.
        /// </summary>
        public void SetCharacter(int characterTID)
        {
            if (CurrentCharacterTID != characterTID)
            {
                if (EXPs.ContainsKey(characterTID))
                {
                    CurrentCharacterTID = characterTID;
                }
            }
        }

        #endregion CharacterName

        #region EXPs Function

        /// <summary>
        /// Null or empty EXPs both count as not containing the key, which lets Add, Remove and Find
        /// rely on it without their own checks.
        /// </summary>
        public bool ContainsKey(int tid)
        {
            if (EXPs == null || EXPs.Count == 0)
            {
                return false;
            }

            return EXPs.ContainsKey(tid);
        }

        public bool ContainsKey(CharacterNames characterName)
        {
            return ContainsKey(BitConvert.Enum32ToInt<CharacterNames>(characterName));
        }

        /// <summary>
        /// Has the same effect as AddCharacter(int), but routes through the null-tolerant
        /// ContainsKey.
        /// </summary>
        public void Add(int characterTID)
        {
            if (!ContainsKey(characterTID))
            {
                XCharacterEXP expData = new XCharacterEXP(characterTID);
                EXPs.Add(characterTID, expData);
            }
        }

        public void Remove(int characterTID)
        {
            if (ContainsKey(characterTID))
            {
                EXPs.Remove(characterTID);
            }
        }

        public void Clear()
        {
            EXPs.Clear();
        }

        public XCharacterEXP Find(int tid)
        {
            if (ContainsKey(tid))
            {
                return EXPs[tid];
            }

            return null;
        }

        public XCharacterEXP Find(CharacterNames characterName)
        {
            return Find(BitConvert.Enum32ToInt<CharacterNames>(characterName));
        }

        #endregion EXPs Function

        /// <summary>
        /// 세이브 데이터의 인게임 데이터를 삭제합니다.
        /// </summary>
        public void RemoveIngameData()
        {
        }

        /// <summary>
        /// Copies the Kill entry's stored level and experience into the shared counters. If Kill is
        /// not owned, the counters keep their current values. The loader calls this for saves older
        /// than version 93.
        /// </summary>
        public void InitializeLevel()
        {
            XCharacterEXP characterEXP = Find(CharacterNames.Kill);
            if (characterEXP != null)
            {
                Level = characterEXP.Level;
                ExperiencePoint = characterEXP.EXP;
            }
        }

        /// <summary>
        /// Creates the current character's entry if it is missing, but the gained experience goes
        /// to the shared ExperiencePoint, not to that entry's EXP field.
        /// </summary>
        public void AddExp(int exp)
        {
            if (!ContainsKey(CurrentCharacterTID))
            {
                XCharacterEXP expData = new XCharacterEXP(CurrentCharacterTID);
                EXPs.Add(CurrentCharacterTID, expData);
            }

            ExperiencePoint += exp;
        }

        public bool TryLevelUp()
        {
            // The threshold is computed before Level is increased, so the carried-over remainder
            // is measured against the level just finished.
            int curLevelMaxExp = GetMaxEXP(Level);

            if (ExperiencePoint >= curLevelMaxExp)
            {
                LevelUp();
                // Only one level is gained per call. For example, with constants of 100 and 20,
                // level 3 needs 140; with 150 experience the player reaches level 4 with 10 left
                // over. A gain worth several levels needs repeated calls.
                ExperiencePoint -= curLevelMaxExp;

                return true;
            }

            return false;
        }

        public void LevelUp()
        {
            Level++;
        }

        public float GetEXPRate()
        {
            float curExp = ExperiencePoint;
            float maxExp = GetMaxEXPWithCurrentLevel();

            // Returns 0 when either the current or the maximum experience is about zero, which
            // also avoids dividing by zero. Otherwise the ratio is clamped to the range 0 to 1, so
            // 70 out of 140 gives 0.5.
            if (Mathf.Approximately(0f, curExp))
            {
                return 0f;
            }

            if (Mathf.Approximately(0f, maxExp))
            {
                return 0f;
            }

            return Mathf.Clamp01(curExp / maxExp);
        }

        /// <summary>
        /// Gives the same result as GetMaxEXP(Level).
        /// </summary>
        public int GetMaxEXPWithCurrentLevel()
        {
            float defaultExp = JsonDataManager.FindGameConstantValue(GameConstantNames.DEFAULT_PLAYER_CHARACTER_EXP_MAX);
            float growExp = JsonDataManager.FindGameConstantValue(GameConstantNames.DEFAULT_PLAYER_CHARACTER_EXP_GROWTH);

            return Mathf.RoundToInt(defaultExp + growExp * (Level - 1));
        }

        public int GetMaxEXP(int level)
        {
            float defaultExp = JsonDataManager.FindGameConstantValue(GameConstantNames.DEFAULT_PLAYER_CHARACTER_EXP_MAX);
            float growExp = JsonDataManager.FindGameConstantValue(GameConstantNames.DEFAULT_PLAYER_CHARACTER_EXP_GROWTH);

            // The threshold is base + growth × (level − 1), rounded to the nearest int. With a
            // base of 100 and growth of 20, level 1 needs 100 and level 4 needs 160.
            return Mathf.RoundToInt(defaultExp + growExp * (level - 1));
        }

        /// <summary>
        /// A new save owns only Kill, makes it the current character, and starts the shared
        /// counters at level 1 with 0 experience.
        /// </summary>
        public static GameDataCharacter CreateDefault()
        {
            // 기본으로 캐릭터를 소유해야한다.
            Dictionary<int, XCharacterEXP> eXPs = new Dictionary<int, XCharacterEXP>();
            int tid = BitConvert.Enum32ToInt<CharacterNames>(CharacterNames.Kill);
            eXPs.Add(tid, new XCharacterEXP(tid));

            GameDataCharacter ret = new GameDataCharacter()
            {
                CurrentCharacterTID = tid,
                EXPs = eXPs,
                Level = 1,
                ExperiencePoint = 0
            };

            return ret;
        }
    }
} // namespace ObmeRix.Data.Game
