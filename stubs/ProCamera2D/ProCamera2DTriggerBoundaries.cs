// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerBoundaries.
// It keeps a set of boundaries (relative to its own position if AreBoundariesRelative); entered, it makes them the
// camera's boundaries.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerBoundaries : BaseTrigger
    {
        public bool AreBoundariesRelative = true;

        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;
        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;

        protected override void EnteredTrigger()
        {
            base.EnteredTrigger();

            ProCamera2D camera = FindProCamera2D();
            if (camera == null)
            {
                return;
            }
            float x = AreBoundariesRelative ? transform.position.x : 0f;
            float y = AreBoundariesRelative ? transform.position.y : 0f;
            camera.SetBoundaries(UseLeftBoundary, x + LeftBoundary, UseRightBoundary, x + RightBoundary,
                UseTopBoundary, y + TopBoundary, UseBottomBoundary, y + BottomBoundary);
        }
    }
}
