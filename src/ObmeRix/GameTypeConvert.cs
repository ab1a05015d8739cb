/*
 * Builds decimal-positioned numeric IDs: a character ID from type, stage and index, then weapon,
 * passive, enhance and hitmark IDs by scaling a parent ID and adding digits or offsets.
 */
namespace ObmeRix
{
    /// <summary>
    /// 게임 Tid 변환
    /// </summary>
    public class GameTypeConvert
    {
        //! 공통 TID
        public static CharacterNames GetCharacterName(CharacterTypes characterType, int stage, int index)
        {
            // Type 3, stage 2, index 1 gives 321, which is cast to the enum. Stage and index stay
            // one digit only if each is 0–9.
            return BitConvert.IntToEnum32<CharacterNames>(characterType.ToInt() * 100 + stage * 10 + index);
        }

        public static int GetCharacterTID(CharacterTypes characterType, int stage, int index)
        {
            return characterType.ToInt() * 100 + stage * 10 + index;
        }

        public static int GetCharacterTID(int characterTypeToInt, int stage, int index)
        {
            return characterTypeToInt * 100 + stage * 10 + index;
        }

        /// <summary>
        /// Appends one digit, so character 321 with index 0 gives weapon 3210.
        /// </summary>
        public static int GetWeaponTID(int characterTID, int index = 0) => characterTID * 10 + index;
        public static int GetWeaponPassiveTID(int weaponTID, int index) => weaponTID * 10 + 100001;
        public static int GetWeaponEnhanceTID(int weaponTID, int index) => weaponTID * 10 + 200001;

        /// <summary>
        /// 히트마크(Hitmark) = 무기(Weapon) + 공격모드(AttackMethods) + 공격단계(Order) + 일련번호(Index)
        /// </summary>
        public static long GetHitmarkTID(int weaponTID, AttackMethods attackMethod, int attackOrder, int index)
        {
            int attackMethodInt = attackMethod.ToInt();
            // Multiplying by a long keeps large weapon IDs from overflowing int. Weapon 3210,
            // method 2, order 1, index 5 gives 321002105.
            return weaponTID * 100000L + attackMethodInt * 1000 + attackOrder * 100 + index;
        }

    }
}
