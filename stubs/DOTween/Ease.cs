// Stands in for DOTween (Demigiant): DG.Tweening.Ease, the ease curves a tween can follow.
// Only the curves that src names, and OutQuad, the default of every tween that is given none.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        OutExpo,
    }
}
