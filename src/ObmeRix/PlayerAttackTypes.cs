/*
 * Lists player attack categories; values are implicit, so Attack is 0, Core is 4, and reordering
 * members changes their numbers.
 */
namespace ObmeRix
{
    public enum PlayerAttackTypes
    {
        Attack,
        Skill,
        Dash,
        SubWeapon,
        Core,
    }
}
