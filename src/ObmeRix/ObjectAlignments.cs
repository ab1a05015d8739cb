/*
 * Lists horizontal alignments; Center is zero and so is the default value, and None comes last at
 * 3.
 */
namespace ObmeRix
{
    public enum ObjectAlignments
    {
        Center = 0,
        Left = 1,
        Right = 2,
        None = 3,
    };
}
