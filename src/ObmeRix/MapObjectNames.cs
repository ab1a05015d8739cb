/*
 * Lists map object names; None at zero is its only member.
 */
namespace ObmeRix
{
    public enum MapObjectNames
    {
        None = 0,
    }
}
