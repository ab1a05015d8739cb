/*
 * An NPC that opens the character-trait dialog. While its tutorial is incomplete, closing the talk
 * box operates it at once, and operating opens the dialog and completes the OpenDialogTrait
 * tutorial. Closing the dialog resets isOperated so it can be used again, and the exclamation mark
 * shows only after EnterChapter1 and before this NPC's own tutorial is done.
 */
namespace ObmeRix
{
    public class Jack : NPC
    {
        public override DialogNames DialogName { get { return DialogNames.CharacterTrait; } }

        protected override void OnCloseTalkbox()
        {
            if (CheckCompleteTutorial() == false)
            {
                // During the tutorial the dialog opens without waiting for the player to operate.
                Operate();
            }

            base.OnCloseTalkbox();
        }

        public override void Operate()
        {
            base.Operate();

            StartOpenDialog();

            CompleteTutorial(TutorialNames.OpenDialogTrait);
        }

        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();

            Operated();

            // Reset after Operated so the NPC can open the dialog again.
            isOperated = false;

            // Marked again on close as well as in Operate.
            CompleteTutorial(TutorialNames.OpenDialogTrait);

            // 튜토리얼이 어느정도 진행될 때까지 느낌표 애니메이션이 튀어나오지 않도록 한다.
            DespawnExclamation();
        }

        protected override bool TrySpawnExclamation()
        {
            if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
            {
                if (CheckCompleteTutorial(TutorialName) == false)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool TrySpawnInteraction()
        {
            // The interaction prompt depends only on the tutorial being complete; the base checks
            // are not consulted.
            return CheckCompleteTutorial();
        }

        protected override void SpawnExclamation()
        {
            base.SpawnExclamation();
        }

        protected override void DespawnExclamation()
        {
            base.DespawnExclamation();
        }
    }
}
