/*
 * Lists what a passive's condition can check: own or target health, own mana or barrier, or a
 * probability.
 */
namespace ObmeRix
{
    public enum PassiveConditionTypes
    {
        None = 0,

        MyHealth = 1,
        TargetHealth = 2,

        MyMana = 3,
        MyBarrier = 4,

        Probability = 5,
    }
}
