// Stands in for Unity's UnityEngine.Animator and AnimatorStateInfo. It keeps parameters (float, int,
// bool, trigger) and the current state of each layer; it runs no clips and no transitions, so animation
// events and state changes come from Play or from whoever stands in for the clips (the host, a test).
// The parameters are those of its RuntimeAnimatorController when the controller lists some (setting an
// unknown one then logs a warning, as Unity does); with no list, any parameter set is kept.
// Play takes effect at the animator's next update (once a frame, after Update), as in Unity; from then
// normalizedTime grows by deltaTime * speed / the state's length (1 s unless the controller says).
using System;
using System.Collections.Generic;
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
        }

        Dictionary<string, Parameter> m_Parameters;
        readonly List<LayerState> m_Layers = new List<LayerState>();
        int m_LastUpdateFrame = -1;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Parameters = null;
                m_Layers.Clear();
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
            LayerState state = Layer(layer);
            state.PendingName = stateName ?? "";
            state.PendingNormalizedTime = normalizedTime;
        }

        AnimatorStateDescription Describe(string stateName)
        {
            return m_Controller != null ? m_Controller.FindState(StringToHash(stateName)) : null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            AnimatorStateDescription d = Describe(state.Name);
            float length = d != null && d.length > 0f ? d.length : 1f;
            return new AnimatorStateInfo
            {
                m_ShortNameHash = StringToHash(state.Name),
                m_FullPathHash = StringToHash("Base Layer." + state.Name),
                m_NormalizedTime = state.Time / length,
                m_Length = length,
                m_Speed = 1f
            };
        }

        // Called by EngineLoop once a frame, after Update: applies Play and advances the state time.
        internal void AnimatorUpdate(float deltaTime)
        {
            if (m_LastUpdateFrame == Time.frameCount) return;
            m_LastUpdateFrame = Time.frameCount;
            for (int i = 0; i < m_Layers.Count; i++)
            {
                LayerState state = m_Layers[i];
                if (state.PendingName != null)
                {
                    bool restart = state.PendingName != state.Name || !float.IsNegativeInfinity(state.PendingNormalizedTime);
                    state.Name = state.PendingName;
                    if (restart)
                    {
                        AnimatorStateDescription d = Describe(state.Name);
                        float length = d != null && d.length > 0f ? d.length : 1f;
                        float start = float.IsNegativeInfinity(state.PendingNormalizedTime) ? 0f : state.PendingNormalizedTime;
                        state.Time = start * length;
                    }
                    state.PendingName = null;
                    state.PendingNormalizedTime = float.NegativeInfinity;
                    continue;
                }
                state.Time += deltaTime * m_Speed;
            }
        }
    }
}
