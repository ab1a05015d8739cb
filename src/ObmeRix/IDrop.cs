/*
 * Declares a drop type with a single Apply call and no return value.
 */
namespace ObmeRix
{
    public interface IDrop
    {
        void Apply();
    }
}
