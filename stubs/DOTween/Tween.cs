// Stands in for DOTween (Demigiant): DG.Tweening.Tween, the base of every tween.
// A tween waits for its delay, then takes its start value and moves its value to the end over its duration,
// as many times as its loops say (each loop restarts from the start), calls onComplete and is killed.
// DG.Tweening.Core.TweenManager steps it on the engine's scaled time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Set with SetId; DOKill and DOTween kill by target or id.
        public object id;
        // Called once, when the last loop is over (or when the tween is killed with complete set).
        public TweenCallback onComplete;

        // The object the tween changes (a shortcut's Transform); when it is destroyed the tween stops.
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease easeType = DOTween.defaultEaseType;

        internal bool active = true;
        internal bool isComplete;
        internal bool startupDone;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;

        // Takes the start value (the first time the tween plays, after its delay).
        internal Action onStartup;
        // Sets the value for an eased time from 0 (start) to 1 (end).
        internal Action<float> onApply;

        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        internal void Startup()
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            if (onStartup != null)
            {
                onStartup();
            }
        }

        internal void Apply(float time)
        {
            if (onApply != null)
            {
                onApply(EaseManager.Evaluate(easeType, time));
            }
        }
    }
}
