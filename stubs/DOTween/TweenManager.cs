// Stands in for DOTween (Demigiant): DG.Tweening.Core.TweenManager, which keeps the live tweens and steps them.
// The engine drives it through DOTweenComponent (created with the first tween).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static readonly List<Tween> activeTweens = new List<Tween>();
        private static readonly List<Tween> stepping = new List<Tween>();

        internal static void AddActiveTween(Tween t)
        {
            DOTweenComponent.Create();
            activeTweens.Add(t);
        }

        // One engine frame: every live tween moves on by deltaTime (tweens made during the step start next frame).
        internal static void Update(float deltaTime)
        {
            stepping.Clear();
            stepping.AddRange(activeTweens);
            for (int i = 0; i < stepping.Count; i++)
            {
                Tween t = stepping[i];
                if (t.active)
                {
                    Step(t, deltaTime);
                }
            }
            stepping.Clear();
            activeTweens.RemoveAll(t => !t.active);
        }

        private static void Step(Tween t, float deltaTime)
        {
            if (t.IsTargetDestroyed())
            {
                Despawn(t);
                return;
            }

            if (t.elapsedDelay < t.delay)
            {
                t.elapsedDelay += deltaTime;
                if (t.elapsedDelay < t.delay)
                {
                    return;
                }
                deltaTime = t.elapsedDelay - t.delay;
            }

            if (!t.startupDone && !SafeCall(t, t.Startup))
            {
                return;
            }

            if (t.duration <= 0f)
            {
                if (t.loops < 0)
                {
                    SafeCall(t, () => t.Apply(1f));
                    return;
                }
                Complete(t);
                return;
            }

            t.position += deltaTime;
            while (t.position >= t.duration)
            {
                if (t.loops >= 0 && t.completedLoops + 1 >= t.loops)
                {
                    Complete(t);
                    return;
                }
                t.completedLoops++;
                t.position -= t.duration;
            }

            SafeCall(t, () => t.Apply(t.position / t.duration));
        }

        // Goes to the end value, calls onComplete and kills the tween.
        internal static void Complete(Tween t)
        {
            // Also completes tweens that loop forever, setting the end value and calling
            // onComplete; in DOTween completing such a tween has no effect.
            if (!t.active)
            {
                return;
            }
            if (!t.startupDone && !SafeCall(t, t.Startup))
            {
                return;
            }
            if (!SafeCall(t, () => t.Apply(1f)))
            {
                return;
            }
            t.isComplete = true;
            Despawn(t);
            if (t.onComplete != null)
            {
                SafeCall(t, () => t.onComplete());
            }
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active)
            {
                return;
            }
            if (complete)
            {
                Complete(t);
            }
            Despawn(t);
        }

        // Kills every live tween whose target or id is targetOrId; returns how many.
        internal static int FilteredKill(object targetOrId, bool complete)
        {
            int count = 0;
            Tween[] tweens = activeTweens.ToArray();
            for (int i = 0; i < tweens.Length; i++)
            {
                Tween t = tweens[i];
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    Kill(t, complete);
                    count++;
                }
            }
            return count;
        }

        internal static void KillAll()
        {
            for (int i = 0; i < activeTweens.Count; i++)
            {
                Despawn(activeTweens[i]);
            }
            activeTweens.Clear();
        }

        private static void Despawn(Tween t)
        {
            t.active = false;
        }

        // Safe mode: an error in a tween's setter or callback kills that tween and is logged as a warning,
        // instead of stopping the engine's loop.
        private static bool SafeCall(Tween t, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween was taken care of, the tween is killed: " + e);
                Despawn(t);
                return false;
            }
        }
    }
}
