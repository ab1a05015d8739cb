// Stands in for DOTween (Demigiant): DG.Tweening.ShortcutExtensions, the tweens made straight on a component.
// A shortcut's target is its Transform: the tween takes its start value when it starts (after its delay) and stops
// when the Transform is destroyed. Punch and shake tweens move around the start value and end back on it.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Kills every tween whose target or id is this component; returns how many were killed.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.FilteredKill(target, complete);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 startValue = Vector3.zero;
            return Shortcut(target, duration,
                () => startValue = target.localPosition,
                e => target.localPosition = Vector3.LerpUnclamped(startValue, endValue, e));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float startValue = 0f;
            return Shortcut(target, duration,
                () => startValue = target.localPosition.x,
                e =>
                {
                    Vector3 localPosition = target.localPosition;
                    localPosition.x = startValue + (endValue - startValue) * e;
                    target.localPosition = localPosition;
                });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float startValue = 0f;
            return Shortcut(target, duration,
                () => startValue = target.localPosition.y,
                e =>
                {
                    Vector3 localPosition = target.localPosition;
                    localPosition.y = startValue + (endValue - startValue) * e;
                    target.localPosition = localPosition;
                });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float startValue = 0f;
            return Shortcut(target, duration,
                () => startValue = target.localScale.y,
                e =>
                {
                    Vector3 localScale = target.localScale;
                    localScale.y = startValue + (endValue - startValue) * e;
                    target.localScale = localScale;
                });
        }

        // Punches the scale towards localScale + punch and lets it swing back to where it was.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 origin = Vector3.zero;
            return Shortcut(target, duration,
                () => origin = target.localScale,
                e => target.localScale = origin + punch * Oscillation.Punch(e, vibrato, elasticity));
        }

        // Punches the local position towards localPosition + punch and lets it swing back to where it was.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 origin = Vector3.zero;
            return Shortcut(target, duration,
                () => origin = target.localPosition,
                e => target.localPosition = origin + punch * Oscillation.Punch(e, vibrato, elasticity));
        }

        // Shakes the local position (on x and y) around where it was, within strength.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero;
            Vector3[] waypoints = null;
            return Shortcut(target, duration,
                () =>
                {
                    origin = target.localPosition;
                    waypoints = Oscillation.ShakeWaypoints(duration, strength, vibrato, randomness, fadeOut);
                },
                e =>
                {
                    Vector3 localPosition = origin + Oscillation.AlongWaypoints(waypoints, e);
                    if (snapping)
                    {
                        localPosition = new Vector3(Mathf.Round(localPosition.x), Mathf.Round(localPosition.y), Mathf.Round(localPosition.z));
                    }
                    target.localPosition = localPosition;
                });
        }

        // Shakes the scale around what it was, within strength.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero;
            Vector3[] waypoints = null;
            return Shortcut(target, duration,
                () =>
                {
                    origin = target.localScale;
                    waypoints = Oscillation.ShakeWaypoints(duration, strength, vibrato, randomness, fadeOut);
                },
                e => target.localScale = origin + Oscillation.AlongWaypoints(waypoints, e));
        }

        private static Tweener Shortcut(Transform target, float duration, System.Action startup, System.Action<float> apply)
        {
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.onStartup = startup;
            t.onApply = apply;
            TweenManager.AddActiveTween(t);
            return t;
        }
    }
}
