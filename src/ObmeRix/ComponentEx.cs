/*
 * Extension helpers that walk a component's transform hierarchy: finding a component on an
 * ancestor or under a relative child path, and building a slash-joined path for logs. Each one
 * takes a null component and returns null, an empty array or "null" instead of throwing.
 */
using System.Text;
using UnityEngine;

namespace ObmeRix
{
    public static class ComponentEx
    {
        /// <summary>
        /// 부모 방향으로 올라가며 처음 만나는 T 컴포넌트를 찾습니다. (자기 자신은 제외)
        /// </summary>
        public static T FindFirstParentCompnent<T>(this Component component) where T : Component
        {
            if (component == null)
            {
                return null;
            }

            // The search starts at the parent, so a T on the component's own object is never
            // returned.
            Transform parent = component.transform.parent;
            while (parent != null)
            {
                T found = parent.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
                parent = parent.parent;
            }

            return null;
        }

        /// <summary>
        /// path 경로의 자식에서 T 컴포넌트를 찾습니다.
        /// </summary>
        public static T FindComponent<T>(this Component component, string path) where T : Component
        {
            if (component == null)
            {
                return null;
            }

            // Transform.Find takes a relative path such as "Body/Weapon"; a missing child gives
            // null.
            Transform child = component.transform.Find(path);
            if (child == null)
            {
                return null;
            }

            return child.GetComponent<T>();
        }

        /// <summary>
        /// path 경로의 자식 아래에 있는 모든 T 컴포넌트를 찾습니다. (비활성 포함)
        /// </summary>
        public static T[] FindComponentsInChildren<T>(this Component component, string path) where T : Component
        {
            if (component == null)
            {
                return new T[0];
            }

            Transform child = component.transform.Find(path);
            if (child == null)
            {
                return new T[0];
            }

            // true includes inactive objects, and the child found at path is searched too, not
            // only its descendants.
            return child.GetComponentsInChildren<T>(true);
        }

        /// <summary>
        /// 로그용 계층 경로. "Root/Parent/Child"
        /// </summary>
        public static string GetHierarchyPath(this Component component)
        {
            if (component == null)
            {
                return "null";
            }

            StringBuilder stringBuilder = new StringBuilder();
            Transform current = component.transform;
            while (current != null)
            {
                if (stringBuilder.Length > 0)
                {
                    // Names are inserted at the front while walking up, so Child under Parent
                    // under Root gives "Root/Parent/Child".
                    stringBuilder.Insert(0, '/');
                }
                stringBuilder.Insert(0, current.name);
                current = current.parent;
            }

            return stringBuilder.ToString();
        }
    }
}
