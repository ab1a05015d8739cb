/*
 * One risk level icon with a pixel-number label. Activate shows the locked sprite with purple
 * digits when Number is at or below the stage RiskMinLevel, and otherwise the active sprite with
 * red digits. Deactivate shows the inactive sprite with white digits. There are two effects: a
 * looping flicker coroutine that toggles EffectImage every 0.25 s, and a one-shot punch that shows
 * EffectImage for 0.15 s. _isActive and _isLock hold the last state set and are read by
 * TryStartFlikerIconEffect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace ObmeRix.UI {
    public class UIDangerLevelIcon : XBehaviour {
        public int Number;

        public UCBaseImage ActivedIconImage;
        public UCBaseImage DeactivedIconImage;
        public UCBaseImage EffectImage;
        public UCBaseImage Degree10Image;
        public UCBaseImage Degree1Image;

        public Sprite ActiveIconSprite;
        public Sprite DeactiveIconSprite;
        public Sprite LockedIconSprite;

        /// <summary>
        /// Holds the running flicker coroutine. It is checked for null so that only one flicker
        /// loop starts.
        /// </summary>
        private Coroutine _flikerCoroutine;
        private bool _isActive;
        private bool _isLock;

        public override void AutoGetComponents() {
            ActivedIconImage = this.FindComponent<UCBaseImage>("Actived Icon Image");
            DeactivedIconImage = this.FindComponent<UCBaseImage>("Deactived Icon Image");
            EffectImage = this.FindComponent<UCBaseImage>("Effect Image");
            Degree10Image = this.FindComponent<UCBaseImage>("Degree10 Image");
            Degree1Image = this.FindComponent<UCBaseImage>("Degree1 Image");
        }

        public override void AutoSetting() {
            Activate();
        }

        public void SetNumber(int number) {
            Number = number;
        }

        /// <summary>
        /// Example: Number 15 gives a ones digit of 5 and a tens digit of FloorToInt(1.5) = 1. Both
        /// digit images are used without null checks, so both must be assigned.
        /// </summary>
        public void SetNumberColor(SpriteEx.PixelNumberColor pixelNumberColor) {
            if (Number > 9) {
                int digit_1 = (Number % 10);
                Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(pixelNumberColor, digit_1));

                int digit_10 = Mathf.FloorToInt(Number * 0.1f);
                Degree10Image.SetSprite(SpriteEx.GetPixelNumberSprite(pixelNumberColor, digit_10));
                Degree10Image.SetEnabled(true);
            }
            else {
                Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(pixelNumberColor, Number));
                Degree10Image.SetEnabled(false);
            }
        }

        /// <summary>
        /// Both images receive the same sprite, so the icon looks the same whichever of them is
        /// visible.
        /// </summary>
        private void ActivateIconSprite() {
            if (ActivedIconImage != null) {
                ActivedIconImage.SetSprite(ActiveIconSprite);
            }
            if (DeactivedIconImage != null) {
                DeactivedIconImage.SetSprite(ActiveIconSprite);
            }
        }

        private void LockIconSprite() {
            if (ActivedIconImage != null) {
                ActivedIconImage.SetSprite(LockedIconSprite);
            }
            if (DeactivedIconImage != null) {
                DeactivedIconImage.SetSprite(LockedIconSprite);
            }
        }

        private void DeactivateIconSprite() {
            if (ActivedIconImage != null) {
                ActivedIconImage.SetSprite(DeactiveIconSprite);
            }
            if (DeactivedIconImage != null) {
                DeactivedIconImage.SetSprite(DeactiveIconSprite);
            }
        }

        #region 활성화/비활성화

        // 활성화
        public void Activate() {
            // Example: with RiskMinLevel 3, icons 1 to 3 are locked and icons 4 and up are active.
            // StopIconEffect ends only the short effect, not the flicker coroutine.
            _isLock = (GameApp.data.stage.RiskMinLevel >= Number);

            StopIconEffect();
            if (_isLock) {
                LockIconSprite();
                SetNumberColor(SpriteEx.PixelNumberColor.Purple);
            }
            else {
                ActivateIconSprite();
                SetNumberColor(SpriteEx.PixelNumberColor.Red);
            }
            _isActive = true;
        }

        // 비활성화
        public void Deactivate() {
            // Clears _isActive, so TryStartFlikerIconEffect returns false afterwards.
            StopIconEffect();
            DeactivateIconSprite();
            SetNumberColor(SpriteEx.PixelNumberColor.White);
            _isActive = false;
        }

        #endregion 활성화/비활성화

        #region 반짝반짝

        /// <summary>
        /// Does not start anything. It only reports whether flickering is allowed: the icon must be
        /// active and not locked.
        /// </summary>
        public bool TryStartFlikerIconEffect() {
            return (_isActive && !_isLock);
        }

        // 아이콘 반짝반짝
        public void StartFlikerIconEffect() {
            // A second call while the loop is running does nothing.
            if (_flikerCoroutine == null) {
                _flikerCoroutine = StartXCoroutine(ProcessFlickerIconEffect());
            }
        }

        public void StopFlikerIconEffect() {
            StopXCoroutine(ref _flikerCoroutine);
        }

        /// <summary>
        /// Loops until stopped, with each on/off cycle lasting 0.5 s. A single WaitForSeconds
        /// instance is reused for every wait.
        /// </summary>
        private IEnumerator ProcessFlickerIconEffect() {
            WaitForSeconds waitSeconds = new WaitForSeconds(0.25f);
            while (true) {
                EffectImage.SetActive(true);
                yield return waitSeconds;
                EffectImage.SetActive(false);
                yield return waitSeconds;
            }
        }

        #endregion 반짝반짝

        #region (Short) 반짝반짝

        // 반짝반짝 1회
        public void StartIconEffect() {
            // Punches the scale of both the icon and the effect image, then hides the effect after
            // 0.15 s. An Activate or Deactivate call in the meantime hides it sooner.
            if (ActivedIconImage != null) {
                ActivedIconImage.PunchScaleShort1Rewind();
            }
            if (EffectImage != null) {
                EffectImage.SetActive(true);
                EffectImage.PunchScaleShort1Rewind();
                CoroutineNextTimer(0.15f, StopIconEffect);
            }
        }

        private void StopIconEffect() {
            if (EffectImage != null) {
                EffectImage.SetActive(false);
            }
        }

        #endregion (Short) 반짝반짝
    }
} // end namespace ObmeRix.UI
