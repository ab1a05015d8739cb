// Stands in for TextMesh Pro (Unity Technologies): TMPro.TMP_Text, the base of TextMesh Pro's text components.
// A UI graphic (colour, raycastTarget, rectTransform, CrossFadeColor come from Graphic) that keeps its text and
// font size; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;
        [SerializeField]
        protected float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }
}
