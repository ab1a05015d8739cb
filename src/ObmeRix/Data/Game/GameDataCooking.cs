/*
 * Holds the cooking state of a run. Buffs counts how many times each buff TID has been gained, and
 * its count doubles as the buff's level. PickedCooking lists the dishes chosen at the market,
 * indexed by tier, and IsSoldOut marks whether a purchase has been made. AddBuff and Remove
 * broadcast cooking events so listeners can react to buff changes, while Clear and the
 * market-registration methods change state without sending anything. GetCookingBuffs builds the
 * view of owned buffs in the order given by the cooking asset data.
 */
using System;
using System.Collections.Generic;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameDataCooking
    {
        public List<int> CookingBuffs = new List<int>();    // 선택지지 버프 정보
        public List<XCooking> PickedCooking = new List<XCooking>();     // 마켓에서 선택한 요리
        /// <summary>
        /// Maps each buff TID to the number of times it was added, which is also the level reported
        /// by GetLevel.
        /// </summary>
        public Dictionary<int, int> Buffs = new Dictionary<int, int>();
        public bool IsSoldOut;

        /// <summary>
        /// Counts distinct buffs, not their summed levels.
        /// </summary>
        public int Count { get { return Buffs.Count; } }

        public static GameDataCooking CreateDefault()
        {
            GameDataCooking ret = new GameDataCooking()
            {
                CookingBuffs = new List<int>(),
                PickedCooking = new List<XCooking>(),
                Buffs = new Dictionary<int, int>()
            };

            return ret;
        }

        /// <summary>
        /// Converts the enum to its integer TID and then follows the same path as AddBuff.
        /// </summary>
        public void Add(BuffNames buffName)
        {
            AddBuff(BitConvert.Enum32ToInt<BuffNames>(buffName));
        }

        /// <summary>
        /// buffTID : BuffNames
        /// </summary>
        public void AddBuff(int buffTID)
        {
            // TID 0 is rejected before any change or event, so it never reaches Buffs.
            if (buffTID == 0)
            {
                return;
            }

            // Adding a buff that is already present raises its level by one. For example, adding a
            // buff whose level is 2 makes it 3, and a first addition stores 1.
            if (Buffs.ContainsKey(buffTID))
            {
                Buffs[buffTID] = Buffs[buffTID] + 1;
            }
            else
            {
                Buffs.Add(buffTID, 1);
            }

            GlobalEvent<int>.Send(GlobalEventType.PLAYER_COOKING_ADDED, buffTID);
        }

        /// <summary>
        /// Removes the buff entirely regardless of its level. The removal event is sent only when
        /// an entry existed.
        /// </summary>
        public void Remove(int tid)
        {
            if (!ContainsKey(tid))
            {
                return;
            }

            Buffs.Remove(tid);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_COOKING_REMOVED, tid);
        }

        /// <summary>
        /// Empties Buffs without sending PLAYER_COOKING_REMOVED for the removed entries.
        /// </summary>
        public void Clear()
        {
            Buffs.Clear();
        }

        public bool ContainsKey(int tid)
        {
            return Buffs.ContainsKey(tid);
        }

        /// <summary>
        /// The enum value is converted to an int and looked up among the buff TID keys of Buffs.
        /// </summary>
        public bool ContainsKey(CookingNames CookingName)
        {
            return ContainsKey(BitConvert.Enum32ToInt<CookingNames>(CookingName));
        }

        /// <summary>
        /// A buff that is not owned reports level 0.
        /// </summary>
        public int GetLevel(int buffTID)
        {
            if (Buffs.ContainsKey(buffTID))
            {
                return Buffs[buffTID];
            }
            return 0;
        }

        /// <summary>
        /// 현재 요리의 버프 정보를 XCookingBuff 으로 얻어옵니다.
        /// </summary>
        public XCookingBuff[] GetCookingBuffs()
        {
            // Results follow the order of the TIDs returned by the asset data. Owned buffs missing
            // from that list are left out, and unowned ones are skipped.
            var cookingData = AssetManager.GetCookingAssetDataClone();
            int[] BuffTIDs = cookingData.GetBuffs();
            List<XCookingBuff> list = new List<XCookingBuff>();

            for (int i = 0; i < BuffTIDs.Length; i++)
            {
                int buffTID = BuffTIDs[i];
                if (Buffs.ContainsKey(buffTID))
                {
                    XCookingBuff cookingBuff = new XCookingBuff()
                    {
                        TID = buffTID,
                        Level = Buffs[buffTID]
                    };
                    list.Add(cookingBuff);
                }
            }

            return list.ToArray();
        }

        public bool CheckRegisteredPickedCooking(int tier)
        {
            // Tier is treated as a zero-based index. With two dishes picked, tiers 0 and 1 return
            // true and tier 2 returns false.
            bool isactive = PickedCooking.Count > tier ? true : false;
            return isactive;
        }

        /// <summary>
        ///  마켓 요리 선택시 버프/ 요리 등록
        /// </summary>
        public void RegisterPickedCooking(int cookingTID, int[] buffs )
        {
            XCooking cooking = new XCooking();
            cooking.CookingTID = cookingTID;
            cooking.CookingBuffs = buffs;
            // Dishes are appended in call order, so the tier index of a dish is its registration
            // order.
            PickedCooking.Add(cooking);
        }

        /// <summary>
        ///  상점 재입장시 선택은 초기화.
        /// </summary>
        public void UnregisterPickedCooking()
        {
            PickedCooking.Clear();
        }

        public XCooking GetPickedCookingBuffs(int tier)
        {
            if (PickedCooking.Count > tier)
            {
                return PickedCooking[tier];
            }

            // Never returns null: an unregistered tier gets a new, empty XCooking.
            return new XCooking();
        }


        /// <summary>
        /// 구매 등록
        /// </summary>
        public void RegisterPurchasedCooking()
        {
            // IsSoldOut is set and cleared only by these two methods. Nothing else in this class
            // reads it.
            IsSoldOut = true;
        }

        /// <summary>
        /// 구매 해지
        /// </summary>
        public void UnregisterPurchasedCooking()
        {
            IsSoldOut = false;
        }
    }
} // namespace ObmeRix.Data.Game
