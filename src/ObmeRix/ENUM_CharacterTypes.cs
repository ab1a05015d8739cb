/*
 * Classifies characters by role, with explicit values from 0 to 11.
 */
namespace ObmeRix
{
    public enum CharacterTypes
    {
        None            = 0,
        Player          = 1,
        Monster         = 2,
        Elite           = 3,
        MidBoss         = 4,
        Boss            = 5,
        Drone           = 6,
        Core            = 7,
        Gear            = 8,
        Summon          = 9,
        Avatar          = 10,
        MapObject       = 11,
        /// <summary>
        /// Max is 12, one past MapObject, the last role.
        /// </summary>
        Max             = 12,
    }
}
