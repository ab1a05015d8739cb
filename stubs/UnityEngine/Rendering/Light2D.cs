// Stands in for the Universal Render Pipeline's 2D light (UnityEngine.Experimental.Rendering.Universal
// .Light2D): color and intensity kept as state; nothing is lit.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Intensity = 1f;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }
}
