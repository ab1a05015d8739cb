/*
 * Deactivates its GameObject at start when the required tutorial is not yet complete, and at init
 * logs the hierarchy path if the enum and its string copy disagree.
 */
namespace ObmeRix
{
    public class NPCTutorial : XBehaviour
    {
        public NPC Owner;
        public TutorialNames ConditionAppearanceTutorial;
        public string ConditionAppearanceTutorialString;

        protected override void OnInit()
        {
            base.OnInit();

            // A mismatch means the string copy no longer names the current enum value, so the
            // object's path is logged.
            if (ConditionAppearanceTutorial.ToString() != ConditionAppearanceTutorialString)
            {
                Log.Error(this.GetHierarchyPath());
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ConditionAppearanceTutorial != TutorialNames.None)
            {
                if (GameApp.data.tutorial.CheckCompleted(ConditionAppearanceTutorial) == false)
                {
                    // The check runs only once at start; completing the tutorial later does not
                    // reactivate the object here.
                    SetActive(false);
                }
            }
        }
    }
}
