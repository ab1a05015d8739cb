// Stands in for Lean Pool (Carlos Wilkes): Lean.Pool.LeanGameObjectPool, the pool of one prefab.
// It keeps its despawned clones as inactive children, and counts down delayed despawns on game time.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public class LeanGameObjectPool : MonoBehaviour
    {
        private class Delay
        {
            public GameObject Clone;
            public float Life;
        }

        public GameObject Prefab;

        private readonly List<GameObject> despawnedClones = new List<GameObject>();
        private readonly List<Delay> delays = new List<Delay>();

        /// <summary>
        /// This stub never limits how many clones the pool holds: with no despawned clone left it
        /// always instantiates a new one, unlike Lean Pool, whose Capacity setting can cap the pool
        /// and then recycle a spawned clone or refuse to spawn.
        /// </summary>
        internal GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = null;
            while (despawnedClones.Count > 0 && clone == null)
            {
                int last = despawnedClones.Count - 1;
                clone = despawnedClones[last];
                despawnedClones.RemoveAt(last);
            }

            if (clone != null)
            {
                Transform cloneTransform = clone.transform;
                cloneTransform.SetParent(parent, false);
                cloneTransform.position = position;
                cloneTransform.rotation = rotation;
                clone.SetActive(true);
            }
            else
            {
                clone = Instantiate(Prefab, position, rotation, parent);
                if (clone == null)
                {
                    return null;
                }
                if (!clone.activeSelf)
                {
                    clone.SetActive(true);
                }
            }

            // The stub always notifies IPoolable components and has no Notification setting,
            // unlike Lean Pool, which can instead use SendMessage, BroadcastMessage or no
            // notification at all.
            SendNotification(clone, true);
            return clone;
        }

        internal void Despawn(GameObject clone, float delay)
        {
            if (delay > 0.0f)
            {
                // A clone waits for one delayed despawn only: the earliest.
                for (int i = 0; i < delays.Count; i++)
                {
                    if (delays[i].Clone == clone)
                    {
                        if (delay < delays[i].Life)
                        {
                            delays[i].Life = delay;
                        }
                        return;
                    }
                }
                delays.Add(new Delay { Clone = clone, Life = delay });
                return;
            }

            if (despawnedClones.Contains(clone))
            {
                return;
            }

            for (int i = delays.Count - 1; i >= 0; i--)
            {
                if (delays[i].Clone == clone)
                {
                    delays.RemoveAt(i);
                }
            }

            SendNotification(clone, false);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            despawnedClones.Add(clone);
        }

        private void Update()
        {
            for (int i = delays.Count - 1; i >= 0; i--)
            {
                if (i >= delays.Count)
                {
                    continue;
                }
                Delay delay = delays[i];
                if (delay.Clone == null)
                {
                    delays.RemoveAt(i);
                    continue;
                }
                delay.Life -= Time.deltaTime;
                if (delay.Life <= 0.0f)
                {
                    delays.RemoveAt(i);
                    Despawn(delay.Clone, 0.0f);
                }
            }
        }

        // Tells every IPoolable on the clone and its children (active or not) that it was spawned or despawned.
        private static void SendNotification(GameObject clone, bool spawned)
        {
            IPoolable[] poolables = clone.GetComponentsInChildren<IPoolable>(true);
            for (int i = 0; i < poolables.Length; i++)
            {
                if (spawned)
                {
                    poolables[i].OnSpawn();
                }
                else
                {
                    poolables[i].OnDespawn();
                }
            }
        }
    }
}
