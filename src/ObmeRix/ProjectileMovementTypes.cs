/*
 * Lists projectile movement targets: a direction, a position or a character, with Max at 4 after
 * them.
 */
namespace ObmeRix
{
    public enum ProjectileMovementTypes
    {
        None = 0,

        ToDirection = 1,
        ToPosition = 2,
        ToCharacter = 3,

        Max = 4,
    }
}
