/*
 * Lists the outcome codes a projectile can produce, as int values 0 to 12 with no gaps.
 */
namespace ObmeRix
{
  /// <summary>
  /// ProjectileResults에 대해 정의합니다.
  /// </summary>
  public enum ProjectileResults
  {
    /// <summary>
    /// Zero is None, so an unassigned field of this enum reads as None.
    /// </summary>
    None = 0,
    Destroy = 1,
    DestroyWithAttack = 2,
    DestroyWithAnother = 3,
    DestroyWithReturn = 4,
    DestroyWithAllAttack = 5,
    StopMove = 6,
    Attack = 7,
    ActivateDetector = 8,
    DeactivateDetector = 9,
    Immunity = 10,
    ActivateTrigger = 11,
    DeactivateTrigger = 12,
  }
}
