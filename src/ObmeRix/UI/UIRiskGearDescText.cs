/*
 * Shows one entry from a gear's risk description array, chosen by Index. The gear's values are
 * passed in to build the strings.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UIRiskGearDescText : IGearItem
    {
        public UCBaseText Text;

        [Range(0f, 1f)]
        public int Index;

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        public override void Setup(GearNames gearName, bool selected = false)
        {
            if (gearName == GearNames.None)
            {
                return;
            }

            // The gear's own values are passed in to fill the description strings.
            float[] gearValues = gearName.GetValuesForString();
            string[] descs = StringGetter.GetRiskGearDesc(gearName, gearValues);
            // A null or too-short array leaves the current text unchanged.
            if (descs != null && descs.Length > Index)
            {
                SetText(descs[Index]);
            }
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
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
