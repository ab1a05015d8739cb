/*
 * Collects the LoadingTip children and numbers them from 1 in child order. It hides every tip on
 * init, and on start it shows one tip picked at random, but only when the current or previous
 * stage passes a battle check. Hiding runs in OnInit and showing in OnStart, so on any other stage
 * every tip stays hidden.
 */
namespace ObmeRix.UI
{
    public class LoadingTipManager : XBehaviour
    {
        public LoadingTip[] Tips;

        public override void AutoGetComponents()
        {
            Tips = this.GetComponentsInChildren<LoadingTip>();
        }

        public override void AutoSetting()
        {
            if (Tips != null)
            {
                for (int i = 0; i < Tips.Length; i++)
                {
                    // Numbering starts at 1, so the first child gets Index 1, which matches keys
                    // such as Loading_Title1.
                    Tips[i].Index = i + 1;
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            HideLoadingDescription();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (CheckBattleStage())
            {
                ShowLoadingDescription();
            }
        }

        private bool CheckBattleStage()
        {
            if (GameApp.data.stage.CurrentStageName == StageNames.Aircraft)
            {
                return true;
            }

            if (GameApp.data.stage.CurrentStageName == StageNames.MeetingPlace)
            {
                return true;
            }

            // Coming from Armory counts as a battle stage unless the destination is JazzBar.
            if (GameApp.data.stage.PrevStageName == StageNames.Armory &&
                GameApp.data.stage.CurrentStageName != StageNames.JazzBar)
            {
                return true;
            }

            return false;
        }

        private void ShowLoadingDescription()
        {
            if (Tips != null && Tips.Length > 0)
            {
                // Only the tip whose position equals the drawn index is activated, so with 4 tips
                // a draw of 2 shows the third one; a draw outside 0 to Length-1 activates none.
                int index = RandomEx.Range(0, Tips.Length);
                for (int i = 0; i < Tips.Length; i++)
                {
                    if (index == i)
                    {
                        Tips[i].SetActive(true);
                        break;
                    }
                }
            }
        }

        private void HideLoadingDescription()
        {
            if (Tips != null && Tips.Length > 0)
            {
                for (int i = 0; i < Tips.Length; i++)
                {
                    Tips[i].SetActive(false);
                }
            }
        }
    }
}
