/*
 * Sizes a background image to fit a text plus fixed padding, and can show, hide or fade that
 * background. A resize can run at once, on the next frame, or after ResizeDelayTime.
 * UseRefreshRectSize also gives this object's RectTransform the same size.
 * UseRefreshOnLanguageChanged collapses the background to zero size on a language switch.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UITextBackground : XBehaviour
    {
        public UCBaseText Text;
        public UCBaseImage Background;
        public float AddWidth;
        public float AddHeight;
        public float ResizeDelayTime;
        public bool UseRefreshRectSize;
        public bool UseRefreshOnLanguageChanged;

        public override void AutoGetComponents()
        {
            Background = GetComponentInChildren<UCBaseImage>();
            Text = GetComponentInChildren<UCBaseText>();
        }

        public override void AutoSetting()
        {
            SetBackgroundSize();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // The flag is read both when registering and when unregistering, so it has to hold the
            // same value at both times for the handler to be removed.
            if (UseRefreshOnLanguageChanged)
            {
                // On a language change the background is only collapsed to zero size, and a later
                // SetBackgroundSize or ResizeBackground call sizes it again.
                GlobalEvent.Register(GlobalEventType.OPTION_CHANGE_LANGUAGE, ResetBackgroundSize);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (UseRefreshOnLanguageChanged)
            {
                GlobalEvent.Unregister(GlobalEventType.OPTION_CHANGE_LANGUAGE, ResetBackgroundSize);
            }
        }

        public void ResizeBackground()
        {
            // A zero delay defers the resize to the next frame instead of running it at once.
            if (ValueTypeEx.IsZero(ResizeDelayTime))
            {
                CoroutineNextFrame(SetBackgroundSize);
                return;
            }

            CoroutineNextTimer(ResizeDelayTime, SetBackgroundSize);
        }

        public void SetBackgroundSize()
        {
            if (Background != null &&
                Text != null)
            {
                // For example, text measuring 120x30 with AddWidth 20 and AddHeight 10 gives a
                // 140x40 background.
                float width = Text.TextSizeDelta.x + AddWidth;
                float height = Text.TextSizeDelta.y + AddHeight;

                var newSize = new Vector2(width, height);
                Background.SetSize(newSize);

                if (UseRefreshRectSize)
                {
                    rectTransform.sizeDelta = newSize;
                }
            }
        }

        public void ResetBackgroundSize()
        {
            if (Background != null)
            {
                Background.SetSize(Vector2.zero);
            }
        }

        public void SetBackgroundSize(float stringLength)
        {
            if (Background != null &&
                Text != null)
            {
                // Width comes from a character count times the font size rather than the measured
                // text, so 10 characters at size 24 plus AddWidth 20 gives 260.
                float width = (stringLength * Text.FontSize) + AddWidth;
                float height = Text.TextSizeDelta.y + AddHeight;

                Background.SetSize(new Vector2(width, height));
            }
        }

        public void Show()
        {
            if (Background != null)
            {
                Background.SetAlpha(1.0f);
            }
        }

        public void Hide()
        {
            if (Background != null)
            {
                Background.SetAlpha(0.0f);
            }
        }

        public void FadeOut(float duration)
        {
            if (Background != null)
            {
                Background.FadeOut(duration);
            }
        }
    }
}
