/*
 * Lists when a passive fires: at start, on an event or at end, with None at zero.
 */
namespace ObmeRix
{
    public enum PassiveTriggerTime
    {
        None = 0,

        Start = 1,
        Event = 2,
        End = 3,
    }
}
