/*
 * Lists whom a passive can aim at: the target, the attacker or the owner, with None at zero.
 */
namespace ObmeRix
{
    public enum PassiveTargetTypes
    {
        None = 0,
        Target = 1,
        Attacker = 2,
        Owner = 3,
    }
}
