/*
 * Holds the weapons the player owns and which one is held, as serializable save data. MyWeapons
 * maps a weapon TID to an XWeapon that tracks that weapon's passives, their levels and its
 * selected passive, and CurrentWeaponTID names the held weapon. AddWeapon and SetWeapon also copy
 * any passive listed in the weapon's JSON data that the XWeapon lacks, and that bulk copy sends no
 * events. Equip changes and the two-TID passive add, level-up, select and remove methods send
 * GlobalEvent messages. The CurrentWeaponPassive properties return 0 or None when the held weapon
 * is not in MyWeapons.
 */
using System.Collections.Generic;

namespace ObmeRix.Data.Game
{
    // 무기 정보
    [System.Serializable]
    public class GameDataWeapon
    {
        /// <summary>
        /// Keyed by weapon TID. The field has no initializer, so CreateDefault supplies the map.
        /// </summary>
        public Dictionary<int, XWeapon> MyWeapons;
        /// <summary>
        /// SetWeapon and SetWeaponExceptChangeScene only switch to a TID present in MyWeapons.
        /// </summary>
        public int CurrentWeaponTID; // 들고 있는 무기

        public WeaponNames CurrentWeaponName
        {
            // Converts the TID whether or not the weapon is owned.
            get { return BitConvert.IntToEnum32<WeaponNames>(CurrentWeaponTID); }
        }

        public int CurrentWeaponPassiveCount
        {
            get
            {
                if (MyWeapons.ContainsKey(CurrentWeaponTID))
                {
                    return MyWeapons[CurrentWeaponTID].WeaponPassives.Count;
                }

                return 0;
            }
        }

        public int CurrentWeaponPassiveLevel
        {
            get
            {
                if (MyWeapons.ContainsKey(CurrentWeaponTID))
                {
                    return MyWeapons[CurrentWeaponTID].GetCurrentWeaponPassiveLevel();
                }

                return 0;
            }
        }

        public int CurrentWeaponPassiveTID
        {
            get
            {
                if (MyWeapons.ContainsKey(CurrentWeaponTID))
                {
                    return MyWeapons[CurrentWeaponTID].CurrentWeaponPassive;
                }
                return 0;
            }
        }

        public WeaponPassiveNames CurrentWeaponPassiveName
        {
            get
            {
                if (MyWeapons.ContainsKey(CurrentWeaponTID))
                {
                    return MyWeapons[CurrentWeaponTID].CurrentWeaponPassiveName;
                }

                return WeaponPassiveNames.None;
            }
        }

        public WeaponData CurrentWeaponData
        {
            get
            {
                // TID 0 returns null without a table lookup. Any other TID goes to the JSON table
                // even if the weapon is not owned.
                if (CurrentWeaponTID == 0)
                {
                    return null;
                }

                return JsonDataManager.FindWeaponDataClone(CurrentWeaponTID);
            }
        }

        public bool ContainsWeapon(int weaponTID)
        {
            return MyWeapons.ContainsKey(weaponTID);
        }

        public bool ContainsWeapon(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            return MyWeapons.ContainsKey(weaponTID);
        }

        public XWeapon FindWeapon(int weaponTID)
        {
            if (ContainsWeapon(weaponTID))
            {
                return MyWeapons[weaponTID];
            }
            return null;
        }

        public XWeapon FindWeapon(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            return FindWeapon(weaponTID);
        }

        public XWeapon FindCurrentWeapon()
        {
            return FindWeapon(CurrentWeaponTID);
        }

        /// <summary>
        /// 캐릭터의 첫번째 무기를 추가합니다.
        /// </summary>
        public void AddCharacterFirstWeapon(int characterTID)
        {
            // TID 0 means no character, so nothing is added.
            if (characterTID == 0)
            {
                return;
            }

            CharacterData charData = JsonDataManager.FindCharacterDataClone(characterTID);
            // Only the first entry of the character's Weapons list is added, and an empty list
            // adds nothing.
            if (charData.Weapons.Length > 0)
            {
                WeaponNames firstWeapon = charData.Weapons[0];
                AddWeapon(firstWeapon);
            }
        }

        public void AddCharacterFirstWeapon(CharacterNames characterName)
        {
            if (characterName == CharacterNames.None)
            {
                return;
            }

            CharacterData charData = JsonDataManager.FindCharacterDataClone(characterName);
            if (charData.Weapons.Length > 0)
            {
                WeaponNames firstWeapon = charData.Weapons[0];
                AddWeapon(firstWeapon);
            }
        }

        public void AddWeapon(int weaponTID)
        {
            // Calling this for an owned weapon is allowed: no new XWeapon is made, but the passive
            // copy below still runs and adds any data-listed passive the XWeapon lacks.
            if (ContainsWeapon(weaponTID) == false)
            {
                XWeapon newObj = new XWeapon(weaponTID);
                MyWeapons.Add(weaponTID, newObj);
            }

            // Must run after the insert, because AddWeaponPassive(int) indexes
            // MyWeapons[weaponTID] directly.
            AddWeaponPassive(weaponTID);
        }

        public void AddWeapon(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            AddWeapon(weaponTID);
        }

        public void RemoveWeapon(int weaponTID)
        {
            // CurrentWeaponTID is not cleared, so removing the held weapon makes the
            // CurrentWeaponPassive properties return their fallbacks.
            if (ContainsWeapon(weaponTID))
            {
                MyWeapons.Remove(weaponTID);
            }
        }

        public void RemoveWeapon(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            RemoveWeapon(weaponTID);
        }

        public void SetWeaponExceptChangeScene(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            SetWeaponExceptChangeScene(weaponTID);
        }

        public void SetWeaponExceptChangeScene(int weaponTID)
        {
            // Unlike SetWeapon, this does not copy passives and ignores an unowned TID without
            // logging. It still sends PLAYER_WEAPON_CHANGED with the old and new TIDs.
            if (CurrentWeaponTID != weaponTID && MyWeapons.ContainsKey(weaponTID))
            {
                int oldValue = CurrentWeaponTID;
                CurrentWeaponTID = weaponTID;

                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_CHANGED, oldValue, weaponTID);
            }
        }

        public void SetWeaponAsFirstWeaponOfCharacter(int characterTID)
        {
            CharacterData charData = JsonDataManager.FindCharacterDataClone(characterTID);

            // Needs a non-empty Weapons list, since it reads Weapons[0]; a 0 entry is skipped. The
            // weapon must already be owned, for example through AddCharacterFirstWeapon, or
            // SetWeapon logs an error.
            if (charData != null && (int)charData.Weapons[0] != 0)
            {
                SetWeapon(charData.Weapons[0]);
            }
        }

        public void SetWeaponAsFirstWeaponOfCharacter(CharacterNames characterName)
        {
            CharacterData charData = JsonDataManager.FindCharacterDataClone(characterName);

            if (charData != null && (int)charData.Weapons[0] != 0)
            {
                SetWeapon(charData.Weapons[0]);
            }
        }

        public void SetWeapon(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            SetWeapon(weaponTID);
        }

        public void SetWeapon(int weaponTID)
        {
            // Re-selecting the held weapon returns before the passive copy, so it sends no event
            // and adds no passives.
            if (CurrentWeaponTID == weaponTID)
            {
                return;
            }
            
            WeaponNames weaponName = BitConvert.IntToEnum32<WeaponNames>(weaponTID);

            if (MyWeapons.ContainsKey(weaponTID))
            {
                int oldValue = CurrentWeaponTID;
                CurrentWeaponTID = weaponTID;
                // Passives are copied before the change event is sent, so listeners see the full
                // passive set.
                AddWeaponPassive(weaponTID);

                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_CHANGED, oldValue, weaponTID);
            }
            else
            {
                Log.Error("무기를 설정할 수 없습니다. 무기를 소지하고 있지 않습니다. {0}", weaponName);
            }
        }

        public void SetWeaponWithIndex(int weaponTID)
        {
            // Forwards the TID unchanged.
            SetWeapon(weaponTID);
        }

        public bool ContainsWeaponPassive(int weaponTID, int passiveTID)
        {
            if (MyWeapons.ContainsKey(weaponTID))
            {
                return MyWeapons[weaponTID].ContainsWeaponPassive(passiveTID);
            }

            return false;
        }

        public bool ContainsWeaponPassive(WeaponNames weaponName, WeaponPassiveNames passiveName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(passiveName);
            return ContainsWeaponPassive(weaponTID, passiveTID);
        }

        public void AddWeaponPassive(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            AddWeaponPassive(weaponTID);
        }

        public void AddWeaponPassive(int weaponTID)
        {
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(weaponTID);
            // A null record is logged and returns. A record whose Name is None is logged but still
            // processed.
            if (weaponData == null || weaponData.Name == WeaponNames.None)
            {
                Log.Error("무기 데이터를 찾지 못했습니다. {0}", weaponTID);
                if (weaponData == null)
                {
                    return;
                }
            }

            int passiveTID = 0;
            // Adds only the passives the XWeapon lacks, skips None entries and sends no events.
            // The weapon must already be in MyWeapons, or the indexer throws KeyNotFoundException.
            for (int i = 0; i < weaponData.WeaponPassives.Length; i++)
            {
                if (weaponData.WeaponPassives[i] == WeaponPassiveNames.None)
                {
                    continue;
                }

                passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(weaponData.WeaponPassives[i]);

                if (MyWeapons[weaponTID].ContainsWeaponPassive(passiveTID) == false)
                {
                    MyWeapons[weaponTID].AddWeaponPassive(passiveTID, weaponTID);
                }
            }
        }

        public void AddWeaponPassive(int weaponTID, int passiveTID)
        {
            // Hands the passive to the XWeapon, then reads its level to pick the event. Level 1
            // sends PLAYER_WEAPON_PASSIVE_ADDED; any other level sends
            // PLAYER_WEAPON_PASSIVE_LEVEL_UP, so a reported level 3 sends (weapon, passive, 3).
            // The weapon must be owned, because MyWeapons is indexed directly.
            MyWeapons[weaponTID].AddWeaponPassive(passiveTID, weaponTID);
            int level = MyWeapons[weaponTID].GetWeaponPassiveLevel(passiveTID);

            if (level == 1)
            {
                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_ADDED, weaponTID, passiveTID);
            }
            else
            {
                GlobalEvent<int, int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_LEVEL_UP, weaponTID, passiveTID,
                    level);
            }
        }

        public void AddWeaponPassive(WeaponNames weaponName, WeaponPassiveNames passiveName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(passiveName);
            AddWeaponPassive(weaponTID, passiveTID);
        }

        public void RemoveWeaponPassive(int weaponTID, int passiveTID)
        {
            // Unowned weapons or passives are ignored and send no event.
            if (ContainsWeaponPassive(weaponTID, passiveTID))
            {
                MyWeapons[weaponTID].RemoveWeaponPassive(passiveTID);
                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_REMOVED, weaponTID, passiveTID);
            }
        }

        public void SetWeaponPassiveWithIndex(int index)
        {
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(CurrentWeaponTID);
            if (weaponData == null)
            {
                return;
            }

            // index is a position in the held weapon's data-listed passives, so 1 selects
            // WeaponPassives[1]. Out-of-range indices and passives the player lacks do nothing.
            if (weaponData.WeaponPassives.Length > index)
            {
                int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(weaponData.WeaponPassives[index]);
                if (ContainsWeaponPassive(CurrentWeaponTID, passiveTID))
                {
                    SetWeaponPassive(CurrentWeaponTID, passiveTID);
                }
            }
        }

        public void SetWeaponPassive(int weaponTID, int passiveTID)
        {
            // The no-change test and the old value in the event both come from
            // CurrentWeaponPassiveTID, which reads the held weapon even when weaponTID names a
            // different one.
            if (ContainsWeaponPassive(weaponTID, passiveTID) && CurrentWeaponPassiveTID != passiveTID)
            {
                int old = CurrentWeaponPassiveTID;
                MyWeapons[weaponTID].CurrentWeaponPassive = passiveTID;

                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_CHANGED, old, passiveTID);
            }
        }

        public void SetWeaponPassive(WeaponNames weaponName, WeaponPassiveNames passiveName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(passiveName);
            SetWeaponPassive(weaponTID, passiveTID);
        }

        public void ResetWeaponPassive()
        {
            if (MyWeapons.ContainsKey(CurrentWeaponTID))
            {
                int old = CurrentWeaponPassiveTID;
                MyWeapons[CurrentWeaponTID].CurrentWeaponPassive = 0;

                // Sends the change event with new value 0 even when the selection was already 0.
                GlobalEvent<int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_CHANGED, old, 0);
            }
        }

        public WeaponPassiveNames GetWeaponPassiveName(WeaponNames weaponName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            if (MyWeapons.ContainsKey(weaponTID))
            {
                return MyWeapons[weaponTID].CurrentWeaponPassiveName;
            }

            return WeaponPassiveNames.None;
        }

        public int GetWeaponPassive(int weaponTID)
        {
            if (MyWeapons.ContainsKey(weaponTID))
            {
                return MyWeapons[weaponTID].CurrentWeaponPassive;
            }

            return 0;
        }

        public int[] GetWeaponPassives(int weaponTID)
        {
            if (ContainsWeapon(weaponTID))
            {
                return MyWeapons[weaponTID].GetAllWeaponPassives();
            }
            // Returns null rather than an empty array for an unowned weapon.
            return null;
        }

        public int GetWeaponPassiveLevel(int weaponTID, int passiveTID)
        {
            if (ContainsWeapon(weaponTID))
            {
                return MyWeapons[weaponTID].GetWeaponPassiveLevel(passiveTID);
            }
            return 0;
        }

        public int GetWeaponPassiveLevel(WeaponNames weaponName, WeaponPassiveNames passiveName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(passiveName);
            return GetWeaponPassiveLevel(weaponTID, passiveTID);
        }

        public int GetWeaponPassiveLevel(int passiveTID)
        {
            // This overload reads the held weapon.
            if (ContainsWeapon(CurrentWeaponTID))
            {
                return MyWeapons[CurrentWeaponTID].GetWeaponPassiveLevel(passiveTID);
            }

            return 0;
        }

        public void LevelUpWeaponPassive(int weaponTID, int passiveTID)
        {
            if (ContainsWeapon(weaponTID) == true)
            {
                XWeapon data = MyWeapons[weaponTID];
                // Unowned weapons or passives do nothing. Otherwise the event carries the level
                // read after the upgrade.
                if (data.ContainsWeaponPassive(passiveTID) == true)
                {
                    data.UpgradeWeaponPassive(passiveTID);
                    GlobalEvent<int, int, int>.Send(GlobalEventType.PLAYER_WEAPON_PASSIVE_LEVEL_UP, weaponTID,
                        passiveTID, MyWeapons[weaponTID].GetWeaponPassiveLevel(passiveTID));
                }
            }
        }

        public void LevelUpWeaponPassive(WeaponNames weaponName, WeaponPassiveNames passiveName)
        {
            int weaponTID = BitConvert.Enum32ToInt<WeaponNames>(weaponName);
            int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(passiveName);
            LevelUpWeaponPassive(weaponTID, passiveTID);
        }

        public void LevelUpWeaponPassiveWithIndex(int weaponTID, int index)
        {
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(weaponTID);
            // Maps the index through the weapon's data-listed passives, as
            // SetWeaponPassiveWithIndex does, but for any weapon TID; the JSON record must exist.
            if (weaponData.WeaponPassives.Length > index)
            {
                int passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(weaponData.WeaponPassives[index]);
                LevelUpWeaponPassive(weaponTID, passiveTID);
            }
        }

        public void RemoveIngameData()
        {
        }

        public static GameDataWeapon CreateDefault()
        {
            // Starts with Blade, Chainsaw and Katana owned and Blade held. This method adds no
            // passives itself, and because Blade is already current, SetWeapon(Blade) returns
            // early without copying them.
            XWeapon bladeInfo = new XWeapon(BitConvert.Enum32ToInt<WeaponNames>(WeaponNames.Blade));
            XWeapon cahinsawInfo = new XWeapon(BitConvert.Enum32ToInt<WeaponNames>(WeaponNames.Chainsaw));
            XWeapon katanaInfo = new XWeapon(BitConvert.Enum32ToInt<WeaponNames>(WeaponNames.Katana));

            Dictionary<int, XWeapon> myWeapons = new Dictionary<int, XWeapon>();
            myWeapons.Add(bladeInfo.WeaponTID, bladeInfo);
            myWeapons.Add(cahinsawInfo.WeaponTID, cahinsawInfo);
            myWeapons.Add(katanaInfo.WeaponTID, katanaInfo);

            return new GameDataWeapon
            {
                MyWeapons = myWeapons,
                CurrentWeaponTID = bladeInfo.WeaponTID,
            };
        }

        private static void AddDefaultWeaponPassive(int weaponTID, ref XWeapon weaponInfo)
        {
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(weaponTID);
            if (weaponData != null)
            {
                int passiveTID = 0;
                for (int i = 0; i < weaponData.WeaponPassives.Length; i++)
                {
                    passiveTID = BitConvert.Enum32ToInt<WeaponPassiveNames>(weaponData.WeaponPassives[i]);
                    weaponInfo.AddWeaponPassive(passiveTID, weaponTID);
                }
            }
        }

    }
}
