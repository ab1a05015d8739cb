/*
 * Holds the flags for which movement and attack abilities are enabled, and by default enables all
 * of them except the dive attack.
 */
using System;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameDataAbility
    {
        public bool UseMultipleJump;
        public bool UseDash;
        public bool UseDiveAttack;
        public bool UseWallSlide;

        public static GameDataAbility CreateDefault()
        {
            GameDataAbility ret = new GameDataAbility()
            {
                UseMultipleJump = true,
                UseDash = true,
                UseDiveAttack = false,
                UseWallSlide = true
            };

            return ret;
        }
    }
} // namespace ObmeRix.Data.Game
