// Stands in for Unity's UnityEngine.Material: named shader properties (colors, floats, ints) kept as
// state. With no shaders to read, every property name is accepted
// (HasProperty answers true) and one never set reads as its zero value; "_Color" is the main color.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            m_Shader = shader;
            if (shader != null) name = shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            CopyPropertiesFromMaterial(source);
        }

        Material() { }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return true; }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : (name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
        }

        internal override void OnAssetCloned() { CopyPropertiesFromMaterial(this); }
    }
}
