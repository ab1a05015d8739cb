/*
 * Makes a uGUI Text or a TextMeshPro label pulse between its original color and a target color in
 * a coroutine loop. The starting color is captured in OnStart. StartBlink restarts the loop from
 * that color, and StopBlink halts it and leaves the label at the target color. When both
 * components are present, Text is used and TextPro is ignored.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UIFlickerText : XBehaviour
    {
        public Text Text;
        public TextMeshProUGUI TextPro;
        public float Delay;
        public float Interval;
        public Color OriginalColor;
        public Color TargetColor;
        public bool IsBlinkOnStart;

        /// <summary>
        /// Handle of the running blink loop. It is stopped before each restart so that two loops do
        /// not run at the same time.
        /// </summary>
        private Coroutine _blinkCoroutine;

        public override void AutoGetComponents()
        {
            this.Text = GetComponent<Text>();
            this.TextPro = GetComponent<TextMeshProUGUI>();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (Text != null)
            {
                // OriginalColor is overwritten from the component at start, so any value set for
                // it in the inspector is replaced.
                OriginalColor = this.Text.color;
            }
            else if (TextPro != null)
            {
                OriginalColor = this.TextPro.color;
            }

            if (IsBlinkOnStart)
            {
                _blinkCoroutine = StartXCoroutine(ProcessBlink());
            }
        }

        public void StartBlink()
        {
            // Stops any loop already running, then resets the color, so the new loop starts from
            // OriginalColor.
            StopXCoroutine(ref _blinkCoroutine);

            if (Text != null)
            {
                this.Text.color = OriginalColor;
            }
            else if (TextPro != null)
            {
                this.TextPro.color = OriginalColor;
            }

            _blinkCoroutine = StartXCoroutine(ProcessBlink());
        }

        public void StopBlink()
        {
            // After the loop stops, the label is snapped to TargetColor, not back to the original
            // color.
            StopXCoroutine(ref _blinkCoroutine);

            if (Text != null)
            {
                this.Text.color = TargetColor;
            }
            else if (TextPro != null)
            {
                this.TextPro.color = TargetColor;
            }
        }

        private IEnumerator ProcessBlink()
        {
            // The wait objects are built once per loop run and reused every cycle, so changes to
            // Delay or Interval only apply after the next StartBlink.
            WaitForSeconds waitDelay = new WaitForSeconds(Delay);
            WaitForSeconds waitDuration = new WaitForSeconds(Interval);

            // Each cycle runs the optional delay, a fade to the target over Interval, a wait of
            // Interval, a fade back over Interval, and another wait. Example: Delay 0.5 and
            // Interval 1 give a 2.5 second cycle. The loop ends once the object is inactive in the
            // hierarchy.
            while (ActiveInHierarchy)
            {
                // A delay of about zero skips the wait entirely instead of yielding a zero-length
                // one.
                if (Mathf.Approximately(Delay, 0.0f) == false)
                {
                    yield return waitDelay;
                }

                if (Text != null)
                {
                    // The false and true arguments make the fade follow scaled time and include
                    // alpha.
                    this.Text.CrossFadeColor(TargetColor, Interval, false, true);
                }
                else if (TextPro != null)
                {
                    this.TextPro.CrossFadeColor(TargetColor, Interval, false, true);
                }

                yield return waitDuration;

                if (Text != null)
                {
                    this.Text.CrossFadeColor(OriginalColor, Interval, false, true);
                }
                else if (TextPro != null)
                {
                    this.TextPro.CrossFadeColor(OriginalColor, Interval, false, true);
                }

                yield return waitDuration;
            }
        }
    }
}
