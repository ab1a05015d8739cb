/*
 * Writes a gear's description into the attached text. One overload chooses between the plain and
 * the selected description, and the other shows the description for a given level.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UIGearDescText : XBehaviour
    {
        public UCBaseText Text;

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        public void Setup(GearNames gearName, bool selected, bool isDoubleLevelUp)
        {
            // None returns before anything is written, so the previous text stays.
            if (gearName == GearNames.None)
            {
                return;
            }

            if (selected == false)
            {
                SetText(StringGetter.GetGearDesc(gearName));
            }
            else
            {
                // In the selected case, a double level-up asks for the text with 2, and otherwise
                // with 1.
                if (!isDoubleLevelUp)
                {
                    SetText(StringGetter.GetGearSelectedDesc(gearName, 1));
                }
                else
                {
                    SetText(StringGetter.GetGearSelectedDesc(gearName, 2));
                }
            }
        }

        public void Setup(GearNames gearName, int level)
        {
            if (gearName == GearNames.None)
            {
                return;
            }

            // Uses the level-specific description string.
            SetText(StringGetter.GetGearSelectedDescWithLevel(gearName, level));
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
