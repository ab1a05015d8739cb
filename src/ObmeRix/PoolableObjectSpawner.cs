/*
 * Forwards spawn and despawn notifications to the IPoolable components on this object and its
 * children, so objects placed straight in a scene get the same lifecycle hooks as pooled ones.
 */
using Lean.Pool;
using UnityEngine;


namespace ObmeRix
{
    /// <summary>
    /// 장면의 일반 계층 구조에 위치한 복제된 오브젝트 라이프사이클 관리
    /// </summary>
    public class PoolableObjectSpawner : MonoBehaviour
    {
        public void Spawn()
        {
            // GetComponentsInChildren is called without includeInactive, so inactive objects are
            // skipped; the array is fetched again on every call.
            var components = GetComponentsInChildren<IPoolable>();

            foreach (IPoolable hierarchyObject in components)
            {
                hierarchyObject.OnSpawn();
            }
        }

        public void Despawn()
        {
            var components = GetComponentsInChildren<IPoolable>();

            foreach (IPoolable hierarchyObject in components)
            {
                hierarchyObject.OnDespawn();
            }
        }
    }
}
