/*
 * Plays the opening splash sequence. Two images start transparent, and each in turn fades in and
 * back out with 1.5-second fades. The scene then changes with no extra delay.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix.UI {
    public class HUDSplashScene : XBehaviour {

        public SplashScene Scene;

        public UCBaseImage Evsavo;
        public UCBaseImage ObmeRix;

        protected override void OnStart() {
            base.OnStart();

            Evsavo.SetAlpha(0.0f);
            ObmeRix.SetAlpha(0.0f);

            StartXCoroutine(ProcessSplash());
        }

        private IEnumerator ProcessSplash() {
            float fadeDuration = 1.5f;
            // Each wait lasts 1.6 seconds, 0.1 longer than a fade, so every fade ends before the
            // next step. Five waits make about 8 seconds before the scene change.
            var waitForFade = new WaitForSeconds(fadeDuration + 0.1f);

            yield return waitForFade;

            Evsavo.FadeIn(fadeDuration);
            yield return waitForFade;
            Evsavo.FadeOut(fadeDuration);

            yield return waitForFade;

            ObmeRix.FadeIn(fadeDuration);
            yield return waitForFade;
            ObmeRix.FadeOut(fadeDuration);

            yield return waitForFade;

            Scene.ChangeSceneWithDelay(0.0f);
        }
    }
}
