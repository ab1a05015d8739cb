/*
 * Checks enum values and classifies integer IDs by numeric range. IsCharacter, IsWeapon and
 * IsProjectile scan every declared value of their enum and log an error when none matches, which
 * catches integers cast to the enum that no member defines. The range checks turn the enum into
 * its integer ID with ToInt and test which band it falls in, so each category is a fixed block of
 * ID numbers. IsMonster tests the character type rather than the ID.
 */
using UnityEngine;

namespace ObmeRix
{
    public static class EnumChecker
    {
        public static bool IsCharacter(this CharacterNames characterName)
        {
            // Scanning the declared values is what rejects an integer cast to CharacterNames that
            // no member defines. An equality test against a known member would not catch that
            // case.
            CharacterNames[] names = EnumEx.GetValues<CharacterNames>();
            foreach (var name in names)
            {
                if (name == characterName)
                {
                    return true;
                }
            }

            Log.Error("캐릭터 이름이 제대로 설정되지 않았습니다. {0}", characterName.ToString());
            return false;
        }

        public static bool IsMonster(this CharacterTypes characterType)
        {
            // Monster, Elite, MidBoss and Boss count as monsters. Any other CharacterTypes value
            // falls through to false.
            if (CharacterTypes.Monster == characterType)
            {
                return true;
            }

            if (CharacterTypes.Elite == characterType)
            {
                return true;
            }

            if (CharacterTypes.MidBoss == characterType)
            {
                return true;
            }

            if (CharacterTypes.Boss == characterType)
            {
                return true;
            }

            return false;
        }

        public static bool IsEliteMonster(this CharacterNames characterName)
        {
            return IsEliteMonster(characterName.ToInt());
        }

        public static bool IsEliteMonster(this int characterTID)
        {
            // Both bounds are exclusive, so only 3001 through 3999 count. For example,
            // MonsterToElite turns 2005 into 3005, which passes, while 3000 and 4000 do not.
            return (3000 < characterTID && characterTID < 4000);
        }

        public static bool IsWeapon(this WeaponNames weaponName)
        {
            WeaponNames[] names = EnumEx.GetValues<WeaponNames>();
            foreach (var name in names)
            {
                if (name == weaponName)
                {
                    return true;
                }
            }

            Log.Error("무기 이름이 제대로 설정되지 않았습니다. {0}", weaponName.ToString());
            return false;
        }

        public static bool IsPlayerWeapon(this WeaponNames weaponName)
        {
            int weaponTID = weaponName.ToInt();
            // The lower bound is inclusive, so player weapons span 10000 through 19999.
            return (10000 <= weaponTID && weaponTID < 20000);
        }

        public static bool IsPlayerCore(this WeaponNames weaponName)
        {
            int weaponTID = weaponName.ToInt();
            // Core IDs span 70000 through 79999.
            return (70000 <= weaponTID && weaponTID < 80000);
        }

        public static bool IsMonsterWeapon(this WeaponNames weaponName)
        {
            int weaponTID = weaponName.ToInt();
            // Monster weapons span 20000 through 59999, so they sit between the player and drone
            // bands.
            return (20000 <= weaponTID && weaponTID < 60000);
        }

        public static bool IsDroneWeapon(this WeaponNames weaponName)
        {
            return IsDroneWeapon(weaponName.ToInt());
        }

        public static bool IsDroneWeapon(this int weaponTID)
        {
            // Both bounds are exclusive, so drone weapons span 60001 through 69999.
            return (60000 < weaponTID && weaponTID < 70000);
        }

        public static bool IsProjectile(this ProjectileNames projectileName)
        {
            ProjectileNames[] names = EnumEx.GetValues<ProjectileNames>();
            foreach (var name in names)
            {
                if (name == projectileName)
                {
                    return true;
                }
            }

            Log.Error("발사체 이름이 제대로 설정되지 않았습니다. {0}", projectileName.ToString());
            return false;
        }
    }
}
