// Stands in for Unity UI's graphics (UnityEngine.UI): Graphic (color, material, raycastTarget,
// CrossFadeColor tinting the CanvasRenderer over time as in Unity), MaskableGraphic, Image (sprite,
// fill amount, type, SetNativeSize), Text (text, font, size), and the CanvasRenderer tint.
// Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        Color m_FadeFrom = Color.white;
        Color m_FadeTo = Color.white;
        float m_FadeStart;
        float m_FadeDuration;
        bool m_FadeUnscaled;

        float Now { get { return m_FadeUnscaled ? Time.unscaledTime : Time.time; } }

        public Color GetColor()
        {
            if (m_FadeDuration <= 0f) return m_Color;
            float t = (Now - m_FadeStart) / m_FadeDuration;
            if (t >= 1f)
            {
                m_FadeDuration = 0f;
                m_Color = m_FadeTo;
                return m_Color;
            }
            return Color.Lerp(m_FadeFrom, m_FadeTo, t);
        }

        public void SetColor(Color color)
        {
            // Ends any fade here; in Unity a running CrossFadeColor tween keeps setting the color
            // each frame and overwrites this.
            m_FadeDuration = 0f;
            m_Color = color;
        }

        public float GetAlpha() { return GetColor().a; }

        public void SetAlpha(float alpha)
        {
            Color c = GetColor();
            c.a = alpha;
            SetColor(c);
        }

        internal void FadeTo(Color target, float duration, bool ignoreTimeScale)
        {
            if (duration <= 0f)
            {
                SetColor(target);
                return;
            }
            m_FadeFrom = GetColor();
            m_FadeTo = target;
            m_FadeUnscaled = ignoreTimeScale;
            m_FadeStart = Now;
            m_FadeDuration = duration;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        static Material s_DefaultMaterial;

        public virtual Material defaultMaterial
        {
            get
            {
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                return s_DefaultMaterial;
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                if (r == null) r = gameObject.AddComponent<CanvasRenderer>();
                return r;
            }
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color current = canvasRenderer.GetColor();
            Color target = targetColor;
            if (!useRGB) target = new Color(current.r, current.g, current.b, targetColor.a);
            if (!useAlpha) target.a = current.a;
            canvasRenderer.FadeTo(target, duration, ignoreTimeScale);
        }

        public virtual void SetNativeSize() { }

    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // Sizes the rect to the sprite's pixel size.
        public override void SetNativeSize()
        {
            // Pixels per unit are ignored here; Unity divides the sprite's rect size by the
            // sprite's pixels per unit relative to the canvas reference value.
            if (m_Sprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}
