/*
 * An elite monster whose spawn runs only after it has started. It takes its level from the stage
 * data and runs the base spawn. It then fills a deck with six buffs, shuffles it and inserts the
 * first one. The buff's strength depends on the stage risk level, and riskTrait shows it when
 * present.
 */
namespace ObmeRix
{
	/// <summary>
	/// 엘리트 캐릭터입니다.
	/// </summary>
	public class EliteCharacter : MonsterCharacter
	{
		private Deck<BuffNames> buffDeck = new Deck<BuffNames>();

		public override CharacterTypes Type { get { return CharacterTypes.Elite; } }

		/// <summary>
		/// Left empty, so the base class's automatic component lookup is not run for elites.
		/// </summary>
		public override void AutoGetComponents()
		{
		}

		public override void AutoSetting()
		{
			if (MyVital != null)
			{
				// Health and barrier both get spawned progress bars that are visible from the
				// start.
				MyVital.health.UseSpawnedProgressBar = true;
				MyVital.health.UseSpawnedProgressBarAtStart = true;

				MyVital.barrier.UseSpawnedProgressBar = true;
				MyVital.barrier.UseSpawnedProgressBarAtStart = true;
			}
		}

		public override void OnSpawn()
		{
			// If the elite has not started, spawning does nothing: no level, no base spawn and no
			// buff.
			if (isStarted)
			{
				Level = GameApp.data.stage.GetEliteLevel();
				base.OnSpawn();

				SetEliteBuffs();
				AddEliteBuffs();
			}
		}

		private void SetEliteBuffs()
		{
			// The deck is set with the same six buffs on every spawn, so each spawn draws from the
			// full list.
			buffDeck.Set(new BuffNames[]
			{
				BuffNames.ResistanceElectric, //   전기 면역
				BuffNames.ResistanceIgnition, //   화염 면역
				BuffNames.ResistanceFrozen, //     냉기 면역
				BuffNames.EliteMoveSpeed, //       속도 증가
				BuffNames.EliteDamageReduction, // 받는 피해 감소
				BuffNames.EliteAttackSpeed //      공격 속도 증가
			});
		}

		private void AddEliteBuffs()
		{
			// 버프 결정
			buffDeck.Shuffle();
			BuffNames addBuffName = buffDeck.Get(0);
			// Only one buff is inserted per spawn. The third argument is the risk level plus one,
			// so RiskLevel 2 passes 3.
			buffSystem.Insert(addBuffName, 1, GameApp.data.stage.RiskLevel + 1);

			if (riskTrait != null)
			{
				riskTrait.SpawnAbilityUI(addBuffName);
			}
		}
	}
}
