/*
 * Binds one loading tip to its title and description texts through Index, which picks both the
 * child objects to look up and the string keys to show.
 */
namespace ObmeRix.UI
{
    public class LoadingTip : XBehaviour
    {
        public int Index;
        public UCBaseText TipTitleText;
        public UCBaseText TipDescText;

        public override void AutoGetComponents()
        {
            TipTitleText = this.FindComponent<UCBaseText>($"Tip Title Text({Index})");
            TipDescText = this.FindComponent<UCBaseText>($"Tip Desc Text({Index})");
        }

        public override void AutoSetting()
        {
            if (TipTitleText != null)
            {
                // With Index 3 the keys become Loading_Title3 and Loading_Description3, and
                // Refresh is called so each text shows its new key.
                TipTitleText.StringKey = $"Loading_Title{Index}";
                TipTitleText.Refresh();
            }

            if (TipDescText != null)
            {
                TipDescText.StringKey = $"Loading_Description{Index}";
                TipDescText.Refresh();
            }
        }
    }
}
