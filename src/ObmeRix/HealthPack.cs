/*
 * A map object that heals the player character once by an amount rolled at init, refuses when the
 * player has no health to restore, and may raise the stage danger level when used.
 */
using UnityEngine;

namespace ObmeRix
{
	public class HealthPack : MapObject
	{
		public int MinHealingPoint = 60;
		public int MaxHealingPoint = 120;

		[Range(0, 1)]
		public float RiskLevelUpChance = 0.7f; // 위험도 상승



		private int healingPoint;

		// [ 초기화 ] ------------------------------------------------------------

		protected override void OnInit()
		{
			base.OnInit();

			// Rolled once per init, so every use within one lifetime heals the same amount.
			healingPoint = RandomEx.Range(MinHealingPoint, MaxHealingPoint);
		}

		// [ 작동 처리 ] ---------------------------------------------------------

		public override bool TryOperate(Character character)
		{
			// 회복이 필요한가?
			if (CharacterManager.playerCharacter != null)
			{
				if (CharacterManager.playerCharacter.MyVital.health.TryHeal())
				{
					return base.TryOperate(character);
				}

				CharacterManager.playerCharacter.SpawnFloatyWarningText(WarningTypes.MaxHealth);
			}

			PressRiskInteraction();
			return false;
		}

		public override void Operate()
		{
			// 확률에 따라 위험 레벨 상승
			if (TryRiskLevelUp())
			{
				GameApp.data.stage.DangerLevelUp(1);
			}

			CharacterManager.playerCharacter.MyVital.health.Heal(healingPoint);

			base.Operate();
		}

		protected bool TryRiskLevelUp()
		{
			// At the maximum danger level no roll happens at all.
			if (GameApp.data.stage.CheckDangerLevelMax())
			{
				return false;
			}

			// 랜덤 값이 설정된 확률보다 낮은 경우
			float random = RandomEx.GetFloatValue();
			float riskLevelUpChance = StatEx.FindPlayerValue(StatNames.RiskLevelUpChance);

			// The inspector chance and the player stat add up: with 0.7 and a stat of 0.1, any
			// roll below 0.8 raises the level by one.
			if (random < RiskLevelUpChance + riskLevelUpChance)
			{
				return true;
			}

			return false;
		}
	}
}
