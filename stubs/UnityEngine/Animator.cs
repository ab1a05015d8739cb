// Stands in for Unity's UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour. It keeps
// parameters (float, int, bool, trigger) and plays the states of its RuntimeAnimatorController (see
// Assets.cs) on layer 0 as Unity does, once a frame after Update: a Play takes effect at that update; else
// the state's time grows by deltaTime * speed (* its speed parameter), the clip's events that the time
// passes are sent (looping clips every loop), then the first transition from Any State or from the state
// whose conditions hold (and whose exit time is reached) fires, using up its triggers. Changing state
// calls the behaviours' OnStateExit for the old state, then OnStateEnter for the new one, whose events at
// its start time are sent; a state with no transition that fires holds. The default state is entered at
// the first update and again after the GameObject was deactivated, which also resets the parameters.
// The parameters are those of the controller when it lists some (setting an unknown one then logs a
// warning, as Unity does); with no list, any parameter set is kept. With no controller (or one without
// states), Play just names the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal int m_FullPathHash;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_ShortNameHash || hash == m_FullPathHash;
        }

        public int shortNameHash { get { return m_ShortNameHash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Only OnStateEnter and OnStateExit exist in this stub. Unity's StateMachineBehaviour also
        /// has OnStateUpdate, OnStateMove, OnStateIK and the state-machine enter and exit
        /// callbacks, and nothing here ever calls them.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;

        class Parameter
        {
            public AnimatorControllerParameterType Type;
            public string Name;
            public float Float;
            public int Int;
            public bool Bool;
        }

        class LayerState
        {
            public string Name = "";
            public float Time;
            public string PendingName;
            public float PendingNormalizedTime = float.NegativeInfinity;
            public bool Entered;
            public int Serial;
            public AnimatorStateDescription State;
            public AnimatorMotionDescription Motion;
        }

        Dictionary<string, Parameter> m_Parameters;
        readonly List<LayerState> m_Layers = new List<LayerState>();
        int m_LastUpdateFrame = -1;
        List<StateMachineBehaviour> m_StateMachineBehaviours;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_StateMachineBehaviours = null;
                ResetOnDisable();
            }
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // ---- hashes ----

        static uint[] s_CrcTable;

        // Unity hashes names with CRC32.
        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters ----

        bool HasDeclaredParameters { get { return m_Controller != null && m_Controller.m_Parameters.Count > 0; } }

        Dictionary<string, Parameter> Parameters
        {
            get
            {
                if (m_Parameters == null)
                {
                    m_Parameters = new Dictionary<string, Parameter>();
                    if (m_Controller != null)
                    {
                        foreach (AnimatorControllerParameter p in m_Controller.m_Parameters)
                        {
                            m_Parameters[p.name] = new Parameter { Name = p.name, Type = p.type, Float = p.defaultFloat, Int = p.defaultInt, Bool = p.defaultBool };
                        }
                    }
                }
                return m_Parameters;
            }
        }

        Parameter Find(string name, AnimatorControllerParameterType type, bool create)
        {
            Parameter p;
            if (name != null && Parameters.TryGetValue(name, out p)) return p;
            if (create && name != null && !HasDeclaredParameters)
            {
                p = new Parameter { Name = name, Type = type };
                Parameters[name] = p;
                return p;
            }
            if (create) Debug.LogWarning(string.Format("Parameter '{0}' does not exist.", name));
            return null;
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> result = new List<AnimatorControllerParameter>();
                foreach (Parameter p in Parameters.Values)
                {
                    result.Add(new AnimatorControllerParameter { name = p.Name, type = p.Type, defaultFloat = p.Float, defaultInt = p.Int, defaultBool = p.Bool });
                }
                return result.ToArray();
            }
        }

        public void SetTrigger(string name) { Parameter p = Find(name, AnimatorControllerParameterType.Trigger, true); if (p != null) p.Bool = true; }
        public void ResetTrigger(string name) { Parameter p = Find(name, AnimatorControllerParameterType.Trigger, true); if (p != null) p.Bool = false; }

        public void SetBool(string name, bool value) { Parameter p = Find(name, AnimatorControllerParameterType.Bool, true); if (p != null) p.Bool = value; }
        public bool GetBool(string name) { Parameter p = Find(name, AnimatorControllerParameterType.Bool, false); return p != null && p.Bool; }

        public void SetFloat(string name, float value) { Parameter p = Find(name, AnimatorControllerParameterType.Float, true); if (p != null) p.Float = value; }
        public float GetFloat(string name) { Parameter p = Find(name, AnimatorControllerParameterType.Float, false); return p != null ? p.Float : 0f; }

        public void SetInteger(string name, int value) { Parameter p = Find(name, AnimatorControllerParameterType.Int, true); if (p != null) p.Int = value; }
        public int GetInteger(string name) { Parameter p = Find(name, AnimatorControllerParameterType.Int, false); return p != null ? p.Int : 0; }

        // ---- states ----

        LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            while (m_Layers.Count <= layer)
            {
                LayerState state = new LayerState();
                if (m_Controller != null) state.Name = m_Controller.m_DefaultState ?? "";
                m_Layers.Add(state);
            }
            return m_Layers[layer];
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (HasStates && Describe(stateName) == null)
            {
                Debug.LogWarning(string.Format("Animator.GotoState: State could not be found ({0}, {1})", stateName, name));
                return;
            }
            LayerState state = Layer(layer);
            state.PendingName = stateName ?? "";
            state.PendingNormalizedTime = normalizedTime;
        }

        bool HasStates { get { return m_Controller != null && m_Controller.m_States.Count > 0; } }

        AnimatorStateDescription Describe(string stateName)
        {
            return m_Controller != null ? m_Controller.FindState(StringToHash(stateName)) : null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info(Layer(layerIndex));
        }

        /// <summary>
        /// This stub always reports speed 1. Unity reports the state's own speed, multiplied by its
        /// speed parameter when it has one.
        /// </summary>
        AnimatorStateInfo Info(LayerState state)
        {
            float length = Length(state);
            return new AnimatorStateInfo
            {
                m_ShortNameHash = StringToHash(state.Name),
                m_FullPathHash = StringToHash("Base Layer." + state.Name),
                m_NormalizedTime = state.Time / length,
                m_Length = length,
                m_Speed = 1f
            };
        }

        static float Length(LayerState state)
        {
            return state.Motion != null && state.Motion.length > 0f ? state.Motion.length : 1f;
        }

        // Called by EngineLoop once a frame, after Update: applies Play, plays the state and its transitions.
        internal void AnimatorUpdate(float deltaTime)
        {
            if (m_LastUpdateFrame == Time.frameCount) return;
            m_LastUpdateFrame = Time.frameCount;
            if (HasStates) Layer(0);
            for (int i = 0; i < m_Layers.Count; i++)
            {
                LayerState state = m_Layers[i];
                if (!state.Entered)
                {
                    state.Entered = true;
                    if (HasStates) ChangeState(state, i, state.Name, 0f, false);
                }
                if (state.PendingName != null)
                {
                    string pending = state.PendingName;
                    float time = state.PendingNormalizedTime;
                    state.PendingName = null;
                    state.PendingNormalizedTime = float.NegativeInfinity;
                    if (pending != state.Name || !float.IsNegativeInfinity(time))
                    {
                        ChangeState(state, i, pending, float.IsNegativeInfinity(time) ? 0f : time, true);
                    }
                    continue;
                }
                float from = state.Time;
                float multiplier = state.State == null || string.IsNullOrEmpty(state.State.speedParameter) ? 1f : GetFloat(state.State.speedParameter);
                state.Time += deltaTime * m_Speed * multiplier;
                if (state.State == null) continue;
                if (!SendEvents(state, from, state.Time)) continue;
                AnimatorTransitionDescription transition = FindTransition(state);
                if (transition == null) continue;
                foreach (string condition in transition.conditions)
                {
                    Parameter p = Find(condition.Trim(), AnimatorControllerParameterType.Trigger, false);
                    if (p != null && p.Type == AnimatorControllerParameterType.Trigger) p.Bool = false;
                }
                // The switch happens at once, with no blend between the old and new state. Unity
                // crossfades the two states over the transition's duration.
                ChangeState(state, i, transition.to, 0f, true);
            }
        }

        // Leaves the layer's state (OnStateExit) and enters the named one at a normalized time (OnStateEnter,
        // then the events at that time).
        void ChangeState(LayerState state, int layer, string stateName, float normalizedTime, bool exit)
        {
            if (exit) ForEachBehaviour(b => b.OnStateExit(this, Info(state), layer));
            AnimatorStateDescription described = Describe(stateName);
            state.Name = stateName;
            state.State = described;
            state.Motion = described;
            // For a blend tree, this stub plays the one motion whose threshold lies nearest the
            // blend parameter. It picks that motion only when the state is entered. Unity weights
            // several motions and keeps following the parameter while the state plays.
            if (described != null && !string.IsNullOrEmpty(described.blendParameter) && described.motions.Count > 0)
            {
                float value = GetFloat(described.blendParameter);
                foreach (AnimatorMotionDescription motion in described.motions)
                {
                    if (state.Motion == described || Mathf.Abs(motion.threshold - value) < Mathf.Abs(state.Motion.threshold - value)) state.Motion = motion;
                }
            }
            state.Time = normalizedTime * Length(state);
            int serial = ++state.Serial;
            ForEachBehaviour(b => b.OnStateEnter(this, Info(state), layer));
            if (state.Serial == serial) SendEvents(state, state.Time - 1e-5f, state.Time);
        }

        /// <summary>
        /// This stub builds one instance of each behaviour the controller lists, once per animator.
        /// It calls every instance on every state change of every layer. In Unity, a behaviour runs
        /// only for the state or state machine it is attached to.
        /// </summary>
        void ForEachBehaviour(Action<StateMachineBehaviour> call)
        {
            if (m_StateMachineBehaviours == null)
            {
                m_StateMachineBehaviours = new List<StateMachineBehaviour>();
                foreach (string typeName in m_Controller != null ? m_Controller.m_Behaviours : new List<string>())
                {
                    Type type = null;
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (type == null) type = assembly.GetType(typeName);
                    }
                    if (type != null) m_StateMachineBehaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(type));
                    else Debug.LogWarning("No StateMachineBehaviour type " + typeName);
                }
            }
            foreach (StateMachineBehaviour behaviour in m_StateMachineBehaviours)
            {
                try
                {
                    call(behaviour);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, this);
                }
            }
        }

        // Sends the clip's events whose times lie in (from, to]; false when one of them changed the state.
        bool SendEvents(LayerState state, float from, float to)
        {
            if (state.Motion == null || state.Motion.events.Count == 0) return true;
            float length = Length(state);
            int serial = state.Serial;
            int first = state.State.loop ? Mathf.FloorToInt(from / length) : 0;
            int last = state.State.loop ? Mathf.FloorToInt(to / length) : 0;
            for (int cycle = first; cycle <= last; cycle++)
            {
                foreach (AnimationEventDescription e in state.Motion.events.ToArray())
                {
                    float time = cycle * length + e.time;
                    if (time <= from || time > to) continue;
                    SendEvent(e);
                    if (state.Serial != serial || m_Destroyed || !isActiveAndEnabled) return false;
                }
            }
            return true;
        }

        // As Unity does: the function on every script of the GameObject, with the argument its parameter takes.
        void SendEvent(AnimationEventDescription e)
        {
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (!(component is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo method = null;
                for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == e.function && m.GetParameters().Length <= 1) method = m;
                    }
                }
                if (method == null) continue;
                ParameterInfo[] ps = method.GetParameters();
                object[] args = null;
                // In this stub, a parameter of any other type gets null. Unity passes the
                // AnimationEvent itself to a method that takes an AnimationEvent, and the event's
                // object reference to one that takes an Object.
                if (ps.Length == 1)
                {
                    Type type = ps[0].ParameterType;
                    if (type.IsEnum) args = new[] { Enum.ToObject(type, e.intParameter) };
                    else if (type == typeof(int)) args = new object[] { e.intParameter };
                    else if (type == typeof(float)) args = new object[] { e.floatParameter };
                    else if (type == typeof(string)) args = new object[] { e.stringParameter };
                    else args = new object[] { null };
                }
                try
                {
                    method.Invoke(mb, args);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex, mb);
                }
            }
        }

        AnimatorTransitionDescription FindTransition(LayerState state)
        {
            foreach (AnimatorTransitionDescription t in m_Controller.m_AnyState)
            {
                if ((t.canTransitionToSelf || t.to != state.Name) && ConditionsHold(t)) return t;
            }
            foreach (AnimatorTransitionDescription t in state.State.transitions)
            {
                if (t.exitTime >= 0f && state.Time / Length(state) < t.exitTime) continue;
                if (ConditionsHold(t)) return t;
            }
            return null;
        }

        bool ConditionsHold(AnimatorTransitionDescription transition)
        {
            foreach (string condition in transition.conditions)
            {
                string[] words = condition.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                bool negate = words[0].StartsWith("!");
                Parameter p = Find(negate ? words[0].Substring(1) : words[0], AnimatorControllerParameterType.Bool, false);
                if (p == null) return false;
                if (words.Length < 3)
                {
                    if (p.Bool == negate) return false;
                    continue;
                }
                float value = p.Type == AnimatorControllerParameterType.Int ? p.Int : p.Float;
                float threshold = float.Parse(words[2], CultureInfo.InvariantCulture);
                bool holds = words[1] == ">" ? value > threshold : words[1] == "<" ? value < threshold : words[1] == "==" ? value == threshold : value != threshold;
                if (!holds) return false;
            }
            return true;
        }

        // The GameObject was deactivated: back to the default state and parameters when it comes back.
        internal void ResetOnDisable()
        {
            m_Parameters = null;
            m_Layers.Clear();
        }
    }
}
