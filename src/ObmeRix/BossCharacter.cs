namespace ObmeRix
{
	/// <summary>
	/// 보스 캐릭터입니다.
	/// 전투 준비, 사망, 디스폰을 보스 이벤트로 알립니다.
	/// </summary>
	public class BossCharacter : MonsterCharacter
	{
		public override CharacterTypes Type { get { return CharacterTypes.Boss; } }

		/// <summary>
		/// 전투 준비 애니메이션이 끝났을 때 (BossCharacterAnimator)
		/// </summary>
		public void OnBattleReady()
		{
			// Listeners receive the SID, not the character instance.
			GlobalEvent<SID>.Send(GlobalEventType.BOSS_MONSTER_CHARACTER_BATTLE_READY, SID);
		}

		protected override void OnDie(XDamage damageInfo)
		{
			// The base death handling runs before the died event is sent.
			base.OnDie(damageInfo);

			GlobalEvent<SID>.Send(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, SID);
		}

		public override void OnDespawn()
		{
			base.OnDespawn();

			// The despawned event carries the instance itself, sent after the base despawn
			// handling has run.
			GlobalEvent<BossCharacter>.Send(GlobalEventType.BOSS_MONSTER_CHARACTER_DESPAWNED, this);
		}
	}
}
