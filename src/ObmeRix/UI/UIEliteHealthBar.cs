/*
 * Health bar for elite monsters, with the progress bar on the same object and an icon under Canvas
 * Group/Icon that shows a risk-trait skill sprite looked up by name.
 */
namespace ObmeRix.UI
{
    public class UIEliteHealthBar : XBehaviour
    {
        public UIProgressBar ProgressBar;
        public UCBaseImage EliteIconImage;

        public override void AutoGetComponents()
        {
            ProgressBar = GetComponent<UIProgressBar>();
            EliteIconImage = this.FindComponent<UCBaseImage>("Canvas Group/Icon");
        }

        public void SetIcon(string iconName)
        {
            if (EliteIconImage != null)
            {
                var icon = SpriteEx.GetRiskTraitSkillSprite(iconName);
                EliteIconImage.SetSprite(icon);
            }
        }
    }
}
