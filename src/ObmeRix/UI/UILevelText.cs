/*
 * Level label: writes the max-level text or colored or plain level text from StringGetter, and
 * switches to the select-level text while selected.
 */
namespace ObmeRix.UI
{
    public class UILevelText : XBehaviour
    {
        public UCBaseText Text;

        public bool UseColor;

        private int level;

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        /// <summary>
        /// Fetches the text component at init when it was not assigned beforehand.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            if (Text == null)
            {
                Text = GetComponent<UCBaseText>();
            }
        }

        /// <summary>
        /// Stores the level so Select and Deselect can redraw it; Setup must run before them.
        /// </summary>
        public void Setup(int level, bool isMax)
        {
            this.level = level;
            if (isMax)
            {
                Text.SetText(StringGetter.GetLevelMax());
            }
            else
            {
                if (UseColor)
                {
                    Text.SetText(StringGetter.GetColorLevel(level));
                }
                else
                {
                    Text.SetText(StringGetter.GetLevel(level));
                }
            }
        }

        public void Select()
        {
            Text.SetText(StringGetter.GetSelectLevel(level));
        }

        /// <summary>
        /// Always writes the plain level text, whatever UseColor or the max state was.
        /// </summary>
        public void Deselect()
        {
            Text.SetText(StringGetter.GetLevel(level));
        }
    }
}
