/*
 * Keeps a label showing the stage difficulty. It redraws whenever STAGE_STARTED or
 * DIFFICULTY_CHANGED is sent, and the handler is registered and unregistered as a pair.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UIDifficultyText : XBehaviour
    {
        public UCBaseText Text;

        //======================================================================

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, UpdateDiffculty);
            GlobalEvent.Register(GlobalEventType.DIFFICULTY_CHANGED, UpdateDiffculty);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, UpdateDiffculty);
            GlobalEvent.Unregister(GlobalEventType.DIFFICULTY_CHANGED, UpdateDiffculty);
        }

        private void UpdateDiffculty()
        {
            int diff = GameApp.data.stage.Difficulty;
            string txt;

            // Positive values show the number, so 3 gives ASSAULT LEVEL 3 inside the color tag; 0
            // and negative values show NORMAL.
            if (diff > 0)
            {
                txt = string.Format("ASSAULT LEVEL <color=#F8BF24>{0}</color>", diff);
                SetText(txt);
            }
            else
            {
                // The format has no placeholders, so the string is used unchanged.
                txt = string.Format("ASSAULT LEVEL <color=#F8BF24>NORMAL</color>");
                SetText(txt);
            }
        }

        private void SetText(string content)
        {
            // A missing text component is skipped quietly.
            if (Text != null)
            {
                Text.SetText(content);
            }
        }
    }
}
