/*
 * Tracks the drone weapons the player owns, keyed by TID with a level each, plus the TID of the
 * one equipped in Current. Each CharacterNames overload turns the enum into an int through
 * BitConvert.Enum32ToInt and hands off to the int version. Every change first checks ContainsKey,
 * so calls with unowned TIDs do nothing. Only Select and Deselect change Current and raise global
 * events; Remove and Downgrade leave Current as it is. CreateDefault seeds a single level-1 weapon
 * and equips it.
 */
namespace ObmeRix.Data.Game
{
    using System.Collections.Generic;

    [System.Serializable]
    public class XDroneWeapon
    {
        public int TID;
        public int Level;
    }

    /// <summary>
    /// 무기 재화
    /// </summary>
    [System.Serializable]
    public class GameDataDroneWeapon
    {
        // 보유하고 있는 무기 목록
        public Dictionary<int, XDroneWeapon> MyDroneWeapons = new Dictionary<int, XDroneWeapon>();

        // 장착하고 있는 무기, TID
        public int Current;


        public int Count {
            get {
                return MyDroneWeapons.Count;
            }
        }

        public void Add(int droneTID)
        {
            // 이전에 획득하지 못한 경우에만
            if (ContainsKey(droneTID) == false)
            {
                // A new weapon always starts at level 1. Adding a weapon already owned does not
                // change its level; only Upgrade raises it.
                MyDroneWeapons.Add(droneTID, new XDroneWeapon { TID = droneTID, Level = 1 });
            }
        }

        public void Add(CharacterNames droneName)
        {
            Add(BitConvert.Enum32ToInt(droneName));
        }

        public void Remove(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                MyDroneWeapons.Remove(droneTID);
            }
        }

        public void Remove(CharacterNames droneName)
        {
            Remove(BitConvert.Enum32ToInt(droneName));
        }

        public void Clear()
        {
            MyDroneWeapons.Clear();
        }

        // 특정 무기의 보유 여부를 판단합니다.
        public bool ContainsKey(int droneTID)
        {
            // Returns false for a null or empty dictionary instead of throwing, and every lookup
            // and change below relies on this guard.
            if (this.MyDroneWeapons == null || this.MyDroneWeapons.Count == 0)
            {
                return false;
            }
            return this.MyDroneWeapons.ContainsKey(droneTID);
        }

        public bool ContainsKey(CharacterNames droneName)
        {
            return ContainsKey(BitConvert.Enum32ToInt(droneName));
        }

        // TID로 무기을 찾습니다.
        public XDroneWeapon Find(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                return MyDroneWeapons[droneTID];
            }
            return null;
        }

        public XDroneWeapon Find(CharacterNames droneName)
        {
            return Find(BitConvert.Enum32ToInt(droneName));
        }

        public void Upgrade(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                // XDroneWeapon is a class, so the indexer returns the stored object and the
                // increment changes the entry in place.
                MyDroneWeapons[droneTID].Level += 1;
            }
        }

        public void Upgrade(CharacterNames droneName)
        {
            Upgrade(BitConvert.Enum32ToInt(droneName));
        }

        public void Downgrade(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                MyDroneWeapons[droneTID].Level -= 1;

                // 무기 레벨이 작아지면 제거해주기
                if (MyDroneWeapons[droneTID].Level < 1)
                {
                    // For example, a level-1 weapon drops to 0 and is removed here. If it was
                    // equipped, Current still holds its TID.
                    Remove(droneTID);
                }
            }
        }

        public void Downgrade(CharacterNames droneName)
        {
            Downgrade(BitConvert.Enum32ToInt(droneName));
        }

        // 무기을 장착합니다.
        public void Select(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                Current = droneTID;
                // Selecting the weapon that is already equipped sends the event again.
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_DRONE_WEAPON_SELECTED, droneTID);
            }
        }

        // 장착한 무기를 장착해제합니다.
        public void Deselect(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                // 장착한 무기인 경우
                if (Current == droneTID)
                {
                    // Zero means nothing is equipped. A call for an owned weapon that isn't
                    // equipped changes nothing and sends no event.
                    Current = 0;
                    GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_DRONE_WEAPON_DESELECTED, droneTID);
                }
            }
        }

        public static GameDataDroneWeapon CreateDefault()
        {
            GameDataDroneWeapon weapon = new GameDataDroneWeapon();
            weapon.MyDroneWeapons = new Dictionary<int, XDroneWeapon>();

            // 기본 무기
            XDroneWeapon my = new XDroneWeapon
            {
                TID = BitConvert.Enum32ToInt(WeaponNames.WeaponBit),
                Level = 1
            };
            // The weapon is added before Current is set, so the default equipped TID is always one
            // the player owns.
            weapon.MyDroneWeapons.Add(my.TID, my);
            weapon.Current = my.TID;

            return weapon;
        }
    }
}
