/*
 * Declares a projectile mover with one Setup call and one Move call.
 */
namespace ObmeRix
{
    public interface IProjectileMover
    {
        void Setup();

        void Move();
    }
}
