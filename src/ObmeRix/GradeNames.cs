/*
 * Lists the grade values with explicit numbers from 0 to 12, so each stored number stays fixed.
 */
namespace ObmeRix
{
    public enum GradeNames
    {
        None = 0,

        Normal = 1,     // 일반
        Rare = 2,     // 희귀
        Epic = 3,     // 에픽
        Legendary = 4,     // 전설
        Hero = 5,     // 영웅

        Risk = 6,
        Active = 7,
        Limitation = 8,

        DiceBuff = 9,
        DiceDebuff = 10,

        Elixir = 11,    // 비약

        /// <summary>
        /// Equals the count of the values 0 through 11 above it.
        /// </summary>
        Max = 12
    }
}
