// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.Utils, its helpers.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public static class Utils
    {
        // The value between start and end at progress value (0..1, clamped) along the curve of type.
        public static float EaseFromTo(float start, float end, float value, EaseType type = EaseType.EaseInOut)
        {
            value = Mathf.Clamp01(value);

            switch (type)
            {
                case EaseType.EaseOut:
                    return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
                case EaseType.EaseIn:
                    return Mathf.Lerp(start, end, 1f - Mathf.Cos(value * Mathf.PI * 0.5f));
                case EaseType.Linear:
                    return Mathf.Lerp(start, end, value);
                case EaseType.EaseInOut:
                default:
                    return Mathf.Lerp(start, end, value * value * (3f - 2f * value));
            }
        }
    }
}
