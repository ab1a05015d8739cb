/*
 * Shows an "Lv N" marker that lights up once the current character's level reaches UnlockLevel.
 */
namespace ObmeRix.UI
{
    public class UCCharacterTraitUnlockLevel : XBehaviour
    {
        public int UnlockLevel;

        public UCBaseText Text;
        public UCBaseImage Frame;

        private int CurrentCharacterTID => GameApp.data.character.CurrentCharacterTID;

        public void Setup()
        {
            // Reaching the level exactly counts: with UnlockLevel 10, a level 10 character gets
            // the active look.
            if (GameApp.data.character.Level >= UnlockLevel)
            {
                Activate();
            }
            else
            {
                Deactive();
            }
        }

        private void Activate()
        {
            // When active, the number is colored yellow inside white text and the frame is shown;
            // when inactive, everything is gray and the frame is hidden.
            string content = string.Format("Lv {0}", UnlockLevel.ToString().ToColorString(UnityEngine.Color.yellow));
            SetText(content);
            SetTextColor(UnityEngine.Color.white);
            ActivateFrame();
        }

        private void Deactive()
        {
            string content = string.Format("Lv {0}", UnlockLevel.ToString());
            SetText(content);
            SetTextColor(UnityEngine.Color.gray);
            DeactivateFrame();
        }

        private void SetText(string content)
        {
            if (Text != null)
            {
                Text.SetText(content);
            }
        }

        private void SetTextColor(UnityEngine.Color color)
        {
            if (Text != null)
            {
                Text.SetColor(color);
            }
        }

        private void ActivateFrame()
        {
            if (Frame != null)
            {
                Frame.SetActive(true);
            }
        }

        private void DeactivateFrame()
        {
            if (Frame != null)
            {
                Frame.SetActive(false);
            }
        }
    }
}
