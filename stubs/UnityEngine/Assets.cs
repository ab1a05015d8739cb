// Stands in for Unity's asset types. The game's art and sound are not here: Resources hands out blank
// placeholders named after their path, which carry only the state the code sets on them.
//   Sprite, Texture, Texture2D, AudioClip (length, from a JSON description if one exists), Font,
//   TextAsset (text/bytes of a data file), Shader, RuntimeAnimatorController (parameters and states an
//   Animator uses, from a JSON description if one exists), AnimatorControllerParameter.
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

    // A state of an animator controller as the stand-in knows it: its name and clip length.
    [Serializable]
    public class AnimatorStateDescription
    {
        public string name = "";
        public float length = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        [JsonProperty("parameters")] [SerializeField] internal List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
        [JsonProperty("states")] [SerializeField] internal List<AnimatorStateDescription> m_States = new List<AnimatorStateDescription>();
        [JsonProperty("defaultState")] [SerializeField] internal string m_DefaultState = "";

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
