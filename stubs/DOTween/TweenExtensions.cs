// Stands in for DOTween (Demigiant): DG.Tweening.TweenExtensions, the controls of a tween.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Stops the tween for good; with complete set it first goes to its end value and calls onComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null)
            {
                return;
            }
            TweenManager.Kill(t, complete);
        }
    }
}
