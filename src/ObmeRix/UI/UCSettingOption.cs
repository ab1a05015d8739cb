/*
 * A settings list entry that toggles one stored boolean setting, chosen by Option, and shows its
 * state with SelectedImage (Execute shows it, Cancel hides it). Decide flips the stored value and
 * then calls Refresh, which reads the value back through Check and redraws. The EasyMode entry
 * hides itself in the GameMain scene once the stage difficulty is above zero. Whenever this
 * entry's visibility changes, the parent SettingControl runs RefreshItems and then Initialize, so
 * the parent's item set is rebuilt around the change. ResetValues restores the defaults:
 * vibration, camera shake and damage text on, easy mode off.
 */
namespace ObmeRix.UI {
    public class UCSettingOption : UCSettingControlItem {
        public enum Options {
            Vibration = 0,
            CameraShake,
            DamageText,
            EasyMode,
        }

        public UCBaseImage Focus;
        public UCBaseText Text;
        public UCSettingControl SettingControl;

        public UCBaseImage SelectedImage;

        public Options Option;

        public override Types Type { get { return Types.Option; } }

        public override void AutoGetComponents() {
            Focus = this.FindComponent<UCBaseImage>("Focus");
            Text = GetComponentInChildren<UCBaseText>();
            SelectedImage = this.FindComponent<UCBaseImage>("#Content/Selected");
            SettingControl = this.FindFirstParentCompnent<UCSettingControl>();
        }

        /// <summary>
        /// Does nothing when game data is not loaded. Only the stored value changes here; the
        /// checkmark updates on the next Refresh.
        /// </summary>
        public override void ResetValues() {
            if (GameApp.data == null) {
                return;
            }

            switch (Option) {
                case Options.Vibration:
                    GameApp.data.setting.SetVibration(true);
                    break;
                case Options.CameraShake:
                    GameApp.data.setting.SetCameraShake(true);
                    break;
                case Options.DamageText:
                    GameApp.data.setting.SetShowFloatyText(true);
                    break;
                case Options.EasyMode:
                    GameApp.data.setting.SetEasyMode(false);
                    break;
            }
        }

        public override void Setup() {
            Refresh();
        }

        /// <summary>
        /// Returns true only when all four conditions hold: the option is EasyMode, the active
        /// scene is named "GameMain", data is loaded, and Difficulty is above 0. For example,
        /// Difficulty 0 in GameMain gives false, so the entry stays visible.
        /// </summary>
        private bool TryDeactivate() {
            if (Option != Options.EasyMode) {
                return false;
            }

            if (XGameApp.ActiveSceneName != "GameMain") {
                return false;
            }

            if (GameApp.data == null) {
                return false;
            }
            return (GameApp.data.stage.Difficulty > 0);
        }

        /// <summary>
        /// The parent refresh runs only when the active state actually changes, so repeated Refresh
        /// calls stay cheap. A hidden entry skips Check, leaving SelectedImage as it was.
        /// </summary>
        public override void Refresh() {
            if (TryDeactivate()) {
                if (this.ActiveInHierarchy) {
                    SetActive(false);
                    SettingControl.RefreshItems();
                    SettingControl.Initialize();
                }
            }
            else {
                if (!this.ActiveInHierarchy) {
                    SetActive(true);
                    SettingControl.RefreshItems();
                    SettingControl.Initialize();
                }

                if (Check()) {
                    Execute();
                }
                else {
                    Cancel();
                }
            }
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
        /// Returns false when data is not loaded or the option matches no case, so the checkmark is
        /// cleared.
        /// </summary>
        public bool Check() {
            if (GameApp.data != null) {
                switch (Option) {
                    case Options.Vibration:
                        return GameApp.data.setting.Vibration;
                    case Options.CameraShake:
                        return GameApp.data.setting.CameraShake;
                    case Options.DamageText:
                        return GameApp.data.setting.ShowFloatyText;
                    case Options.EasyMode:
                        return GameApp.data.setting.EasyMode;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the value after the toggle, or false when data is not loaded. The Refresh call
        /// afterwards updates the checkmark and, for EasyMode, may hide the entry.
        /// </summary>
        public override bool Decide() {
            bool result = false;
            if (GameApp.data != null) {
                switch (Option) {
                    case Options.Vibration:
                        GameApp.data.setting.SetVibration(!GameApp.data.setting.Vibration);
                        result = GameApp.data.setting.Vibration;
                        break;
                    case Options.CameraShake:
                        GameApp.data.setting.SetCameraShake(!GameApp.data.setting.CameraShake);
                        result = GameApp.data.setting.CameraShake;
                        break;
                    case Options.DamageText:
                        GameApp.data.setting.SetShowFloatyText(!GameApp.data.setting.ShowFloatyText);
                        result = GameApp.data.setting.ShowFloatyText;
                        break;
                    case Options.EasyMode:
                        GameApp.data.setting.SetEasyMode(!GameApp.data.setting.EasyMode);
                        result = GameApp.data.setting.EasyMode;
                        break;
                }
            }
            Refresh();
            return result;
        }

        public override void Cancel() {
            if (SelectedImage != null) {
                SelectedImage.SetActive(false);
            }
        }

        public override void Execute() {
            if (SelectedImage != null) {
                SelectedImage.SetActive(true);
            }
        }
    }
} // end namespace ObmeRix.UI
