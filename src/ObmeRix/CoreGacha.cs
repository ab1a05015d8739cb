/*
 * Draws a grade at random using fixed weights.
 */
namespace ObmeRix
{
    /// <summary>
    /// 코어 가챠
    /// </summary>
    public static class CoreGacha
    {
        /// <summary>
        /// One weight per grade, where index i gives grade value i + 1; the weights add up to 1.0.
        /// </summary>
        private static float[] _rates = new float[]
        {
            0.6f,
            0.2f,
            0.1f,
            0.08f,
            0.02f
        };

        /// <summary>
        /// 빈 그릇 등급 뽑기
        /// </summary>
        public static GradeNames Gacha()
        {
            float rate = RandomEx.Range(0f, 1f);
            float cumulativeRate = 0f;

            // The loop builds cumulative bounds starting from the last index: 0.02, 0.10, 0.20,
            // 0.40 and 1.0. A roll of 0.15 falls under 0.20 at index 2, which gives grade value 3.
            for (int i = _rates.Length - 1; i >= 0; i--)
            {
                cumulativeRate += _rates[i];
                if (rate < cumulativeRate)
                {
                    return BitConvert.IntToEnum32<GradeNames>(i + 1);
                }
            }

            //이 위치에 도달하면 오류
            Log.Error("CoreGacha::Gacha() - Grade None.");
            return GradeNames.None;
        }
    }
}
