// Stands in for Lean Pool (Carlos Wilkes): Lean.Pool.IPoolable, told when its clone is spawned and despawned.
namespace Lean.Pool
{
    public interface IPoolable
    {
        void OnSpawn();

        void OnDespawn();
    }
}
