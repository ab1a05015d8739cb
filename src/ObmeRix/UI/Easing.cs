namespace ObmeRix.UI
{
    //
    // 보간 곡선.
    //
    public static class Easing
    {
        public enum Type
        {
            OutQuad,
        }

        /// <summary>
        /// from 에서 to 까지 t(0~1) 위치의 값
        /// </summary>
        public static float EasingByType(Type type, float from, float to, float t)
        {
            // t is clamped to the range 0 to 1, so values outside from..to are never returned.
            t = t < 0f ? 0f : (t > 1f ? 1f : t);
            switch (type)
            {
                case Type.OutQuad:
                    // Out-quad: at t = 0.5 the result is 0.75 of the way, so it moves fast early
                    // and slowly near the end.
                    t = 1f - (1f - t) * (1f - t);
                    break;
            }
            return from + (to - from) * t;
        }
    }
}
