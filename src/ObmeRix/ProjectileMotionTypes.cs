/*
 * Lists how a projectile moves: linear and homing kinds, physics, raycasts, placements on a spot,
 * ground or target, and returning to its owner.
 */
namespace ObmeRix
{
    public enum ProjectileMotionTypes
    {
        None = 0,

        Linear = 1,
        LinearToTarget = 2,
        LinearCardinalToTarget = 3,
        DetectLinearToTarget = 4,
        Physics = 5,
        Homing = 6,
        HomingLinear = 7,
        DetectHoming = 8,
        Raycast = 9,

        #region OnThe

        OnTheSpot = 10,
        OnTheGround = 11,
        OnTheTarget = 12,
        OnTheTargetGround = 13,

        #endregion OnThe

        ReturnToOwner = 14,
        /// <summary>
        /// Max is 15, one above ReturnToOwner, which equals the count of entries from None through
        /// ReturnToOwner.
        /// </summary>
        Max = 15,
    }
}
