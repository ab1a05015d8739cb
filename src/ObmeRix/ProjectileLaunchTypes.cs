/*
 * Lists projectile launch types; Max at 4 sits one past BuckShot and equals the count of entries
 * before it.
 */
namespace ObmeRix
{
    public enum ProjectileLaunchTypes
    {
        None = 0,
        Single = 1,
        Continuous = 2,
        BuckShot = 3,
        Max = 4,
    }
}
