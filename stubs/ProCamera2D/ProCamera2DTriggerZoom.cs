// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerZoom.
// Entered, it zooms the camera to TargetZoom (a multiplier of the camera's starting size, or a size); exited,
// it gives the starting size back if ResetSizeOnExit.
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
            float size = SetSizeAsMultiplier ? camera.StartSize / TargetZoom : TargetZoom;
            camera.ZoomTo(size, ZoomSmoothness);
        }

        protected override void ExitedTrigger()
        {
            base.ExitedTrigger();

            ProCamera2D camera = FindProCamera2D();
            if (camera == null || !ResetSizeOnExit)
            {
                return;
            }
            camera.ZoomTo(camera.StartSize, ResetSizeSmoothness);
        }
    }
}
