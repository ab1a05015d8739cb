/*
 * Shows a pooled warning label that can follow a target and states the chance of the risk level
 * rising. The chance is the inspector's RiskLevelUpChance plus the player's RiskLevelUpChance
 * stat, formatted as a percent and inserted into the "RiskTrait_Warnings" string. Setup resets the
 * text background, writes the text, then resizes the background to fit.
 */
using Lean.Pool;


using ObmeRix.Data;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UIRiskWarnings : XBehaviour, IPoolable
    {
        public UIFollowObject FollowObject;
        public UCBaseText WarningText;
        public UITextBackground TextBackground;

        /// <summary>
        /// The 0..1 range limits only the inspector value. For example, a base of 0.2 plus a stat
        /// of 0.05 passes 0.25 to GetPercentString, and the sum may exceed 1.
        /// </summary>
        [Range(0f, 1f)]
        public float RiskLevelUpChance;

        public override void AutoGetComponents()
        {
            FollowObject = GetComponent<UIFollowObject>();
            TextBackground = GetComponent<UITextBackground>();

            // Takes the first UCBaseText found on this object or its children.
            WarningText = GetComponentInChildren<UCBaseText>();
        }

        public void Follow(Transform target)
        {
            if (FollowObject != null)
            {
                FollowObject.Setup(target);
            }
        }

        public void Setup()
        {
            ResetBackgroundSize();

            RefreshText();

            ResizeBackground();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        /// <summary>
        /// Returns the label to the pool with no delay.
        /// </summary>
        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        private void RefreshText()
        {
            if (WarningText != null)
            {
                float increaseLevel = StatEx.FindPlayerValue(StatNames.RiskLevelUpChance);
                string formatstring = JsonDataManager.FindStringClone("RiskTrait_Warnings");
                string chance = ValueStringEx.GetPercentString(RiskLevelUpChance + increaseLevel);
                string str = string.Format(formatstring, chance);
                WarningText.SetText(str);
            }
        }

        private void ResetBackgroundSize()
        {
            if (TextBackground != null)
            {
                TextBackground.ResetBackgroundSize();
            }
        }

        private void ResizeBackground()
        {
            if (TextBackground != null)
            {
                TextBackground.ResizeBackground();
            }
        }
    }
}
