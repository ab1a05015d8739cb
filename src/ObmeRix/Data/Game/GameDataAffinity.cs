/*
 * Tracks how close the player is to each NPC. Each entry is keyed by the NPC's integer TID and
 * holds an affinity level and an affinity-quest value. Each enum overload converts NpcNames to
 * that TID and calls the matching integer method. Add, Remove, Upgrade and Downgrade broadcast
 * PLAYER_AFFINITY_CHANGED with the TID whenever they change an entry. Levels are clamped between 0
 * and a per-NPC maximum taken from GetMaxAffinity. TryAddAchievements reads those maxima to grant
 * an achievement once every NPC listed in GameDefine.AFFINITY_NPCS is maxed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameDataAffinity
    {
        /// <summary>
        /// Filled by CreateDefault or by deserialization. The lookups here do not check it for
        /// null.
        /// </summary>
        public Dictionary<int, XAffinity> Affinities;
        /// <summary>
        /// Initialized here and in CreateDefault, but none of the methods in this class read or
        /// write it.
        /// </summary>
        public List<int> AffinitiesHaveEverHad = new List<int>();

        public bool ContainsKey(int npcTID)
        {
            return Affinities.ContainsKey(npcTID);
        }

        public bool ContainsKey(NpcNames npcName)
        {
            return Affinities.ContainsKey(BitConvert.Enum32ToInt<NpcNames>(npcName));
        }

        /// <summary>
        /// Returns the stored object itself, so changes made by a caller write straight into the
        /// save.
        /// </summary>
        public XAffinity Find(int npcTID)
        {
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID];
            }

            return null;
        }

        public XAffinity Find(NpcNames npcName)
        {
            int npcTID = BitConvert.Enum32ToInt<NpcNames>(npcName);
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID];
            }

            return null;
        }

        /// <summary>
        /// An NPC with no entry reports 0, the same value Downgrade treats as having no entry.
        /// </summary>
        public int FindAffinity(int npcTID)
        {
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID].Affinity;
            }

            return 0;
        }

        public int FindAffinity(NpcNames npcName)
        {
            int npcTID = BitConvert.Enum32ToInt<NpcNames>(npcName);
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID].Affinity;
            }

            return 0;
        }

        public int FindAffinityQuest(int npcTID)
        {
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID].AffinityQuest;
            }

            return 0;
        }

        public int FindAffinityQuest(NpcNames npcName)
        {
            int npcTID = BitConvert.Enum32ToInt<NpcNames>(npcName);
            if (Affinities.ContainsKey(npcTID))
            {
                return Affinities[npcTID].AffinityQuest;
            }

            return 0;
        }

        public void Add(NpcNames npcName, int affinity)
        {
            Add(BitConvert.Enum32ToInt<NpcNames>(npcName), affinity);
        }

        /// <summary>
        /// New entries start with their AffinityQuest at 0.
        /// </summary>
        public void Add(int npcTID, int affinity)
        {
            XAffinity affinityData = new XAffinity()
            {
                NPC = npcTID,
                Affinity = affinity,
                AffinityQuest = 0
            };

            // Dictionary.Add throws on a key that already exists, so callers must check
            // ContainsKey first or use Upgrade to raise an existing entry.
            Affinities.Add(npcTID, affinityData);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_AFFINITY_CHANGED, npcTID);
        }

        public void Remove(NpcNames npcName)
        {
            Remove(BitConvert.Enum32ToInt<NpcNames>(npcName));
        }

        /// <summary>
        /// The change event is sent even when no entry was present to remove.
        /// </summary>
        public void Remove(int npcTID)
        {
            Affinities.Remove(npcTID);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_AFFINITY_CHANGED, npcTID);
        }

        public void Upgrade(NpcNames npcName)
        {
            Upgrade(BitConvert.Enum32ToInt<NpcNames>(npcName));
        }

        /// <summary>
        /// Upgrade does nothing for an NPC without an entry. At the maximum, the clamp leaves the
        /// value equal, so no event is sent. With a maximum of 5, a value of 4 becomes 5 and fires
        /// the event, while a value of 5 stays 5 and fires nothing.
        /// </summary>
        public void Upgrade(int npcTID)
        {
            XAffinity affinityData = Find(npcTID);
            if (affinityData != null)
            {
                int maxAffinity = GetMaxAffinity(npcTID);
                int affinity = Mathf.Clamp(affinityData.Affinity + 1, 0, maxAffinity);
                if (affinityData.Affinity != affinity)
                {
                    affinityData.Affinity = affinity;
                    GlobalEvent<int>.Send(GlobalEventType.PLAYER_AFFINITY_CHANGED, npcTID);
                }
            }
        }

        public void Downgrade(NpcNames npcName)
        {
            Downgrade(BitConvert.Enum32ToInt<NpcNames>(npcName));
        }

        public void Downgrade(int npcTID)
        {
            XAffinity affinityData = Find(npcTID);
            if (affinityData != null)
            {
                int maxAffinity = GetMaxAffinity(npcTID);
                int affinity = Mathf.Clamp(affinityData.Affinity - 1, 0, maxAffinity);
                // Dropping to 0 removes the whole entry through Remove, which sends the event. For
                // example, 1 becomes 0 and the NPC is removed, while 3 becomes 2 and the entry is
                // kept.
                if (affinity == 0)
                {
                    Remove(npcTID);
                    return;
                }

                affinityData.Affinity = affinity;
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_AFFINITY_CHANGED, npcTID);
            }
        }

        /// <summary>
        /// Ignored for NPCs without an entry. No change event is sent.
        /// </summary>
        public void SetAffinityQuest(int npcTID, int affinityQuest)
        {
            XAffinity affinityData = Find(npcTID);
            if (affinityData != null)
            {
                affinityData.AffinityQuest = affinityQuest;
            }
        }

        /// <summary>
        /// Any listed NPC that is missing or below its maximum ends the check early. The
        /// achievement is added only when every listed NPC passes. An empty list passes at once.
        /// </summary>
        public void TryAddAchievements()
        {
            for (int i = 0; i < GameDefine.AFFINITY_NPCS.Length; i++)
            {
                int npcTID = BitConvert.Enum32ToInt<NpcNames>(GameDefine.AFFINITY_NPCS[i]);
                if (!Affinities.ContainsKey(npcTID))
                {
                    return;
                }

                int maxAffinity = GetMaxAffinity(GameDefine.AFFINITY_NPCS[i]);
                if (Affinities[npcTID].Affinity < maxAffinity)
                {
                    return;
                }
            }

            // Goes through GameApp.data, so this acts on the global save rather than on the
            // instance being checked.
            GameApp.data.achievements.Add(GameAchievements.Upgrade_All_Affinity);
        }

        /// <summary>
        /// An NPC without an entry counts as 0, so this returns false unless its maximum is 0 or
        /// less.
        /// </summary>
        public bool CheckMaxAffinity(NpcNames npcName)
        {
            int maxAffinity = GetMaxAffinity(npcName);
            return FindAffinity(npcName) >= maxAffinity;
        }

        private int GetMaxAffinity(int npcTID)
        {
            return GetMaxAffinity(BitConvert.IntToEnum32<NpcNames>(npcTID));
        }

        private int GetMaxAffinity(NpcNames npcName)
        {
            int npcTID = BitConvert.Enum32ToInt<NpcNames>(npcName);
            // TIDs from 2 through 4 inclusive use the player maximum, and every other TID uses the
            // NPC maximum. For example, TID 3 gets DEFAULT_PLAYER_MAX_AFFINITY and TID 5 gets
            // DEFAULT_NPC_MAX_AFFINITY.
            if (npcTID >= 2 && npcTID <= 4)
            {
                return GameDefine.DEFAULT_PLAYER_MAX_AFFINITY;
            }

            return GameDefine.DEFAULT_NPC_MAX_AFFINITY;
        }

        public static GameDataAffinity CreateDefault()
        {
            GameDataAffinity ret = new GameDataAffinity()
            {
                Affinities = new Dictionary<int, XAffinity>(),
                AffinitiesHaveEverHad = new List<int>()
            };

            return ret;
        }
    }
} // namespace ObmeRix.Data.Game
