/*
 * Angela is a healer NPC who heals the player once her tutorial is finished. TryOperate lets the
 * heal go ahead only when the player's health can take it, and otherwise shows a max-health
 * warning. Operate applies the heal and, after one second, clears isOperated so she can heal
 * again. The heal amount grows with affinity, and the interaction prompt shows that amount.
 */
using UnityEngine;

namespace ObmeRix
{
	public class Angela : NPC
	{
		public int HealValue;

		public int AdditionalHealValue;
		private const string INTERACTION_ANGELA_HEALING = "Interaction_AngelaHealing";

		public override bool TryTalkInCompleted()
		{
			// Talking after the tutorial also needs the player at full health, so a wounded player
			// gets the heal interaction rather than chat.
			if (CharacterManager.playerCharacter != null)
			{
				if (CharacterManager.playerCharacter.MyVital.MaxHealth == CharacterManager.playerCharacter.MyVital.CurrentHealth &&
					base.TryTalkInCompleted())
				{
					return true;
				}
			}

			return false;
		}

		protected override void OnCloseTalkbox()
		{
			// The exclamation is removed only while her tutorial is still open; once it is
			// finished, TrySpawnExclamation already keeps it hidden.
			if (!CheckCompleteTutorial())
			{
				DespawnExclamation();
			}

			base.OnCloseTalkbox();
		}

		public override bool TryOperate()
		{
			if (CharacterManager.playerCharacter != null)
			{
				// TryHeal decides whether a heal is allowed. When it refuses, the base operate
				// checks are never reached and a warning is shown instead.
				if (CharacterManager.playerCharacter.MyVital.health.TryHeal())
				{
					return base.TryOperate();
				}
				else
				{
					CharacterManager.playerCharacter.SpawnFloatyWarningText(WarningTypes.MaxHealth);
				}
			}

			return false;
		}

		public override void Operate()
		{
			base.Operate();

			HealPlayer();

			// The reset is scheduled only while the NPC is active, so a heal made while inactive
			// leaves isOperated set.
			if (ActiveInHierarchy)
			{
				CoroutineNextTimer(1.0f, ResetOperated);
			}
		}

		protected override void RefreshInteractionText()
		{
			if (Sensor != null)
			{
				if (CheckCompleteTutorial())
				{
					string format = Data.JsonDataManager.FindStringClone(INTERACTION_ANGELA_HEALING);
					// The string key is cleared first so the formatted text set next is the one
					// the sensor keeps.
					Sensor.SetInteractionTextStringKey(null);

					int value = GetHealValue();
					// The heal value fills placeholder {0} of the localized format.
					string text = string.Format(format, value);
					Sensor.SetInteractionText(text);
				}
			}
		}

		private void HealPlayer()
		{
			if (CharacterManager.playerCharacter != null)
			{
				int value = GetHealValue();
				CharacterManager.playerCharacter.MyVital.HealHealth(value);
			}
		}

		private int GetHealValue()
		{
			// The base heal plus a bonus for each affinity point; with HealValue 10,
			// AdditionalHealValue 5 and Affinity 2 this gives 10 + 5 × 2 = 20.
			return HealValue + (AdditionalHealValue * Affinity);
		}

		protected override bool TrySpawnExclamation()
		{
			if (CheckCompleteTutorial())
			{
				return false;
			}

			return true;
		}

		public override bool TrySpawnInteraction()
		{
			if (!CheckCompleteTutorial())
			{
				return false;
			}

			return base.TrySpawnInteraction();
		}

		public override bool TrySpawnTalkInteraction()
		{
			return TryTalk();
		}

		private void ResetOperated()
		{
			isOperated = false;
		}
	}
}
