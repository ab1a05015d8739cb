// Stands in for Unity's renderers: Renderer (enabled, material with a per-renderer copy made on first
// use of .material as in Unity, sharedMaterial, sorting layer and order), SpriteRenderer (sprite, color,
// flip, draw mode, size) and LineRenderer (positions). Nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Keeps renderer state in plain fields; the only logic is the material getter's one-time copy,
    /// which sharedMaterial then returns until it is set again, and positionCount, which resizes
    /// the position array, keeping existing points and padding new ones with zero vectors.
    /// </summary>
    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;
        Material m_InstanceMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_InstanceMaterial ?? m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_InstanceMaterial = null;
            }
        }

        public Material material
        {
            get
            {
                if (m_InstanceMaterial == null)
                {
                    Material source = m_SharedMaterial ?? new Material(Shader.Find("Sprites/Default"));
                    m_InstanceMaterial = new Material(source);
                    m_InstanceMaterial.name = source.name + " (Instance)";
                }
                return m_InstanceMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_InstanceMaterial = value;
            }
        }

        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public SpriteDrawMode drawMode { get { return m_DrawMode; } set { m_DrawMode = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

    }
}
