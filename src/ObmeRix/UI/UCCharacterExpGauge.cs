/*
 * Fills the experience bar with the character's level, current experience, the maximum for that
 * level and the fill rate, all read from GameApp.data.character. The bar is set up both when the
 * component is enabled and when it starts, so it shows current data each time it appears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCCharacterExpGauge : XBehaviour
    {
        public UIProgressBar ProgressBarEXP;

        protected override void OnEnabled()
        {
            base.OnEnabled();

            SetUp();
        }

        protected override void OnStart()
        {
            base.OnStart();

            SetUp();
        }

        public void SetUp()
        {
            if (ProgressBarEXP != null)
            {
                int level = GameApp.data.character.Level;
                int exp = GameApp.data.character.ExperiencePoint;
                int maxExp = GameApp.data.character.GetMaxEXP(level);
                float rate = GameApp.data.character.GetEXPRate();

                ProgressBarEXP.SetFillAmount(rate);
                ProgressBarEXP.SetLevelText($"LEVEL {level}");
                ProgressBarEXP.SetValueText(exp, maxExp);
            }
        }
    }
}
