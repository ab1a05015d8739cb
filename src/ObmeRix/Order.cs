namespace ObmeRix
{
    //
    // 공격 순서처럼 min ~ max 사이를 차례로 넘어가는 순서 값.
    //
    [System.Serializable]
    public class Order
    {
        /// <summary>
        /// Kept within [min, max] by Set, Next and SetMax.
        /// </summary>
        public int current;
        public int min;
        public int max;

        public void First()
        {
            current = min;
        }

        public void Last()
        {
            current = max;
        }

        /// <summary>
        /// 순서를 설정합니다. min ~ max 범위를 벗어나면 바꾸지 않고 false.
        /// </summary>
        public bool Set(int order)
        {
            if (order < min || order > max)
            {
                return false;
            }
            current = order;
            return true;
        }

        /// <summary>
        /// 다음 순서로 넘어갑니다. 마지막 다음은 처음(min)입니다.
        /// </summary>
        public bool Next()
        {
            // Wraps around. With min 0 and max 2 it goes 0, 1, 2, 0. A current value above max
            // also jumps to min.
            return Set(current >= max ? min : current + 1);
        }

        /// <summary>
        /// 최대 순서를 설정합니다. 현재 순서가 넘치면 최대로 맞춥니다.
        /// </summary>
        public void SetMax(int max)
        {
            // A max below min is raised to min, so with min 1, SetMax(0) sets max to 1. Current is
            // lowered to fit but never raised.
            this.max = max < min ? min : max;
            if (current > this.max)
            {
                current = this.max;
            }
        }

        public bool CheckMin()
        {
            return current <= min;
        }

        public bool CheckMax()
        {
            return current >= max;
        }
    }
}
