/*
 * HUD panel with a collect counter and its currency icon, a remaining-time counter with a
 * background image, and a failure banner that slides in with DOTween. On STAGE_STARTED it hands
 * itself to GameApp.port through SetStagePortHUD. On BOSS_ROOM_STARTED it stores the battle type
 * and snaps the failure banner back off-screen. Its canvas group starts transparent. Each setter
 * does nothing when its target reference is unassigned.
 */
using DG.Tweening;
using UnityEngine;

namespace ObmeRix.UI {
    public class HUDStagePort : XBehaviour {

        public UICanvasGroupFader Fader;

        public UCBaseImage LastTimeBackgroundImage;
        public UCBaseText LastTimeText;
        public UCBaseText FailedText;

        public UCBaseText CollectValueText;
        public UCBaseImage CollectCurrencyImage;

        private BattleTypes m_battleType;

        /// <summary>
        /// Local X positions of the failure banner: hidden at -200, overshooting to 10, then
        /// settling at 0.
        /// </summary>
        private const float FAILED_TEXT_START_POSITION_X = -200.0f;
        private const float FAILED_TEXT_VIA_POSITION_X = 10.0f;
        private const float FAILED_TEXT_END_POSITION_X = 0.0f;

        protected override void OnInit() {
            base.OnInit();

            // If no fader is assigned, the first one in the children is used. Then the panel is
            // hidden.
            if (Fader == null) {
                Fader = GetComponentInChildren<UICanvasGroupFader>();
            }

            if (Fader != null) {
                Fader.SetAlpha(0.0f);
            }
        }

        protected override void OnStart() {
            base.OnStart();

            // Registered in OnStart and removed in OnRelease, so stage or boss-room events raised
            // before OnStart are not seen.
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent<BattleTypes>.Register(GlobalEventType.BOSS_ROOM_STARTED, OnBattleStarted);
        }

        protected override void OnRelease() {
            base.OnRelease();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent<BattleTypes>.Unregister(GlobalEventType.BOSS_ROOM_STARTED, OnBattleStarted);
        }

        private void OnStageStarted() {
            // Skipped when GameApp.port is null, so no port is handed this HUD.
            if (GameApp.port != null) {
                GameApp.port.SetStagePortHUD(this);
            }
        }

        /// <summary>
        /// Puts the failure banner back off-screen at each boss-room start, but only when a port
        /// object exists.
        /// </summary>
        private void OnBattleStarted(BattleTypes battleType) {
            m_battleType = battleType;

            if (GameApp.port != null) {
                HideFailedText();
            }
        }

        public void SetCollectCount(int count, int maxCount) {
            if (CollectValueText != null) {
                // A count that reaches or passes the maximum uses the error colour, and any lower
                // count uses the disabled colour. Only the count is coloured: 5 of 5 gives a
                // coloured "5" followed by "/5".
                if (count >= maxCount) {
                    string value = string.Format("{0}/{1}", ColorStringEx.ToErrorString(count), maxCount);
                    CollectValueText.SetText(value);
                }
                else {
                    string value = string.Format("{0}/{1}", ColorStringEx.ToDisableString(count), maxCount);
                    CollectValueText.SetText(value);
                }
                // The punch-scale effect plays on every call, even when the value has not changed.
                CollectValueText.PunchScale1Rewind();
            }
        }

        public void SetCollectCurrency(CurrencyNames currencyName) {
            if (CollectCurrencyImage != null) {
                var sprite = ResourcesManager.LoadSprite(currencyName.GetPixelCurrencyTextureName());
                CollectCurrencyImage.SetSprite(sprite);
            }
        }

        public void ResetCollectLastTime() {
            if (LastTimeText != null) {
                LastTimeText.SetText(null);
            }
        }

        public void SetCollectLastTime(float lastTime) {
            if (LastTimeText != null) {
                // Rounds up, so 2.1 seconds left shows "3". "0" appears only once lastTime is at
                // or below zero.
                string value = Mathf.CeilToInt(lastTime).ToString();
                LastTimeText.SetText(value);
                LastTimeText.PunchScale1Rewind();
            }
        }

        public void ShowCollectLastTimeBackground() {
            if (LastTimeBackgroundImage != null) {
                LastTimeBackgroundImage.SetEnabled(true);
            }
        }

        public void HideCollectLastTimeBackground() {
            if (LastTimeBackgroundImage != null) {
                LastTimeBackgroundImage.SetEnabled(false);
            }
        }

        /// <summary>
        /// Two chained one-second tweens move the banner from its current X to 10, then back to 0,
        /// giving a small overshoot. It slides in from the left only if HideFailedText has first
        /// placed it at -200.
        /// </summary>
        public void ShowFailedText() {
            if (FailedText != null) {
                var tweener = FailedText.rectTransform.DOLocalMoveX(FAILED_TEXT_VIA_POSITION_X, 1.0f);
                tweener.onComplete = () => {
                    tweener = null;
                    FailedText.rectTransform.DOLocalMoveX(FAILED_TEXT_END_POSITION_X, 1.0f);
                };
            }
        }

        public void HideFailedText() {
            if (FailedText != null) {
                // Snaps the banner to X -200 and Y 0 at once, with no tween.
                FailedText.rectTransform.anchoredPosition = Vector2.right * FAILED_TEXT_START_POSITION_X;
            }
        }
    }
}
