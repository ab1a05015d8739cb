/*
 * A settings list entry that, when confirmed, tells its parent UCSettingControl to reset all its
 * items. Select and Deselect switch a focus image and the text's select color. ResetValues, Setup,
 * Refresh and Cancel do nothing. The parent control is located by searching upward in
 * AutoGetComponents.
 */
namespace ObmeRix.UI {
    public class UCSettingInitializer : UCSettingControlItem {
        public UCBaseImage Focus;
        public UCBaseText Text;
        public UCSettingControl SettingControl;

        public override Types Type { get { return Types.Initializer; } }

        public override void AutoGetComponents() {
            Focus = this.FindComponent<UCBaseImage>("Focus");
            Text = GetComponentInChildren<UCBaseText>();
            SettingControl = this.FindFirstParentCompnent<UCSettingControl>();
        }

        public override void ResetValues() {
        }

        public override void Setup() {
        }

        public override void Refresh() {
        }

        public override void Select() {
            if (Focus != null) {
                Focus.SetActive(true);
            }
            if (Text != null) {
                Text.RefreshSelectColor(TextStates.Selected);
            }
        }

        public override void Deselect() {
            if (Focus != null) {
                Focus.SetActive(false);
            }
            if (Text != null) {
                Text.RefreshSelectColor(TextStates.Enabled);
            }
        }

        /// <summary>
        /// Always reports true, because the reset has already run by the time it returns.
        /// </summary>
        public override bool Decide() {
            Execute();
            return true;
        }

        public override void Cancel() {
        }

        /// <summary>
        /// Relies on AutoGetComponents having found a parent UCSettingControl; the parent's
        /// ResetItems does the actual reset.
        /// </summary>
        public override void Execute() {
            SettingControl.ResetItems();
        }
    }
} // end namespace ObmeRix.UI
