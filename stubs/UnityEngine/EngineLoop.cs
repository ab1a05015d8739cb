// Not Unity API: the host hook that stands in for Unity's player loop, and the engine's bookkeeping.
//
//   EngineLoop.Step()            one frame of 1/60 s
//   EngineLoop.Step(int frames)  that many frames of 1/60 s
//   EngineLoop.Step(float dt)    one frame of dt seconds (unscaled)
//   EngineLoop.Reset()           destroys every object at once and clears scenes, time, Input,
//                                coroutines, the PlayerPrefs cache and the Resources cache (for tests)
//   EngineLoop.QuitRequested     set by Application.Quit; the host stops when it sees it
//   EngineLoop.SceneLoading      raised by SceneManager when a new scene has become active, before
//                                activeSceneChanged/sceneLoaded: the place to create the scene's objects
//   EngineLoop.BuildScenes       the scene names of the build, in order (for LoadScene(int) and buildIndex)
//
// One frame runs, as Unity does: pending scene load; Start for scripts not started yet; fixed steps
// (Time.fixedDeltaTime, accumulated from scaled time): FixedUpdate, physics (Rigidbody2D moves, trigger and
// collision messages), WaitForFixedUpdate; Start; Update; coroutines waiting on null/WaitForSeconds/
// nested routines; Invoke; LateUpdate; WaitForEndOfFrame; then the objects given to Destroy go away.
// An exception thrown by a script is logged (Debug.LogException) and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float DefaultFrameTime = 1f / 60f;

        public static bool QuitRequested { get; set; }

        public static event Action<Scene> SceneLoading;

        public static readonly List<string> BuildScenes = new List<string>();

        internal static void RaiseSceneLoading(Scene scene)
        {
            Action<Scene> handler = SceneLoading;
            if (handler != null) handler(scene);
        }

        static readonly List<GameObject> s_Live = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Animator> s_Animators = new List<Animator>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        static float s_FixedAccumulator;

        internal static bool InFixedStep { get; private set; }

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Time;
            public float RepeatRate;
        }

        struct PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        // ---- stepping ----

        public static void Step() { Step(DefaultFrameTime); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step(DefaultFrameTime);
        }

        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            SceneManager.ProcessPendingLoads();

            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            float fixedDelta = Time.fixedDeltaTime;
            while (fixedDelta > 0f && s_FixedAccumulator >= fixedDelta)
            {
                s_FixedAccumulator -= fixedDelta;
                InFixedStep = true;
                try
                {
                    Time.BeginFixedStep();
                    RunStarts();
                    ForEachBehaviour(mb => mb.m_Started && mb.isActiveAndEnabled, "FixedUpdate");
                    Physics2D.RunFixedStep(fixedDelta);
                    ResumeCoroutines(c => c.m_Wait is WaitForFixedUpdate);
                }
                finally
                {
                    InFixedStep = false;
                }
            }

            RunStarts();
            ForEachBehaviour(mb => mb.m_Started && mb.isActiveAndEnabled, "Update");
            ResumeCoroutines(IsFrameWaitOver);
            RunInvokes();
            UpdateAnimators();
            ForEachBehaviour(mb => mb.m_Started && mb.isActiveAndEnabled, "LateUpdate");
            ResumeCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            // Objects given to Destroy go away here, after the WaitForEndOfFrame coroutines have
            // run. Unity removes them before the frame is rendered, which comes before
            // WaitForEndOfFrame resumes, so here those coroutines can still see objects destroyed
            // in the same frame.
            ProcessDestroys();
            Compact();
        }

        static bool IsFrameWaitOver(Coroutine c)
        {
            object wait = c.m_Wait;
            if (wait is WaitForFixedUpdate || wait is WaitForEndOfFrame || wait is Coroutine) return false;
            if (c.m_WaitFrame >= Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.time >= c.m_WaitUntilTime;
            if (wait is AsyncOperation operation) return operation.isDone;
            return true;
        }

        public static void Reset()
        {
            // Only roots are destroyed, and each takes its subtree with it. Up to ten rounds catch
            // objects created by messages sent during destruction; anything still alive after that
            // is dropped from the lists below without any message.
            for (int round = 0; round < 10 && s_Live.Count > 0; round++)
            {
                foreach (GameObject go in s_Live.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
                }
                Compact();
            }
            s_Live.Clear();
            s_Behaviours.Clear();
            s_Animators.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            s_FixedAccumulator = 0f;
            QuitRequested = false;
            Physics2D.ResetState();
            Time.ResetState();
            Input.ResetState();
            PlayerPrefs.ResetCache();
            Resources.ResetCache();
            SceneManager.ResetState();
        }

        // ---- registry ----

        internal static void RegisterLive(GameObject go)
        {
            s_Live.Add(go);
        }

        internal static void RegisterComponent(Component component)
        {
            if (component is MonoBehaviour mb) s_Behaviours.Add(mb);
            else if (component is Collider2D collider) Physics2D.Register(collider);
            else if (component is Rigidbody2D body) Physics2D.Register(body);
            else if (component is Animator animator) s_Animators.Add(animator);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_Live.ToArray())
            {
                if (!go.m_Destroyed) yield return go;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in s_Live.ToArray())
            {
                if (go.m_Destroyed) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    yield return c;
                }
            }
        }

        static void Compact()
        {
            s_Live.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Animators.RemoveAll(a => a.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(i => i.Owner == null);
        }

        // ---- life cycle ----

        internal static void AwakeAndEnable(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null || mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_EnableSent && mb.isActiveAndEnabled)
            {
                mb.m_EnableSent = true;
                Call(mb, "OnEnable");
            }
        }

        // The root became active in the hierarchy: Awake (once) and OnEnable for every script under it.
        internal static void ActivateHierarchy(GameObject root)
        {
            foreach (GameObject go in ActiveSelfSubtree(root))
            {
                if (go.m_Destroyed || !go.IsLiveActive) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!go.IsLiveActive) break;
                    AwakeAndEnable(c);
                }
            }
        }

        // The root stopped being active in the hierarchy: OnDisable, and coroutines of its scripts stop.
        internal static void DeactivateHierarchy(GameObject root)
        {
            foreach (GameObject go in ActiveSelfSubtree(root))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Animator animator) animator.ResetOnDisable();
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    StopCoroutines(co => co.m_Owner == mb);
                    if (mb.m_EnableSent)
                    {
                        mb.m_EnableSent = false;
                        Call(mb, "OnDisable");
                    }
                }
            }
        }

        // The root and the descendants reached through children that are active themselves.
        static List<GameObject> ActiveSelfSubtree(GameObject root)
        {
            List<GameObject> result = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                result.Add(t.m_GameObject);
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                {
                    if (t.m_Children[i].m_GameObject.m_ActiveSelf) stack.Push(t.m_Children[i]);
                }
            }
            return result;
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.IsLiveActive) return;
            if (mb.enabled)
            {
                AwakeAndEnable(mb);
            }
            else if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Call(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        static void UpdateAnimators()
        {
            foreach (Animator animator in s_Animators.ToArray())
            {
                if (!animator.m_Destroyed && animator.isActiveAndEnabled) animator.AnimatorUpdate(Time.deltaTime);
            }
        }

        static void ForEachBehaviour(Func<MonoBehaviour, bool> condition, string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !condition(mb)) continue;
                Call(mb, message);
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroys.Add(new PendingDestroy { Target = obj, Time = Time.time + Math.Max(0f, delay) });
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroys.Count == 0) return;
            float now = Time.time;
            List<PendingDestroy> due = new List<PendingDestroy>();
            s_PendingDestroys.RemoveAll(p =>
            {
                if (p.Time > now) return false;
                due.Add(p);
                return true;
            });
            foreach (PendingDestroy p in due)
            {
                if (!p.Target.m_Destroyed) DestroyNow(p.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component component) DestroyComponent(component);
            else
            {
                if (obj is ScriptableObject)
                {
                    SendMessage(obj, "OnDisable");
                    SendMessage(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.IsLiveActive) DeactivateHierarchy(go);
            List<GameObject> all = new List<GameObject>(go.EnumerateHierarchy(true));
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                    {
                        StopCoroutines(co => co.m_Owner == mb);
                        Call(mb, "OnDestroy");
                    }
                }
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(co => co.m_Owner == mb);
                        CancelInvokes(mb, null);
                    }
                }
            }
        }

        static void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            if (component is MonoBehaviour mb)
            {
                StopCoroutines(co => co.m_Owner == mb);
                if (mb.m_EnableSent)
                {
                    mb.m_EnableSent = false;
                    Call(mb, "OnDisable");
                }
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                CancelInvokes(mb, null);
            }
            if (component.m_GameObject != null) component.m_GameObject.m_Components.Remove(component);
            component.m_Destroyed = true;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // The method Unity would call for a message: the most derived instance method of that name,
        // public or not, taking no parameters or (when an argument type is given) one parameter that
        // accepts it; a parameterless one is taken when no such method exists.
        internal static MethodInfo FindMethod(Type type, string name, Type argType = null)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name, argType), out found)) return found;
            MethodInfo withoutArgs = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        found = m;
                        break;
                    }
                    if (ps.Length == 0 && withoutArgs == null) withoutArgs = m;
                }
                if (found != null || (withoutArgs != null && argType == null)) break;
            }
            if (found == null) found = withoutArgs;
            s_Methods[(type, name, argType)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string message)
        {
            SendMessage(mb, message);
        }

        // Calls the message on the target if its type has it; a returned IEnumerator on a MonoBehaviour
        // runs as a coroutine (as Unity does for "IEnumerator Start()"). Exceptions are logged.
        internal static void SendMessage(object target, string message, object arg = null)
        {
            MethodInfo method = FindMethod(target.GetType(), message, arg != null ? arg.GetType() : null);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.isActiveAndEnabled)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine coroutine)
        {
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && match(c)) Finish(c, false);
            }
        }

        static void ResumeCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || !ready(c)) continue;
                Advance(c);
            }
        }

        static void Finish(Coroutine c, bool resumeWaiters)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Wait = null;
            Coroutine[] waiters = c.m_Waiters.ToArray();
            c.m_Waiters.Clear();
            if (!resumeWaiters) return;
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.m_Done && waiter.m_Wait == c) Advance(waiter);
            }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(Coroutine c)
        {
            c.m_Wait = null;
            while (!c.m_Done && c.m_Stack.Count > 0)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c, true);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    if (c.m_Stack.Count > 0 && c.m_Stack.Peek() == top) c.m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine inner)
                {
                    if (inner.m_Done) continue;
                    inner.m_Waiters.Add(c);
                }
                c.m_Wait = yielded;
                c.m_WaitFrame = Time.frameCount;
                if (yielded is WaitForSeconds seconds) c.m_WaitUntilTime = Time.time + seconds.m_Seconds;
                return;
            }
            if (!c.m_Done) Finish(c, true);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, MethodName = methodName, Time = Time.time + Math.Max(0f, time), RepeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (entry.Owner == owner && (methodName == null || entry.MethodName == methodName)) entry.Owner = null;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (entry.Owner != null && (object)entry.Owner == owner && (methodName == null || entry.MethodName == methodName)) return true;
            }
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if ((object)entry.Owner == null) continue;
                if (entry.Owner.m_Destroyed)
                {
                    entry.Owner = null;
                    continue;
                }
                if (entry.Time > Time.time) continue;
                MonoBehaviour owner = entry.Owner;
                if (entry.RepeatRate > 0f) entry.Time += entry.RepeatRate;
                else entry.Owner = null;
                if (FindMethod(owner.GetType(), entry.MethodName) == null)
                {
                    Debug.LogError(string.Format("Trying to Invoke method: {0}.{1} couldn't be called.", owner.GetType().Name, entry.MethodName));
                    continue;
                }
                SendMessage(owner, entry.MethodName);
            }
        }
    }
}
