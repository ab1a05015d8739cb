/*
 * Armstrong in the bar first holds the MeetArmstrong tutorial talk. After EnterChapter1 is
 * complete, he instead opens the affinity dialog as an operable interaction. The exclamation marks
 * whichever of these steps is still pending.
 */
using UnityEngine;

namespace ObmeRix
{
	public class ArmstrongInBar : NPC
	{
		public override DialogNames DialogName
		{
			get
			{
				return DialogNames.Affinity;
			}
		}

		/// <summary>
		/// Either tutorial counts as finished, so the NPC leaves its tutorial state after meeting
		/// him or after entering chapter 1.
		/// </summary>
		public override bool CheckCompleteTutorial()
		{
			if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
			{
				return true;
			}

			if (CheckCompleteTutorial(TutorialNames.MeetArmstrong))
			{
				return true;
			}

			return false;
		}

		public override bool CheckComplete()
		{
			// After EnterChapter1 he is never complete, so the affinity interaction stays
			// available. Before that, he is complete once MeetArmstrong is done.
			if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
			{
				return false;
			}

			if (CheckCompleteTutorial(TutorialNames.MeetArmstrong))
			{
				return true;
			}

			return false;
		}

		public override bool TryTalkInCompleted()
		{
			return false;
		}

		protected override void OnCloseTalkbox()
		{
			base.OnCloseTalkbox();

			if (!CheckCompleteTutorial(TutorialNames.EnterChapter1))
			{
				DespawnExclamation();
			}
		}

		public override bool TryOperate()
		{
			if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
			{
				return base.TryOperate();
			}
			return false;
		}

		public override void Operate()
		{
			base.Operate();

			StartOpenDialog();
			// The affinity-dialog tutorial is marked as soon as the dialog opens, which stops the
			// exclamation on the next check.
			CompleteTutorial(TutorialNames.OpenDialogAffinity);
		}

		public override void Operated()
		{
			// Skips the base and only clears isOperated, so he can be operated again.
			isOperated = false;
		}

		protected override void OnClosedDialog()
		{
			base.OnClosedDialog();
			Operated();

			DespawnExclamation();
		}

		protected override bool TrySpawnExclamation()
		{
			// After chapter 1, the exclamation waits for the affinity dialog; before it, the
			// exclamation waits for the first meeting.
			if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
			{
				if (!CheckCompleteTutorial(TutorialNames.OpenDialogAffinity))
				{
					return true;
				}
			}
			else
			{
				if (!CheckCompleteTutorial(TutorialNames.MeetArmstrong))
				{
					return true;
				}
			}

			return false;
		}

		public override bool TrySpawnInteraction()
		{
			return CheckCompleteTutorial(TutorialNames.EnterChapter1);
		}
	}
}
