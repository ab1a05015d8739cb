// Stands in for DOTween (Demigiant): DG.Tweening.DOTween, where generic tweens are made.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class DOTween
    {
        // The ease of a tween that is given none.
        internal static Ease defaultEaseType = Ease.OutQuad;

        // A tween of a value that lives nowhere but in the setter: from startValue to endValue over duration.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener t = new Tweener();
            t.duration = duration;
            t.onApply = e => setter(startValue + (endValue - startValue) * e);
            TweenManager.AddActiveTween(t);
            return t;
        }
    }
}
