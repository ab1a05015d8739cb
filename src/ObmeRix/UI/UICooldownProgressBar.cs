/*
 * Displays a cooldown with a slider fill, remaining-time text, count and ammo texts, and an icon
 * and a background image. Each setter skips its widget when that widget is unassigned, so a prefab
 * can leave parts out. A completion callback can be stored and is invoked only when a caller runs
 * CallCompletedEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UICooldownProgressBar : XBehaviour
    {
        #region Variables
        public Slider SliderProgress;
        public UCBaseImage CooldownIconImage;
        public UCBaseImage CooldownBackgroundImage;
        public UCBaseText LastTimeText;
        public UCBaseText CountText;
        public UCBaseText CountAndMaxText;

        private UnityAction onCompletedCallback;
        #endregion

        #region UnityMethods
        protected override void OnStart()
        {
            base.OnStart();

            // The texts start empty so that no stale value shows before the first update.
            if (LastTimeText != null)
                LastTimeText.SetText(null);

            if (CountText != null)
                CountText.SetText(null);
        }
        #endregion

        public void SetEnableSprite(bool enabled)
        {
            if (CooldownIconImage != null)
                this.CooldownIconImage.SetEnabled(enabled);
        }

        public void SetSprite(Sprite sprite)
        {
            if (CooldownIconImage != null)
                CooldownIconImage.SetSprite(sprite);
        }

        public void LoadAndSetSprite(string format, string value)
        {
            if (CooldownIconImage != null)
                CooldownIconImage.LoadAndSetSprite(format, value);
        }

        public void LoadAndSetSprite(string format, string[] value)
        {
            if (CooldownIconImage != null)
                CooldownIconImage.LoadAndSetSprite(format, value);
        }

        public void SetAmmoText(string content)
        {
            if (CountAndMaxText != null)
                CountAndMaxText.SetText(content);
        }

        public void SetAmmoTextColor(Color color)
        {
            if (CountAndMaxText != null)
                CountAndMaxText.SetColor(color);
        }

        public void ResetCountText()
        {
            if (CountText != null)
            {
                CountText.ResetText();
            }
        }

        public void SetCountText(int count)
        {
            if (CountText != null)
            {
                CountText.SetText(count.ToString());
            }
        }

        public void SetCountText(string countString)
        {
            if (CountText != null)
            {
                CountText.SetText(countString);
            }
        }

        public void SetCountTextColor(Color color)
        {
            if (CountText != null)
                CountText.SetColor(color);
        }

        public void SetEnableCooldownBackgroundImage(bool value)
        {
            if (this.CooldownBackgroundImage != null)
                this.CooldownBackgroundImage.SetEnabled(value);
        }

        public void SetSliderValue(float value)
        {
            // The value is clamped to 0..1, so 1.3 becomes 1 and -0.2 becomes 0, and callers can
            // pass raw progress ratios.
            if (SliderProgress != null)
                SliderProgress.value = Mathf.Clamp01(value);
        }

        public void SetLastTimeText(float lastTime)
        {
            if (LastTimeText != null)
            {
                // Above one second, whole seconds rounded up are shown, so 2.1 shows "3". Other
                // nonzero values show one decimal, so 0.46 shows "0.5". A value of about zero
                // clears the text.
                if (lastTime > 1f)
                {
                    LastTimeText.SetText(string.Format("{0}", Mathf.CeilToInt(lastTime)));
                }
                else if (!Mathf.Approximately(0f, lastTime))
                {
                    //소수점 표시.
                    LastTimeText.SetText(string.Format("{0:0.0}", lastTime));
                }
                else
                {
                    LastTimeText.SetText(null);
                }
            }
        }

        public void ResetSliderValue()
        {
            if (SliderProgress != null)
                SliderProgress.value = 0f;
        }

        public void ResetLastTimeText()
        {
            if (LastTimeText != null)
                LastTimeText.SetText(null);
        }

        public void SetCompletedEvent(UnityAction callback)
        {
            // This replaces any earlier callback, and passing null disables it.
            onCompletedCallback = callback;
        }

        public void CallCompletedEvent()
        {
            // The null check lets CallCompletedEvent run safely when no callback has been set.
            if (onCompletedCallback != null)
            {
                onCompletedCallback();
            }
        }
    }
}
