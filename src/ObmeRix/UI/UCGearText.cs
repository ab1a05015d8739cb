/*
 * Shows one text about a gear in a label: its name, description, story or one of its two risk
 * lines, picked by Type. Setup stores the gear, then refreshes the text and the font. Selected
 * switches the description to its selected form.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCGearText : UCBaseText
    {
        public enum Types
        {
            None = 0, Name, Desc, Story, RiskDesc1, RiskDesc2,
        }
        public Types Type;
        public bool Selected;
        public bool DoubleLevelUp;

        private GearNames _gearName;


        public void Setup(GearNames gearName)
        {
            _gearName = gearName;
            RefreshText();
            RefreshFont();
        }

        public override void RefreshText()
        {
            // A None gear returns before any reset, so the label keeps its previous text.
            if (_gearName == GearNames.None)
            {
                return;
            }

            string text = null;
            switch (Type)
            {
                case Types.Name:
                    text = StringGetter.GetGearName(_gearName);
                    break;

                case Types.Desc:
                    if (!Selected)
                    {
                        text = StringGetter.GetGearDesc(_gearName);
                    }
                    else
                    {
                        text = StringGetter.GetGearSelectedDesc(_gearName, 1);
                    }
                    break;

                case Types.Story:
                    text = StringGetter.GetGearStory(_gearName);
                    break;

                // RiskDesc1 and RiskDesc2 build the same string array from the gear's values and
                // take element 0 or element 1. The length checks mean a gear with only one risk
                // line gives RiskDesc2 null text.
                case Types.RiskDesc1:
                    float[] gearValues = _gearName.GetValuesForString();
                    string[] geardescs = StringGetter.GetRiskGearDesc(_gearName, gearValues);

                    if (geardescs != null && geardescs.Length > 0)
                    {
                        text = geardescs[0];
                    }
                    break;

                case Types.RiskDesc2:
                    float[] gearValues2 = _gearName.GetValuesForString();
                    string[] gearValues2Desc = StringGetter.GetRiskGearDesc(_gearName, gearValues2);

                    if (gearValues2Desc != null && gearValues2Desc.Length > 1)
                    {
                        text = gearValues2Desc[1];
                    }
                    break;
            }

            // Null or empty text, including from Type None, clears the label.
            if (!string.IsNullOrEmpty(text))
            {
                SetText(text);
            }
            else
            {
                ResetText();
            }
        }
    }
}
