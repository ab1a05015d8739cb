/*
 * Shows a grade name, or a transition written as previous→current when a different previous grade
 * is given. Both Setup overloads store the grades and then refresh the text and the font.
 */
namespace ObmeRix.UI
{
    public class UCGradeText : UCBaseText
    {
        public GradeNames GradeName;
        public GradeNames PrevGradeName;

        public void Setup(GradeNames gradeName)
        {
            // Clears any earlier previous grade so that an old transition does not stay on screen.
            PrevGradeName = GradeNames.None;
            GradeName = gradeName;

            RefreshText();
            RefreshFont();
        }

        public void Setup(GradeNames prevGradeName, GradeNames gradeName)
        {
            PrevGradeName = prevGradeName;
            GradeName = gradeName;

            RefreshText();
            RefreshFont();
        }

        public override void RefreshText()
        {
            // A previous grade equal to the current one counts as no change and shows the single
            // name.
            if (PrevGradeName == GradeNames.None || PrevGradeName == GradeName)
            {
                string text = StringGetter.GetGradeName(GradeName);
                SetText(text);
            }
            else
            {
                string text = string.Format("{0}→{1}", StringGetter.GetGradeName(PrevGradeName), StringGetter.GetGradeName(GradeName));
                SetText(text);
            }
        }
    }
}
