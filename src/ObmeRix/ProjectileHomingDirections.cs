/*
 * Lists projectile homing directions, stored as a byte, from None at zero to PingPong at four.
 */
namespace ObmeRix
{
    public enum ProjectileHomingDirections : byte
    {
        None = 0,
        Up = 1,
        Down = 2,
        Random = 3,
        PingPong = 4,
    }
}
