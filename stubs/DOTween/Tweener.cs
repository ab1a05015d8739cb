// Stands in for DOTween (Demigiant): DG.Tweening.Tweener, a tween of one value (DOTween.To and the shortcuts).
namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
