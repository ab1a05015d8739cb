/*
 * Fills a gear panel with a coloured level, the gear name and a description, skipping any text
 * that is unassigned.
 */
using Lean.Pool;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UILimitationDetails : XBehaviour, IPoolable
    {
        public UCBaseText NameText;
        public UCBaseText LevelText;
        public UCBaseText DescText;

        public void Setup(GearNames gearName, int gearLevel, int dangerLevel)
        {
            if (LevelText != null)
            {
                LevelText.SetText(StringGetter.GetColorLevel(gearLevel));
            }

            if (NameText != null)
            {
                NameText.SetText(StringGetter.GetGearName(gearName));
            }

            if (DescText != null)
            {
                // The description format gets the danger level first and the gear level second;
                // for example, danger 2 and level 3 pass {2, 3}.
                float[] values = { dangerLevel, gearLevel };
                string text = StringGetter.GetGearSelectedDescString(gearName, values);
                DescText.SetText(text);
            }
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }
    }
}
