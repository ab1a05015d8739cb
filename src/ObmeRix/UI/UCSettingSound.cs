/*
 * A settings list entry for one volume channel (master, music or SFX), shown as the fill of a
 * UIProgressBar. SoundUp and SoundDown step the stored volume by 0.1, clamped to 0..1, and then
 * call Refresh, which copies the stored volume into the bar. ResetValues sets the channel back to
 * full volume (1). Decide returns false and Cancel and Execute do nothing, so the volume changes
 * only through SoundUp, SoundDown and ResetValues.
 */
using UnityEngine;

namespace ObmeRix.UI {
    public class UCSettingSound : UCSettingControlItem {
        public UCBaseImage Focus;
        public UCBaseText Text;
        public UIProgressBar ProgressBar;
        public AudioTypes AudioType;

        protected bool m_isDecided;

        public override Types Type { get { return Types.ProgressBar; } }

        public override void AutoGetComponents() {
            Focus = this.FindComponent<UCBaseImage>("Focus");
            Text = GetComponentInChildren<UCBaseText>();
            ProgressBar = GetComponentInChildren<UIProgressBar>();
        }

        public override void AutoSetting() {
            Refresh();
        }

        /// <summary>
        /// Without a ProgressBar the method returns before touching anything, so the stored volume
        /// is not reset either.
        /// </summary>
        public override void ResetValues() {
            if (ProgressBar == null) {
                return;
            }

            switch (AudioType) {
                case AudioTypes.Master:
                    GameApp.data.setting.SetMasterVolume(1);
                    ProgressBar.SetFillAmount(GameApp.data.setting.MasterVolume);
                    break;
                case AudioTypes.Music:
                    GameApp.data.setting.SetMusicVolume(1);
                    ProgressBar.SetFillAmount(GameApp.data.setting.MusicVolume);
                    break;
                case AudioTypes.SFX:
                    GameApp.data.setting.SetSFXVolume(1);
                    ProgressBar.SetFillAmount(GameApp.data.setting.SfxVolume);
                    break;
            }
        }

        public override void Setup() {
            Refresh();
        }

        /// <summary>
        /// An AudioType that matches no case leaves the bar as it is. Volumes are read from
        /// GameApp.data with no null check, so data must be loaded first.
        /// </summary>
        public override void Refresh() {
            if (ProgressBar == null) {
                return;
            }

            switch (AudioType) {
                case AudioTypes.Master:
                    ProgressBar.SetFillAmount(GameApp.data.setting.MasterVolume);
                    break;
                case AudioTypes.Music:
                    ProgressBar.SetFillAmount(GameApp.data.setting.MusicVolume);
                    break;
                case AudioTypes.SFX:
                    ProgressBar.SetFillAmount(GameApp.data.setting.SfxVolume);
                    break;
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
        /// Returns false: confirming does nothing on this entry.
        /// </summary>
        public override bool Decide() {
            return false;
        }

        public override void Cancel() {
        }

        public override void Execute() {
        }

        /// <summary>
        /// Example: a volume of 0.95 plus 0.1 gives 1.05, which is clamped to 1. Float steps can
        /// land slightly off round tenths, such as 0.3 plus 0.1.
        /// </summary>
        public void SoundUp() {
            switch (AudioType) {
                case AudioTypes.Master:
                    float accValume1 = Mathf.Clamp01(GameApp.data.setting.MasterVolume + 0.1f);
                    GameApp.data.setting.SetMasterVolume(accValume1);
                    Refresh();
                    break;
                case AudioTypes.Music:
                    float accValume2 = Mathf.Clamp01(GameApp.data.setting.MusicVolume + 0.1f);
                    GameApp.data.setting.SetMusicVolume(accValume2);
                    Refresh();
                    break;
                case AudioTypes.SFX:
                    float accValume3 = Mathf.Clamp01(GameApp.data.setting.SfxVolume + 0.1f);
                    GameApp.data.setting.SetSFXVolume(accValume3);
                    Refresh();
                    break;
            }
        }

        /// <summary>
        /// Example: a volume of 0.05 minus 0.1 gives -0.05, which is clamped to 0.
        /// </summary>
        public void SoundDown() {
            switch (AudioType) {
                case AudioTypes.Master:
                    float accValume1 = Mathf.Clamp01(GameApp.data.setting.MasterVolume - 0.1f);
                    GameApp.data.setting.SetMasterVolume(accValume1);
                    Refresh();
                    break;
                case AudioTypes.Music:
                    float accValume2 = Mathf.Clamp01(GameApp.data.setting.MusicVolume - 0.1f);
                    GameApp.data.setting.SetMusicVolume(accValume2);
                    Refresh();
                    break;
                case AudioTypes.SFX:
                    float accValume3 = Mathf.Clamp01(GameApp.data.setting.SfxVolume - 0.1f);
                    GameApp.data.setting.SetSFXVolume(accValume3);
                    Refresh();
                    break;
            }
        }
    }
} // end namespace ObmeRix.UI
