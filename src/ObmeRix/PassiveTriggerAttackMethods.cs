/*
 * Lists the attack methods a passive can trigger on. The Core variants at 10 through 16 mirror the
 * plain methods, and All at 19 is the highest value.
 */
namespace ObmeRix
{
    public enum PassiveTriggerAttackMethods
    {
        None = 0,
        AirAttack = 1,
        Attack = 2,
        PowerAttack = 3,
        Charge = 4,
        ChargeAttack = 5,
        Skill = 6,
        SubWeapon = 7,
        Dash = 8,
        DashAttack = 9,
        CoreAttack = 10,
        CorePowerAttack = 11,
        CoreCharge = 12,
        CoreSkillAttack = 13,
        CoreSubWeapon = 14,
        CoreDash = 15,
        CoreDashAttack = 16,
        DroneAttack = 17,
        ParryingAttack = 18,
        All = 19,
    }
}
