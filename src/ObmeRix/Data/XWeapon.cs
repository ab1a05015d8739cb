/*
 * Holds one owned weapon, its gathered passives as TID-to-level entries, and the selected passive.
 * Adding a passive that is already held raises its level by one instead of adding it again.
 * Removing the selected passive also clears the selection to 0. Level lookups return 0 for unknown
 * TIDs, so with nothing selected the current level reads 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObmeRix.Data
{
    /// <summary>
    /// 보유 무기와 무기 패시브 (저장 데이터)
    /// </summary>
    [System.Serializable]
    public class XWeapon
    {
        public int WeaponTID;

        // 보유한 무기 패시브 <패시브 TID, 레벨>
        public Dictionary<int, int> WeaponPassives = new Dictionary<int, int>();

        // 선택한 무기 패시브 TID, 0 : 선택하지 않음
        public int CurrentWeaponPassive;

        public WeaponPassiveNames CurrentWeaponPassiveName
        {
            get { return BitConvert.IntToEnum32<WeaponPassiveNames>(CurrentWeaponPassive); }
        }

        public XWeapon(int weaponTID)
        {
            WeaponTID = weaponTID;
        }

        public bool ContainsWeaponPassive(int passiveTID)
        {
            return WeaponPassives.ContainsKey(passiveTID);
        }

        /// <summary>
        /// 무기 패시브를 추가합니다. 이미 보유한 패시브라면 레벨을 올립니다.
        /// </summary>
        public void AddWeaponPassive(int passiveTID, int weaponTID)
        {
            // TID 0 means no passive, so it is dropped without logging.
            if (passiveTID == 0)
            {
                return;
            }

            // The weaponTID argument serves only as a check: a passive belonging to another weapon
            // is logged and not stored.
            if (weaponTID != WeaponTID)
            {
                Log.Error("다른 무기의 패시브를 추가할 수 없습니다. 무기: {0}, 패시브 무기: {1}, 패시브: {2}", WeaponTID, weaponTID, passiveTID);
                return;
            }

            if (ContainsWeaponPassive(passiveTID))
            {
                UpgradeWeaponPassive(passiveTID);
                return;
            }

            // New passives start at level 1, so adding the same TID three times leaves it at level
            // 3.
            WeaponPassives.Add(passiveTID, 1);
        }

        public void RemoveWeaponPassive(int passiveTID)
        {
            // Remove returns false for an absent TID, so the selection changes only when the
            // removed passive was the selected one.
            if (WeaponPassives.Remove(passiveTID) && CurrentWeaponPassive == passiveTID)
            {
                CurrentWeaponPassive = 0;
            }
        }

        public void UpgradeWeaponPassive(int passiveTID)
        {
            // Unknown TIDs are ignored rather than added at level 1.
            if (ContainsWeaponPassive(passiveTID))
            {
                WeaponPassives[passiveTID] += 1;
            }
        }

        public int GetWeaponPassiveLevel(int passiveTID)
        {
            if (WeaponPassives.TryGetValue(passiveTID, out int level))
            {
                return level;
            }
            return 0;
        }

        public int GetCurrentWeaponPassiveLevel()
        {
            return GetWeaponPassiveLevel(CurrentWeaponPassive);
        }

        public int[] GetAllWeaponPassives()
        {
            // Returns a new array of the held TIDs in the dictionary's key order.
            return WeaponPassives.Keys.ToArray();
        }
    }
}
