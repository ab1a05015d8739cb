/*
 * Extension lookups that read a stat value either from a given character's stat system or from the
 * player character held by CharacterManager. They return zero when no source is available.
 */
namespace ObmeRix
{
    public static class StatEx
    {
        /// <summary>
        /// Returns zero when the owner or its statSystem is null, so a missing character reads as a
        /// zero stat.
        /// </summary>
        public static float FindValue(this StatNames statName, Character owner)
        {
            if (owner != null && owner.statSystem != null)
            {
                return owner.statSystem.FindValue(statName);
            }
            return 0.0f;
        }

        public static int FindValueToInt(this StatNames statName, Character owner)
        {
            if (owner != null && owner.statSystem != null)
            {
                return owner.statSystem.FindValueToInt(statName);
            }
            return 0;
        }

        /// <summary>
        /// Reads from CharacterManager.playerCharacter. When there is no player character, the
        /// result is 0.
        /// </summary>
        public static float FindPlayerValue(this StatNames statName)
        {
            if (CharacterManager.playerCharacter != null)
            {
                return CharacterManager.playerCharacter.statSystem.FindValue(statName);
            }
            return 0.0f;
        }

        public static int FindPlayerValueToInt(this StatNames statName)
        {
            if (CharacterManager.playerCharacter != null)
            {
                return CharacterManager.playerCharacter.statSystem.FindValueToInt(statName);
            }
            return 0;
        }
    }
}
