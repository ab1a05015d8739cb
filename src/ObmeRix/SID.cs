using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    //
    // 엔티티(바이탈, 맵 오브젝트, 스테이지 구역)의 식별자입니다.
    // 계층 경로로 만들기 때문에 같은 스테이지의 같은 오브젝트는 실행할 때마다 같은 값을 가집니다.
    // GameDataProgress.UsedObjectsSID 에 ToInt() 값으로 저장됩니다.
    //
    [Serializable]
    public struct SID : IEquatable<SID>
    {
        /// <summary>
        /// Serialized so a stored SID keeps its value.
        /// </summary>
        [SerializeField]
        private int m_id;

        // 살아 있는 엔티티들의 SID. 같은 경로의 엔티티가 동시에 있으면 다음 값을 씁니다.
        private static readonly HashSet<int> s_aliveIDs = new HashSet<int>();

        public SID(int id)
        {
            m_id = id;
        }

        public int ToInt()
        {
            return m_id;
        }

        public override bool Equals(object obj)
        {
            return obj is SID && Equals((SID)obj);
        }

        public bool Equals(SID other)
        {
            return m_id == other.m_id;
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public override string ToString()
        {
            return m_id.ToString();
        }

        public static bool operator ==(SID a, SID b)
        {
            return a.m_id == b.m_id;
        }

        public static bool operator !=(SID a, SID b)
        {
            return a.m_id != b.m_id;
        }

        /// <summary>
        /// 컴포넌트의 계층 경로(이름과 형제 순서)로 SID를 만듭니다. 0은 사용하지 않습니다.
        /// </summary>
        public static SID Generate(Component owner)
        {
            int id = HashPath(owner.transform);
            // Zero is reserved, and a taken id probes upward. If the path hashes to 42 and 42 is
            // alive, the result is 43. The value for a path is therefore stable only when the same
            // entities are alive in the same order.
            while (id == 0 || s_aliveIDs.Contains(id))
            {
                id++;
            }
            // Must be paired with Release. Otherwise the id stays taken and the next entity on the
            // same path gets a shifted value.
            s_aliveIDs.Add(id);
            return new SID(id);
        }

        /// <summary>
        /// 엔티티가 파괴될 때 SID를 반납합니다.
        /// </summary>
        public static void Release(SID sid)
        {
            s_aliveIDs.Remove(sid.m_id);
        }

        // FNV-1a (실행마다 같은 값)
        private static int HashPath(Transform transform)
        {
            unchecked
            {
                uint hash = 2166136261;
                Transform current = transform;
                // Walks from the leaf up to the root, mixing in each level's name, sibling index
                // and a separator. Renaming or reordering any ancestor changes the id.
                while (current != null)
                {
                    string name = current.name ?? string.Empty;
                    for (int i = 0; i < name.Length; i++)
                    {
                        hash = (hash ^ name[i]) * 16777619;
                    }

                    int siblingIndex = GetSiblingIndex(current);
                    hash = (hash ^ (uint)siblingIndex) * 16777619;
                    hash = (hash ^ '/') * 16777619;

                    current = current.parent;
                }
                // The cast keeps the bits, so the id can be negative.
                return (int)hash;
            }
        }

        private static int GetSiblingIndex(Transform transform)
        {
            Transform parent = transform.parent;
            if (parent == null)
            {
                return 0;
            }

            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i) == transform)
                {
                    return i;
                }
            }
            // A transform not found under its parent hashes the same as a root.
            return 0;
        }
    }
}
