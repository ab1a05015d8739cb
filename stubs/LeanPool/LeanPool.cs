// Stands in for Lean Pool (Carlos Wilkes): Lean.Pool.LeanPool, spawning clones of prefabs through a pool each.
// Spawn reuses a despawned clone of the prefab or instantiates a new one; Despawn hands the clone back to its
// pool (deactivated). A clone that no pool spawned is destroyed instead.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        // The pool of each prefab, and the pool each clone came from (kept while the clone lives, despawned or not).
        private static readonly Dictionary<GameObject, LeanGameObjectPool> pools = new Dictionary<GameObject, LeanGameObjectPool>();
        private static readonly Dictionary<GameObject, LeanGameObjectPool> Links = new Dictionary<GameObject, LeanGameObjectPool>();

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab.");
                return null;
            }

            LeanGameObjectPool pool;
            if (!pools.TryGetValue(prefab, out pool) || pool == null)
            {
                // The pool lives in the scene: it goes (with the clones it keeps) when the scene is unloaded.
                ForgetDestroyed();
                GameObject poolObject = new GameObject("(Pool) " + prefab.name);
                pool = poolObject.AddComponent<LeanGameObjectPool>();
                pool.Prefab = prefab;
                pools[prefab] = pool;
            }

            GameObject clone = pool.Spawn(position, rotation, parent);
            if (clone != null)
            {
                Links[clone] = pool;
            }
            return clone;
        }

        // Despawns the clone now, or after delay seconds of game time.
        public static void Despawn(GameObject clone, float delay = 0.0f)
        {
            if (clone == null)
            {
                return;
            }

            LeanGameObjectPool pool;
            if (Links.TryGetValue(clone, out pool) && pool != null)
            {
                pool.Despawn(clone, delay);
                return;
            }

            Links.Remove(clone);
            Object.Destroy(clone, delay);
        }

        // Drops the links of clones and pools that were destroyed (with their scene, or by hand).
        private static void ForgetDestroyed()
        {
            List<GameObject> gone = new List<GameObject>();
            foreach (KeyValuePair<GameObject, LeanGameObjectPool> link in Links)
            {
                if (link.Key == null || link.Value == null)
                {
                    gone.Add(link.Key);
                }
            }
            for (int i = 0; i < gone.Count; i++)
            {
                Links.Remove(gone[i]);
            }
        }
    }
}
