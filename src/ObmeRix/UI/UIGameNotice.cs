/*
 * Shows a single text notice on a background that can be shown, hidden or faded out over two
 * seconds. The first instance to initialize becomes the static Instance, and OnStart clears the
 * text and hides it so it begins invisible.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIGameNotice : XBehaviour
    {
        public static UIGameNotice Instance;

        public UITextBackground TextBackground;
        public UCBaseText NoticeText;

        private const float NOTICE_DURATION = 2f;

        public override void AutoGetComponents()
        {
            TextBackground = GetComponent<UITextBackground>();
            NoticeText = GetComponentInChildren<UCBaseText>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Later instances do not replace the first one, so Instance keeps pointing at the
            // earliest initialized object.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            ResetText();
            Hide();
        }

        /// <summary>
        /// The background is resized after the text changes so it fits the new content.
        /// </summary>
        public void SetText(string content)
        {
            if (NoticeText != null)
            {
                NoticeText.SetText(content);
            }

            if (TextBackground != null)
            {
                TextBackground.ResizeBackground();
            }
        }

        public void ResetText()
        {
            if (NoticeText != null)
            {
                NoticeText.ResetText();
            }
        }

        public void Show()
        {
            if (NoticeText != null)
            {
                NoticeText.SetAlpha(1f);
            }

            if (TextBackground != null)
            {
                TextBackground.Show();
            }
        }

        /// <summary>
        /// Hide zeroes the text alpha and stops its fade. Show only restores alpha and does not
        /// call StopFadeOut, so it does not cancel a fade that is still running.
        /// </summary>
        public void Hide()
        {
            if (NoticeText != null)
            {
                NoticeText.SetAlpha(0);
                NoticeText.StopFadeOut();
            }

            if (TextBackground != null)
            {
                TextBackground.Hide();
            }
        }

        public void FadeOut()
        {
            if (NoticeText != null)
            {
                NoticeText.FadeOut(NOTICE_DURATION);
            }

            if (TextBackground != null)
            {
                TextBackground.FadeOut(NOTICE_DURATION);
            }
        }
    }
}
