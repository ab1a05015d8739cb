// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.EaseType, the curves of Utils.EaseFromTo.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType
    {
        EaseInOut,
        EaseOut,
        EaseIn,
        Linear,
    }
}
