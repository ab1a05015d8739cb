// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerZoom.
// Entered, it zooms the camera to TargetZoom (with SetSizeAsMultiplier, the camera's size divided by it; else the
// size itself), with the trigger's settings at that moment; exited, it gives the size back if ResetSizeOnExit.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerZoom : BaseTrigger
    {
        public bool SetSizeAsMultiplier = true;
        public float TargetZoom = 1.5f;
        public float ZoomSmoothness = 1f;
        public bool ResetSizeOnExit;
        public float ResetSizeSmoothness = 1f;

        protected override void EnteredTrigger()
        {
            base.EnteredTrigger();

            ProCamera2D camera = FindProCamera2D();
            if (camera == null)
            {
                return;
            }
            camera.ZoomTo(TargetZoom, SetSizeAsMultiplier, ZoomSmoothness);
        }

        protected override void ExitedTrigger()
        {
            base.ExitedTrigger();

            ProCamera2D camera = FindProCamera2D();
            if (camera == null || !ResetSizeOnExit)
            {
                return;
            }
            camera.ZoomTo(1f, true, ResetSizeSmoothness);
        }
    }
}
