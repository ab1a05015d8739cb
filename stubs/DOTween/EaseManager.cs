// Stands in for DOTween (Demigiant): the ease curves that src names.
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        // Eased progress for a time from 0 to 1; 0 at the start, 1 at the end.
        internal static float Evaluate(Ease ease, float time)
        {
            if (time <= 0f)
            {
                return 0f;
            }
            if (time >= 1f)
            {
                return 1f;
            }

            switch (ease)
            {
                case Ease.Linear:
                    return time;
                case Ease.InQuad:
                    return time * time;
                case Ease.OutExpo:
                    return 1f - (float)Math.Pow(2.0, -10.0 * time);
                case Ease.OutQuad:
                case Ease.Unset:
                default:
                    return -time * (time - 2f);
            }
        }
    }
}
