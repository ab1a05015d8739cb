/*
 * Renders the inherited tier as a row of star characters; the cooking name passed in is not used.
 */
using System.Text;
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UICookingTierText : ICookingItem
    {
        public UCBaseText Text;

        private StringBuilder stringBuilder;

        public override void Setup(CookingNames cookingName)
        {
            stringBuilder = new StringBuilder();

            // The loop bound is inclusive, so the star count is tier plus one: tier 0 shows one
            // star, tier 2 shows three, and a negative tier shows none.
            for (int i = 0; i <= tier; i++)
            {
                stringBuilder.Append("★");
            }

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
            if (this.Text != null)
            {
                this.Text.SetText(content);
            }
        }
    }
}
