// Stands in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent (0 to 2 arguments)
// with runtime listeners (AddListener/RemoveListener/RemoveAllListeners) called in order by Invoke.
// Listeners wired in the editor (persistent calls) are serialized data, as in Unity: in a prefab
// description an event field is written
//   { "m_PersistentCalls": [ { "m_Target": { "$ref": "Menu", "component": "ObmeRix.UI.HUDTitleScene" },
//                              "m_MethodName": "OpenDialogSelectSaveSlot",
//                              "m_Mode": 1, "m_Arguments": { "m_FloatArgument": 0.5 } } ] }
// m_Mode (PersistentListenerMode): 0 the event's own arguments, 1 none, 2 m_ObjectArgument, 3 m_IntArgument,
// 4 m_FloatArgument, 5 m_StringArgument, 6 m_BoolArgument. Invoke calls the persistent calls first (the
// method of that name on the target, public or not), then the runtime listeners. A cloned object gets the
// persistent calls (targets inside the copy point at the copies) and no runtime listeners, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6
    }

    [Serializable]
    public class ArgumentCache
    {
        [SerializeField] Object m_ObjectArgument;
        [SerializeField] int m_IntArgument;
        [SerializeField] float m_FloatArgument;
        [SerializeField] string m_StringArgument;
        [SerializeField] bool m_BoolArgument;

        internal object Value(PersistentListenerMode mode)
        {
            switch (mode)
            {
                case PersistentListenerMode.Object: return m_ObjectArgument;
                case PersistentListenerMode.Int: return m_IntArgument;
                case PersistentListenerMode.Float: return m_FloatArgument;
                case PersistentListenerMode.String: return m_StringArgument;
                case PersistentListenerMode.Bool: return m_BoolArgument;
                default: return null;
            }
        }
    }

    [Serializable]
    public class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;
        [SerializeField] PersistentListenerMode m_Mode = PersistentListenerMode.Void;
        [SerializeField] ArgumentCache m_Arguments;

        internal void Invoke(object[] eventArgs)
        {
            // No call state is kept, so every entry with a target and a method name runs; Unity
            // skips persistent calls whose state is Off.
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
            object[] args = m_Mode == PersistentListenerMode.EventDefined ? eventArgs
                : m_Mode == PersistentListenerMode.Void ? new object[0]
                : new object[] { m_Arguments != null ? m_Arguments.Value(m_Mode) : null };
            // The method is looked up by name and argument count on each call, matching the
            // runtime types of the arguments, and a null argument matches any parameter; Unity
            // picks the method by the parameter type the mode stands for, such as float for Float.
            MethodInfo method = Find(m_Target.GetType(), m_MethodName, args);
            if (method == null)
            {
                Debug.LogError(string.Format("Persistent call: {0} has no method {1} taking {2} argument(s).", m_Target.GetType().Name, m_MethodName, args.Length));
                return;
            }
            try
            {
                method.Invoke(m_Target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static MethodInfo Find(Type type, string name, object[] args)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
                    }
                    if (fits) return m;
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();
        [SerializeField] PersistentCall[] m_PersistentCalls;

        protected void InvokePersistent(params object[] eventArgs)
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall call in m_PersistentCalls)
            {
                if (call != null) call.Invoke(eventArgs);
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Only the last added copy of the delegate is removed; Unity's RemoveListener removes
            // every runtime call that matches it.
            int index = m_Calls.LastIndexOf(call);
            if (index >= 0) m_Calls.RemoveAt(index);
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        public int GetPersistentEventCount() { return m_PersistentCalls != null ? m_PersistentCalls.Length : 0; }

        protected Delegate[] Calls { get { return m_Calls.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in Calls) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate d in Calls) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
            foreach (Delegate d in Calls) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
