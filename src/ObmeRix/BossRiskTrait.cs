/*
 * Sets up a boss's risk traits: clears the held skill trait, then either applies the one trait
 * whose id comes from the DevRiskTrait game preference at level 1, or applies the usual shuffled
 * deck.
 */
using ObmeRix.Data;
using UnityEngine;


namespace ObmeRix
{
	public class BossRiskTrait : CharacterRiskTrait
	{
		private const string kDevRiskTraitGamePrefKey = "DevRiskTrait";

		public override void Initialize()
		{
			// skill
			ResetMyRiskTraitSkill();

			if (TryAddDevRiskTrait())
			{
				AddDevRiskTrait();
			}
			else
			{
				AddRiskTrait();
			}
		}

		private bool TryAddDevRiskTrait()
		{
			return false;
		}

		private void AddDevRiskTrait()
		{
			int gamePrefInt = GamePrefs.GetInt(kDevRiskTraitGamePrefKey, (int)RiskTraitNames.None);
			RiskTraitData traitData = JsonDataManager.FindRiskTraitDataClone(gamePrefInt);
			AddRiskTrait(traitData, 1);
		}
	}
}
