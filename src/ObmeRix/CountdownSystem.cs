/*
 * Spawns a countdown UI with Countdown as its value under this transform and removes it on
 * request. The start is skipped only when an owner exists and is dead; with no owner it still
 * spawns.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CountdownSystem : XBehaviour
    {
        public Character Owner;
        public int Countdown;

        private UI.UICountdown UI;

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        public void StartCountdown()
        {
            if (Owner != null)
            {
                if (Owner.IsDied)
                {
                    return;
                }
            }
            UI = ResourcesManager.SpawnCountdown(Countdown, transform);
        }

        public void StopCountdown()
        {
            if (UI != null)
            {
                UI.Despawn();
                // Cleared so that a repeated stop, or a stop with nothing showing, does nothing.
                UI = null;
            }
        }
    }
}
