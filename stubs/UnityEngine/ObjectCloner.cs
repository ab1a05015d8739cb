// Not Unity API: how Object.Instantiate copies, as Unity does it.
// A GameObject (or a component, which stands for its GameObject) is copied with its whole hierarchy:
// names (the root gets "(Clone)"), active flags, tags, layers, local transforms and every component,
// whose serialized fields (see UnitySerialization) are copied; a reference to an object or component
// inside the copied hierarchy points at its copy, other references are kept. The copy is placed
// (parent, position, rotation), joins the scene and then gets Awake/OnEnable if it is active.
// A ScriptableObject copies its serialized fields; other engine assets (materials...) copy their state.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        sealed class IdentityComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go) return CloneGameObject(go, parent, worldSpace, placed, position, rotation);
            if (original is Component component)
            {
                GameObject clone = CloneGameObject(component.gameObject, parent, worldSpace, placed, position, rotation, component, out Component copy);
                return copy;
            }
            return CloneAsset(original);
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                UnitySerialization.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                EngineLoop.SendMessage(copy, "Awake");
                EngineLoop.SendMessage(copy, "OnEnable");
            }
            else
            {
                copy = original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
            }
            return copy;
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
        {
            return CloneGameObject(original, parent, worldSpace, placed, position, rotation, null, out Component unused);
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation, Component wanted, out Component wantedCopy)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new IdentityComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(original.m_Transform, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                UnitySerialization.CopyFields(pair.Key, pair.Value, map);
            }
            root.name = original.name + "(Clone)";

            Transform t = root.m_Transform;
            Vector3 worldPosition = original.m_Transform.position;
            Quaternion worldRotation = original.m_Transform.rotation;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null || worldSpace)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
            }

            int scene = parent != null ? parent.m_GameObject.m_SceneHandle : SceneManager.ActiveHandle;
            List<GameObject> all = new List<GameObject>(root.EnumerateHierarchy(true));
            foreach (GameObject g in all)
            {
                g.m_SceneHandle = scene;
                g.m_IsLive = parent == null || parent.m_GameObject.m_IsLive;
            }
            if (root.m_IsLive)
            {
                foreach (GameObject g in all)
                {
                    EngineLoop.RegisterLive(g);
                    foreach (Component c in g.m_Components) EngineLoop.RegisterComponent(c);
                }
                if (root.IsLiveActive) EngineLoop.ActivateHierarchy(root);
            }

            Object found;
            wantedCopy = wanted != null && map.TryGetValue(wanted, out found) ? (Component)found : null;
            return root;
        }

        static GameObject CopyTree(Transform source, Transform parentCopy, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject original = source.m_GameObject;
            GameObject copy = new GameObject(original.name, source is RectTransform, true);
            copy.m_ActiveSelf = original.m_ActiveSelf;
            copy.tag = original.tag;
            copy.layer = original.layer;
            Transform t = copy.m_Transform;
            t.m_LocalPosition = source.m_LocalPosition;
            t.m_LocalRotation = source.m_LocalRotation;
            t.m_LocalScale = source.m_LocalScale;
            if (parentCopy != null)
            {
                t.m_Parent = parentCopy;
                parentCopy.m_Children.Add(t);
            }
            map[original] = copy;
            map[source] = t;
            pairs.Add(new KeyValuePair<Component, Component>(source, t));

            foreach (Component c in original.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.m_Children)
            {
                CopyTree(child, t, map, pairs);
            }
            return copy;
        }
    }
}
