/*
 * Holds references to an XAnimator and an XSpriteRenderer found on this object or its children.
 * AutoGetComponents always overwrites both, while OnInit only looks up whichever reference is
 * still null, keeping any already assigned.
 */
namespace ObmeRix
{
    /// <summary> 애니메이터와 스프라이트 렌더러를 함께 가진 오브젝트 </summary>
    public class XSpriteAnimator : XBehaviour
    {
        public XAnimator xAnimator;
        public XSpriteRenderer xRenderer;

        public override void AutoGetComponents()
        {
            xAnimator = GetComponentInChildren<XAnimator>();
            xRenderer = GetComponentInChildren<XSpriteRenderer>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (xAnimator == null)
            {
                xAnimator = GetComponentInChildren<XAnimator>();
            }

            if (xRenderer == null)
            {
                xRenderer = GetComponentInChildren<XSpriteRenderer>();
            }
        }
    }
}
