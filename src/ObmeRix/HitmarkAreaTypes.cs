/*
 * Names the hit area shapes, box or circle, with None as the zero default.
 */
namespace ObmeRix
{
    public enum HitmarkAreaTypes
    {
        None = 0,

        Box = 1,
        Circle = 2,
    }
}
