// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2DParallax.
// Parallax only moves what is drawn; here it is a component of the camera and nothing more.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DParallax : BasePC2D
    {
    }
}
