// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.BaseTrigger, the base of its triggers.
// Here a trigger does not watch the targets itself: it is entered and exited by calls (EnteredTrigger, ExitedTrigger),
// and keeps whether it is inside.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public abstract class BaseTrigger : BasePC2D
    {
        protected bool _insideTrigger;

        protected virtual void EnteredTrigger()
        {
            _insideTrigger = true;
        }

        protected virtual void ExitedTrigger()
        {
            _insideTrigger = false;
        }
    }
}
