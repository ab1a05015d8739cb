/*
 * Writes a cooking description into the attached text component: a heal line worked out from the
 * current tier, a blank line, then the description of the given buffs.
 */
using System.Text;
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UICookingDescText : ICookingItem
    {
        public UCBaseText Text;

        private StringBuilder stringBuilder;

        public override void Setup(BuffNames[] cookingBuffNames)
        {
            // A new builder is made on each call, so text from an earlier call is not carried
            // over.
            stringBuilder = new StringBuilder();

            const BuffNames kCookingHeal = BuffNames.Cooking_Heal;
            // The heal amount uses the inherited tier, so SetTier must run before Setup for the
            // shown value to match that tier.
            float healAmount = BuffEx.GetBuffDamage(kCookingHeal, 1, tier);
            string healValue = StringGetter.GetCookingDesc(kCookingHeal, healAmount);
            stringBuilder.AppendLine(healValue);
            stringBuilder.AppendLine();

            string description = CookingEx.GetCookingDesc(cookingBuffNames);
            stringBuilder.Append(description);

            SetText(stringBuilder.ToString());
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        private void SetText(string content)
        {
            // If Text is unassigned, the built string is dropped without any effect.
            if (this.Text != null)
            {
                this.Text.SetText(content);
            }
        }
    }
}
