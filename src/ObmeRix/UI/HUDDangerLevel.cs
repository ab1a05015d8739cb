/*
 * Drives the danger-level panel of the HUD. It fades its canvas group in and out and shows a
 * warning notice that counts down, using the current RiskLevel. It also passes the elite
 * appearance rate and the fill switches on to a progress bar. Every fader and progress-bar call is
 * skipped when that reference is unassigned. The countdown notice reads its format string on first
 * use and redraws only when the count changes.
 */
using UnityEngine;

namespace ObmeRix.UI {
    /// <summary>
    /// 상태창 우측 상단의 레벨 이미지를 관리한다
    /// </summary>
    public class HUDDangerLevel : XBehaviour {

        public Transform Rect;
        public UICanvasGroupFader Fader;
        public UIProgressBar AppearRateProgressbar;

        private string warningFormat;
        /// <summary>
        /// Last countdown value handled. Zero means nothing is shown, so a first call with 0 prints
        /// nothing, and ResetWarningCountdown returns to this state.
        /// </summary>
        private int countdown = 0;

        /// <summary>
        /// Rect is found by the child name "Rect", and the progress bar is the first UIProgressBar
        /// in the children. Fader is not filled here and stays as assigned.
        /// </summary>
        public override void AutoGetComponents() {
            Rect = transform.Find("Rect");
            AppearRateProgressbar = GetComponentInChildren<UIProgressBar>();
        }

        protected override void OnInit() {
            base.OnInit();

            // Starts fully transparent, so the panel stays hidden until a FadeIn call.
            if (Fader != null) {
                Fader.SetAlpha(0.0f);
            }
        }

        /// <summary>
        /// 등급이 화면에 1초 동안 서서히 나타난다
        /// </summary>
        public void FadeIn() {
            if (Fader != null) {
                Fader.SetDuration(1.0f);
                Fader.FadeIn();
            }
        }

        /// <summary>
        /// 등급이 화면에서 1초 동안 서서히 사라진다
        /// </summary>
        public void FadeOut() {
            if (Fader != null) {
                Fader.SetDuration(1.0f);
                Fader.FadeOut();
            }
        }

        /// <summary>
        /// 등급이 화면에 duration 동안 서서히 나타난다
        /// </summary>
        public void FadeIn(float duration) {
            if (Fader != null) {
                Fader.SetDuration(duration);
                Fader.FadeIn();
            }
        }

        /// <summary>
        /// 등급이 화면에서 duration 동안 서서히 사라진다
        /// </summary>
        public void FadeOut(float duration) {
            if (Fader != null) {
                Fader.SetDuration(duration);
                Fader.FadeOut();
            }
        }

        public void SetWarningCountdown(int countDown) {
            // The format is fetched once and cached. If the lookup gives null or empty, it is
            // fetched again on the next call.
            if (string.IsNullOrEmpty(warningFormat)) {
                warningFormat = Data.JsonDataManager.FindStringClone("StageRisk_Warning");
            }

            // Repeated calls with the same count do nothing, so a caller may report every frame
            // without restarting the notice. For example, calls with 3, 3, 2 show the notice
            // twice.
            if (countdown != countDown) {
                countdown = countDown;

                // A count of zero or below is stored but shows nothing. The format gets the count
                // as {0} and RiskLevel plus one as {1}. With RiskLevel 2 and a count of 5, the
                // arguments are 5 and 3.
                if (countDown > 0) {
                    string warning = string.Format(warningFormat, countDown, GameApp.data.stage.RiskLevel + 1);
                    UIGameNotice.Instance.SetText(warning);
                    UIGameNotice.Instance.Show();
                    UIGameNotice.Instance.FadeOut();
                }
            }
        }

        /// <summary>
        /// Zeroing the stored count makes the next SetWarningCountdown with any positive value show
        /// the notice again, even if it equals the previous count.
        /// </summary>
        public void ResetWarningCountdown() {
            countdown = 0;
            UIGameNotice.Instance.SetText(null);
            UIGameNotice.Instance.Hide();
        }

        public void SetEliteAppearRate(float fillAmount) {
            if (AppearRateProgressbar != null) {
                AppearRateProgressbar.SetFillAmount(fillAmount);
            }
        }

        public void SwitchFrontFill() {
            if (AppearRateProgressbar != null) {
                AppearRateProgressbar.SwitchFrontFill();
            }
        }

        public void DisableFrontFill() {
            if (AppearRateProgressbar != null) {
                AppearRateProgressbar.DisableFrontFill();
            }
        }

        public void SetDiableFill(bool value) {
            if (AppearRateProgressbar != null) {
                AppearRateProgressbar.SetDisableFill(value);
            }
        }
    }
}
