/*
 * Player barrier gauge that picks the active fill color per playable character from
 * PlayerGaugeColors. Its timer bar shows the remaining time of the owner's PlayerBarrier buff and
 * drains to empty over what is left of that buff's duration. Setup only clears the timer. SetOwner
 * must be called before the color and timer methods, and the color method returns early without an
 * owner.
 */
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UIPlayerBarrierGauge : UIBarrierGauge
    {
        public UnityEngine.Color[] PlayerGaugeColors;

        public override void Setup()
        {
            ResetTimer();
        }

        public override void ActivateFillColor()
        {
            if (_owner == null ||
                ProgressBar == null)
            {
                return;
            }

            // PlayerGaugeColors is indexed in the order Kill, Darcy, Jenny, Zett, and any other
            // character keeps its current fill color.
            if (_owner.Name == CharacterNames.Kill)
            {
                ProgressBar.SetFillColor(PlayerGaugeColors[0]);
            }
            else if (_owner.Name == CharacterNames.Darcy)
            {
                ProgressBar.SetFillColor(PlayerGaugeColors[1]);
            }
            else if (_owner.Name == CharacterNames.Jenny)
            {
                ProgressBar.SetFillColor(PlayerGaugeColors[2]);
            }
            else if (_owner.Name == CharacterNames.Zett)
            {
                ProgressBar.SetFillColor(PlayerGaugeColors[3]);
            }
        }

        public override void StartTimer()
        {
            if (TimerProgressBar != null)
            {
                if (_owner.buffSystem.ContainsKey(BuffNames.PlayerBarrier))
                {
                    var timerBomb = _owner.buffSystem.FindEntity(BuffNames.PlayerBarrier);

                    float elapsedTime = timerBomb.GetElaspedTime();
                    float duration = timerBomb.Duration;

                    // For example, 2 s elapsed of an 8 s barrier gives a fill of 0.75, and the bar
                    // then drains to 0 over the remaining 6 s.
                    TimerProgressBar.SetFillAmount(1.0f - (elapsedTime / duration));
                    TimerProgressBar.DecreaseProgressBar(0f, duration - elapsedTime, null);
                }
                else
                {
                    // Without the buff the timer bar is shown empty.
                    TimerProgressBar.SetFillAmount(0.0f);
                }
            }
        }

        public override void ResetTimer()
        {
            if (TimerProgressBar != null)
            {
                TimerProgressBar.SetFillAmount(0.0f);
                TimerProgressBar.StopAllProgressCoroutines();
            }
        }
    }
}
