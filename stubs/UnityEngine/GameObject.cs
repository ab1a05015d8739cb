// Stands in for Unity's UnityEngine.GameObject: a named node holding components (a Transform first),
// active state (SetActive runs Awake/OnEnable/OnDisable through the hierarchy), tag, layer, scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // A live object belongs to a scene and gets life-cycle calls; prefab assets and clones under
        // construction are not live.
        internal bool m_IsLive;
        internal int m_SceneHandle;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            foreach (Type t in components)
            {
                if (t == typeof(RectTransform)) rect = true;
            }
            CreateTransform(rect ? typeof(RectTransform) : typeof(Transform));
            m_SceneHandle = SceneManager.ActiveHandle;
            m_IsLive = true;
            EngineLoop.RegisterLive(this);
            foreach (Type t in components)
            {
                if (t == typeof(RectTransform) || t == typeof(Transform)) continue;
                AddComponent(t);
            }
        }

        // Builds an object that is not live (a prefab asset, or a clone before it is finished).
        internal GameObject(string name, bool rectTransform, bool notLive)
        {
            this.name = name;
            CreateTransform(rectTransform ? typeof(RectTransform) : typeof(Transform));
        }

        void CreateTransform(Type type)
        {
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return new Scene(m_SceneHandle); } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        // Active for the life cycle: live and active in the hierarchy.
        internal bool IsLiveActive { get { return m_IsLive && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = IsLiveActive;
            m_ActiveSelf = value;
            bool now = IsLiveActive;
            if (!was && now) EngineLoop.ActivateHierarchy(this);
            else if (was && !now) EngineLoop.DeactivateHierarchy(this);
        }

        /// <summary>
        /// Any string is accepted; Unity throws when the tag is not defined in the Tag Manager.
        /// </summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public int layer
        {
            get { return m_Layer; }
            // Any value is stored; Unity logs an error for a layer outside 0 to 31.
            set { m_Layer = value; }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            // Asking for a Transform returns null without a message; Unity also returns null but
            // logs an error.
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) ReplaceTransform(typeof(RectTransform));
                return m_Transform;
            }
            if (componentType.IsAbstract)
            {
                Debug.LogError(string.Format("Cannot add component of abstract type '{0}'.", componentType.Name));
                return null;
            }
            // There is no DisallowMultipleComponent check, so a second component of such a type is
            // added; Unity refuses it and returns null.
            AddRequiredComponents(componentType);
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (m_IsLive)
            {
                EngineLoop.RegisterComponent(component);
                if (IsLiveActive) EngineLoop.AwakeAndEnable(component);
            }
            return component;
        }

        void AddRequiredComponents(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required == null || required.IsAbstract) continue;
                    if (GetComponent(required) == null) AddComponent(required);
                }
            }
        }

        void ReplaceTransform(Type type)
        {
            Transform old = m_Transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children) child.m_Parent = t;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = t;
            }
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            old.m_Destroyed = true;
            if (m_IsLive) EngineLoop.RegisterComponent(t);
        }

        /// <summary>
        /// A T that is neither a component type nor an interface just finds nothing here; Unity
        /// throws an ArgumentException for it.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found && !c.m_Destroyed) return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (c is T found && !c.m_Destroyed) results.Add(found);
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in EnumerateHierarchy(includeInactive))
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in EnumerateHierarchy(includeInactive))
            {
                Component found = go.GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject go in EnumerateHierarchy(includeInactive))
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is T found && !c.m_Destroyed) results.Add(found);
                }
            }
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (c is T found && !c.m_Destroyed) result.Add(found);
                }
            }
            return result.ToArray();
        }

        // This object and its descendants, depth first; without includeInactive, inactive
        // objects (and everything under them) are left out.
        internal IEnumerable<GameObject> EnumerateHierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                {
                    Transform child = t.m_Children[i];
                    if (includeInactive || child.m_GameObject.m_ActiveSelf) stack.Push(child);
                }
            }
        }

        internal void MoveToScene(int sceneHandle)
        {
            foreach (GameObject go in EnumerateHierarchy(true)) go.m_SceneHandle = sceneHandle;
        }

        // ---- finding objects ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                {
                    if (go.m_Transform.m_Parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    if (slash < 0) return go;
                    Transform found = go.m_Transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

    }
}
