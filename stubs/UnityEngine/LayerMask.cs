// Stands in for Unity's UnityEngine.LayerMask: a 32-bit layer mask, convertible to and from int,
// with the layer-name table (Unity's built-in layers; the host may name project layers with SetLayerName).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public struct LayerMask
    {
        [JsonProperty("m_Mask")] int m_Mask;

        static readonly string[] s_LayerNames = CreateBuiltinNames();

        static string[] CreateBuiltinNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>Not Unity API: names a project layer (Unity keeps these in the project's tag manager).</summary>
        public static void SetLayerName(int layer, string layerName) { s_LayerNames[layer] = layerName; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
            {
                if (s_LayerNames[i] != null && s_LayerNames[i] == layerName) return i;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
