/*
 * Holds game-wide tuning values and fixed lists as public static fields. They are neither const
 * nor readonly, so any code can reassign them at runtime, and readers see the changed value.
 */
namespace ObmeRix
{
    public static class GameDefine
    {
        public static int DEFAULT_STAGE_RISK_LEVEL_MAX = 12;
        public static int DEFAULT_STAGE_DIFFICULTY_MAX = 15;

        public static float DEFAULT_DAMAGE_REDUCTION_MIN = 0.25f;

        public static float DEFAULT_PHYSICS_DEFAULT_GRAVITY_IN_RIGIDBODY = 5.2f;
        public static float DEFAULT_PHYSICS_DEFAULT_GRAVITY = -55f;
        public static float DEFAULT_PHYSICS_MIN_POSITION_Y = -80f;

        public static int DEFAULT_LAST_STAGE = 414;

        public static int DEFAULT_PLAYER_MAX_AFFINITY = 1;
        public static int DEFAULT_NPC_MAX_AFFINITY = 3;
        /// <summary>
        /// Fixed set of thirteen NPCs. Membership is decided by this array, not by any flag on the
        /// NPC enum.
        /// </summary>
        public static NpcNames[] AFFINITY_NPCS = new NpcNames[] { NpcNames.Darcy,
            NpcNames.Jenny, NpcNames.Zett, NpcNames.Randolph, NpcNames.Haley, NpcNames.UncleMax, NpcNames.Hank,
            NpcNames.Honk, NpcNames.Sophia, NpcNames.Rio, NpcNames.Angela, NpcNames.EO, NpcNames.Django };

        /// <summary>
        /// Buffs grouped under the barrier label. Code that checks for a barrier has to test
        /// against this list.
        /// </summary>
        public static BuffNames[] BARRIER_BUFF_NAMES = new BuffNames[] { BuffNames.EliteBarrier, BuffNames.TopBlade5Barrier,
        BuffNames.FrozenWeapon_Enhanced_B3, BuffNames.FrostBarrier, BuffNames.EnergyBarrier, BuffNames.ActivateDoomBarrier };
    }
}
