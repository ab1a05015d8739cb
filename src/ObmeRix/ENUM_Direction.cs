/*
 * Four facing directions; None comes last here, so it is 4 and Up is 0.
 */
namespace ObmeRix
{
    public enum Directions
    {
        Up,
        Down,
        Left,
        Right,
        None,
    }
}
