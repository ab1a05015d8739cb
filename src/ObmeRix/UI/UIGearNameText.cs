/*
 * Shows a gear's display name, colored by the grade found in its gear data.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UIGearNameText : XBehaviour
    {
        public UCBaseText Text;

        public override void AutoGetComponents()
        {
            Text = GetComponent<UCBaseText>();
        }

        public void Setup(GearNames gearName)
        {
            if (gearName == GearNames.None)
            {
                return;
            }

            GearData gearData = JsonDataManager.FindGearDataClone(gearName);
            SetText(StringGetter.GetGearName(gearName));
            // ToColor maps the gear's grade to the text color.
            SetTextColor(gearData.Grade.ToColor());
        }

        private void SetText(string content)
        {
            if (Text != null)
            {
                Text.SetText(content);
            }
        }

        private void SetTextColor(Color color)
        {
            if (Text != null)
            {
                Text.SetColor(color);
            }
        }
    }
}
