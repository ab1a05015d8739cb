/*
 * Shows a cooking item's story once affinity has reached the item's tier; otherwise it shows a
 * formatted requirement message in error style.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseText))]
    public class UICookingStoryText : ICookingItem
    {
        public UCBaseText Text;

        public override void Setup(CookingNames cookingName)
        {
            if (cookingName == CookingNames.None)
            {
                return;
            }

            // Example: tier 2 with affinity 3 shows the story, and tier 3 with affinity 2 shows
            // the message. Both fields must be set before Setup.
            if (tier <= affinity)
            {
                SetText(StringGetter.GetCookingStory(cookingName));
            }
            else
            {
                // The "NeedAffinity" template gets the tier as its first placeholder value.
                string guide = string.Format(Data.JsonDataManager.FindStringClone("NeedAffinity"), tier);
                SetText(guide.ToErrorString());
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
            if (this.Text != null)
            {
                this.Text.SetText(content);
            }
        }
    }
}
