/*
 * The doctor in the armory opens the difficulty dialog through an operate interaction. His
 * exclamation appears only after the default last stage is cleared and until that dialog is first
 * opened.
 */
using UnityEngine;

namespace ObmeRix
{
	public class DoctorInArmory : NPC
	{
		public override DialogNames DialogName
		{
			get
			{
				return DialogNames.Difficulty;
			}
		}

		protected override bool TrySpawnExclamation()
		{
			if (!GameApp.data.stage.CheckClearedStage(GameDefine.DEFAULT_LAST_STAGE))
			{
				return false;
			}

			if (CheckCompleteTutorial(TutorialNames.OpenDialogDifficulty))
			{
				return false;
			}

			return base.TrySpawnExclamation();
		}

		public override bool TrySpawnInteraction()
		{
			// Always offers the operate prompt and never the talk prompt.
			return true;
		}

		public override bool TrySpawnTalkInteraction()
		{
			return false;
		}

		public override void Operate()
		{
			base.Operate();

			StartOpenDialog();
			// Marked on open, so the exclamation does not return after this.
			CompleteTutorial(TutorialNames.OpenDialogDifficulty);
		}

		protected override void OnClosedDialog()
		{
			base.OnClosedDialog();
			Operated();
		}

		public override void Operated()
		{
			base.Operated();
			// Cleared so the dialog can be opened again.
			isOperated = false;

			DespawnExclamation();
		}
	}
}
