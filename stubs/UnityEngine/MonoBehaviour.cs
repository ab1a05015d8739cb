// Stands in for Unity's UnityEngine.MonoBehaviour: the base of game scripts. Unity's messages (Awake,
// Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy, OnTrigger*2D, OnCollision*2D...)
// are found by name on the script's type and its bases, public or private, and called by EngineLoop.
// Coroutines (StartCoroutine/StopCoroutine/StopAllCoroutines) and Invoke/InvokeRepeating/CancelInvoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        // OnEnable has been sent and OnDisable not yet.
        internal bool m_EnableSent;

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return StartCoroutineInternal(routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = EngineLoop.FindMethod(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = (IEnumerator)method.Invoke(this, args);
            return StartCoroutineInternal(routine, methodName);
        }

        Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.IsLiveActive)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", name));
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            EngineLoop.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            EngineLoop.StopCoroutines(c => c.m_Owner == this && c.m_Routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            EngineLoop.StopCoroutines(c => c == routine && c.m_Owner == this);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(c => c.m_Owner == this && c.m_MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(c => c.m_Owner == this);
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }

        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }
}
