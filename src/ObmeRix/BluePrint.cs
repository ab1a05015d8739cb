/*
 * The blueprint is a pickup NPC: once unlocked, it shows an exclamation until picked up. Operating
 * it opens the blueprint dialog, and closing the dialog marks PickupBluePrint done and removes the
 * object with its markers.
 */
namespace ObmeRix
{
	public class BluePrint : NPC
	{
		public override DialogNames DialogName
		{
			get
			{
				return DialogNames.BluePrint;
			}
		}

		public override void Unlock()
		{
			base.Unlock();

			if (!CheckCompleteTutorial(TutorialNames.PickupBluePrint))
			{
				SpawnExclamation();
			}
		}

		public override void Operate()
		{
			base.Operate();

			StartOpenDialog();
		}

		protected override void OnClosedDialog()
		{
			base.OnClosedDialog();
			Operated();

			CompleteTutorial(TutorialNames.PickupBluePrint);
			Despawn();
			DespawnInteraction();
			DespawnExclamation();
		}

		public override bool TrySpawnInteraction()
		{
			// The interaction needs the pickup tutorial already done and the object unlocked.
			return CheckCompleteTutorial(TutorialNames.PickupBluePrint) && (IsLocked == false);
		}
	}
}
