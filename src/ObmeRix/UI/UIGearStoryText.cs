/*
 * Shows a gear's story text and ignores None.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UIGearStoryText : XBehaviour
    {
        public UCBaseText Text;

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        public void Setup(GearNames gearName)
        {
            if (gearName != GearNames.None)
            {
                SetText(StringGetter.GetGearStory(gearName));
            }
        }

        private void SetText(string content)
        {
            if (Text != null)
            {
                Text.SetText(content);
            }
        }
    }
}
