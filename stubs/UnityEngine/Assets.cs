// Stands in for Unity's asset types. The game's art and sound are not here: Resources hands out blank
// placeholders named after their path, which carry only the state the code sets on them.
//   Sprite, Texture, Texture2D, AudioClip (length, from a JSON description if one exists), Font,
//   TextAsset (text/bytes of a data file), Shader, RuntimeAnimatorController (parameters, states, clips,
//   transitions and behaviours an Animator plays, from a JSON description), AnimatorControllerParameter.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width = 1;
        [SerializeField] int m_Height = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] Texture2D m_Texture;

        Sprite() { }

        public Rect rect { get { return m_Rect; } }
        public Texture2D texture { get { return m_Texture; } }

    }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        AudioClip() { }

        public float length { get { return m_Length; } }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }

    public sealed class Shader : Object
    {
        Shader() { }

        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class TextAsset : Object
    {
        string m_Text = "";
        byte[] m_Bytes = new byte[0];

        public TextAsset() { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
            m_Text = Encoding.UTF8.GetString(bytes);
        }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return m_Text; }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        [JsonProperty("name")] [SerializeField] internal string m_Name = "";
        [JsonProperty("type")] [SerializeField] internal AnimatorControllerParameterType m_Type = AnimatorControllerParameterType.Float;
        [JsonProperty("defaultFloat")] [SerializeField] internal float m_DefaultFloat;
        [JsonProperty("defaultInt")] [SerializeField] internal int m_DefaultInt;
        [JsonProperty("defaultBool")] [SerializeField] internal bool m_DefaultBool;

        public string name { get { return m_Name; } set { m_Name = value; } }
        public int nameHash { get { return Animator.StringToHash(m_Name); } }
        public AnimatorControllerParameterType type { get { return m_Type; } set { m_Type = value; } }
        public float defaultFloat { get { return m_DefaultFloat; } set { m_DefaultFloat = value; } }
        public int defaultInt { get { return m_DefaultInt; } set { m_DefaultInt = value; } }
        public bool defaultBool { get { return m_DefaultBool; } set { m_DefaultBool = value; } }
    }

    // A state of an animator controller as the stand-in knows it: its name, its clip (length, loop, the
    // events the clip calls at their times; or one clip per threshold of a float parameter, as a 1D blend
    // tree picks it when the state is entered), a float parameter that multiplies its speed, and the
    // transitions that leave it.
    [Serializable]
    public class AnimatorStateDescription : AnimatorMotionDescription
    {
        public string name = "";
        public bool loop;
        public string speedParameter;
        public string blendParameter;
        public List<AnimatorMotionDescription> motions = new List<AnimatorMotionDescription>();
        public List<AnimatorTransitionDescription> transitions = new List<AnimatorTransitionDescription>();
    }

    [Serializable]
    public class AnimatorMotionDescription
    {
        public float threshold;
        public float length = 1f;
        public List<AnimationEventDescription> events = new List<AnimationEventDescription>();
    }

    // A clip's animation event: at `time` seconds the function is called by name, with the argument that
    // its parameter takes (int, an enum, float or string), on every script of the animator's GameObject.
    [Serializable]
    public class AnimationEventDescription
    {
        public float time;
        public string function = "";
        public int intParameter;
        public float floatParameter;
        public string stringParameter = "";
    }

    // A transition: to a state, when every condition holds ("Trigger" or "Bool", "!Bool", "Float > 0.5",
    // "Float < 0.5", "Float == 2", "Float != 2") and, with an exit time (0 or more), once the state's
    // normalized time reaches it. The triggers of its conditions are used up when it fires. Zero duration: no blending.
    [Serializable]
    public class AnimatorTransitionDescription
    {
        public string to = "";
        public List<string> conditions = new List<string>();
        public float exitTime = -1f;
        public bool canTransitionToSelf;
    }

    public class RuntimeAnimatorController : Object
    {
        [JsonProperty("parameters")] [SerializeField] internal List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
        [JsonProperty("states")] [SerializeField] internal List<AnimatorStateDescription> m_States = new List<AnimatorStateDescription>();
        [JsonProperty("defaultState")] [SerializeField] internal string m_DefaultState = "";
        // Transitions from Any State, tried before those of the current state.
        [JsonProperty("anyState")] [SerializeField] internal List<AnimatorTransitionDescription> m_AnyState = new List<AnimatorTransitionDescription>();
        // The StateMachineBehaviour types (full names) on the layer's state machine: each Animator gets its own.
        [JsonProperty("behaviours")] [SerializeField] internal List<string> m_Behaviours = new List<string>();

        internal AnimatorStateDescription FindState(int hash)
        {
            foreach (AnimatorStateDescription s in m_States)
            {
                if (Animator.StringToHash(s.name) == hash) return s;
            }
            return null;
        }
    }
}
