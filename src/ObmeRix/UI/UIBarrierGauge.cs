/*
 * Base gauge for a character's barrier, with a main progress bar on the same object and a timer
 * bar under Canvas Group/Timer Slider. The fill turns yellow when activated and gray when
 * deactivated. Setup, StartTimer and ResetTimer are empty here, and UIPlayerBarrierGauge overrides
 * them.
 */
namespace ObmeRix.UI
{
	public class UIBarrierGauge : XBehaviour
	{
		public UIProgressBar ProgressBar;
		public UIProgressBar TimerProgressBar;

		protected Character _owner;

		public override void AutoGetComponents()
		{
			ProgressBar = GetComponent<UIProgressBar>();
			TimerProgressBar = this.FindComponent<UIProgressBar>("Canvas Group/Timer Slider");
		}

		public void SetOwner(Character owner)
		{
			_owner = owner;
		}

		public virtual void Setup()
		{

		}

        public virtual void ActivateFillColor()
        {
            if (ProgressBar != null)
            {
                ProgressBar.SetFillColor(UnityEngine.Color.yellow);
            }
        }

        public void DeactivateFillColor()
        {
            if (ProgressBar != null)
            {
                ProgressBar.SetFillColor(UnityEngine.Color.gray);
            }
        }

        public virtual void StartTimer()
		{

		}

		public virtual void ResetTimer()
		{

		}
	}
}
