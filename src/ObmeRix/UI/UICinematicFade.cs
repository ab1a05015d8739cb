/*
 * Drives a curtain image for cinematic fades by forwarding each call to CurtainImage, and each
 * call is skipped when the image is not assigned. The FadeIn and FadeInOutWithLoop methods first
 * reset alpha to 0, and FadeOut first resets it to 1, so these start from a fixed alpha wherever a
 * previous fade stopped.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UICinematicFade : XBehaviour
    {
        public UCBaseImage CurtainImage;

        public void SetColor(Color color)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetColor(color);
            }
        }

        public void FadeIn(float duration)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(0f);
                CurtainImage.FadeIn(duration);
            }
        }

        public void FadeIn(float duration, float delay)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(0f);
                CurtainImage.FadeIn(duration, delay);
            }
        }

        public void FadeOut(float duration)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(1f);
                CurtainImage.FadeOut(duration);
            }
        }

        public void FadeOut(float duration, float delay)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(1f);
                CurtainImage.FadeOut(duration, delay);
            }
        }

        /// <summary>
        /// Without a loop count, how many times the fade repeats is left to CurtainImage's own
        /// overload.
        /// </summary>
        public void FadeInOutWithLoop(float duration)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(0f);
                CurtainImage.FadeInOutWithLoop(duration);
            }
        }

        public void FadeInOutWithLoop(float duration, int loopCount)
        {
            if (CurtainImage != null)
            {
                CurtainImage.SetAlpha(0f);
                CurtainImage.FadeInOutWithLoop(duration, loopCount);
            }
        }

        /// <summary>
        /// Unlike the other fades, neither ping-pong overload resets alpha, so the ping-pong
        /// continues from the curtain's current alpha.
        /// </summary>
        public void FadeInOutWithPingPong(float duration)
        {
            if (CurtainImage != null)
            {
                CurtainImage.FadeInOutWithPingPong(duration);
            }
        }

        public void FadeInOutWithPingPong(float duration, float delay)
        {
            if (CurtainImage != null)
            {
                CurtainImage.FadeInOutWithPingPong(duration, delay);
            }
        }
    }
}
