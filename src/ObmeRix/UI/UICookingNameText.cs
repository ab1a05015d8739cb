/*
 * Shows the localized name of a cooking item in its text component.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UICookingNameText : ICookingItem
    {
        public UCBaseText Text;

        public override void Setup(CookingNames cookingName)
        {
            // None returns early without clearing the text, so the name shown last stays visible.
            if (cookingName == CookingNames.None)
            {
                return;
            }

            SetText(StringGetter.GetCookingName(cookingName));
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
