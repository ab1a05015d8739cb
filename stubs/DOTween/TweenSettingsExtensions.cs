// Stands in for DOTween (Demigiant): DG.Tweening.TweenSettingsExtensions, the chained settings of a tween.
// Settings that shape the start (delay, loops) only count before the tween has started, as in DOTween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.easeType = ease;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.id = objectId;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.startupDone)
            {
                return t;
            }
            t.delay = delay;
            return t;
        }

        // loops: how many times the tween plays (restarting from its start each time); -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active || t.startupDone)
            {
                return t;
            }
            if (loops < -1)
            {
                loops = -1;
            }
            else if (loops == 0)
            {
                loops = 1;
            }
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.onComplete = action;
            return t;
        }
    }
}
