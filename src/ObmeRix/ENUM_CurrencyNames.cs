namespace ObmeRix
{
    public enum CurrencyNames
    {
        None = 0,
        /// <summary>
        /// Implicit values: Gem 1, Coin 2, Rose 3, Chip 4, Cube 5.
        /// </summary>
        Gem,    // 보석
        Coin,   // 코인
        Rose,   // 장미 (닫혀있는)
        Chip,   // 칩
        Cube,   // 큐브
    }
}
