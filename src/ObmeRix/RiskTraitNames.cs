namespace ObmeRix
{
	/// <summary>
	/// RiskTrait에 대해 정의합니다.
	/// 스테이지에 특성 효과 적용하기.
	///
	/// 스테이지에 리스크 효과를 스탯 효과 / 효과음 / VFX 까지 세부 관리하기
	/// 
	/// [분석]
	/// 스테이지 상에서 플레이어의 행동을 제약하는 스탯이나 스킬 / 어빌리티는(이하 특성) 너가 스테이지를 기획 하는 기준까지도 되기 때문에 아주 중요.
	/// 예시로 전투력이 낮은 0스택 엘리트 몬스터에서 90% 힐제한을 걸고 넉백을 무한 발동하게 만들면 플레이어는 싸우지 못한 채로 죽을 것이다.
	///
	/// 이처럼 대부분의 특성은 전투에 간접적으로 큰 영향을 끼치기 때문에 특성의 범주는 RiskTrait로 만들었다.
	/// 반대로 배경의 구름 움직임 속도 증가같은 연출은 전투 직접적인 증감이 없기 때문에 따로 StageAtmosphere(효과음)라는 기획 상수를 추가하였던 것이다.
	///
	/// [보강]
	/// RiskTraitAbility는 정적 능력.
	///
	/// RiskTrait에 StatまたはAbility로 인한 효과만 추가해둬야할지 고민했었지만 행동 제약뿐이 아닌 스킬 쿨타임이나 몬스터 보상 Rule 차단이라는 스탯으로 분류하기 힘든 Rule도 결국에는 특성 컨셉이기 때문에 Skill과 Stage로 나누어 RiskTraitSkill과 RiskTraitStage 컬럼을 테이블에 추가하였다.
	/// 
	/// </summary>
	public enum RiskTraitNames
	{
		/// <summary>
		/// Names are grouped in blocks that follow RiskTraitTypes order: Stat 1-9, Ability 10-24,
		/// Skill 25-27, Stage 28-32. Every value is explicit and the run has no gaps, so a new
		/// trait must take 33 or above, not a number already used.
		/// </summary>
		None = 0,

		// Stat - 1
		MonsterAttackDamage = 1,
		MonsterMaxHealth = 2,

		EliteAttackDamage = 3,
		EliteMaxHealth = 4,

		BossAttackDamage = 5,
		BossMaxHealth = 6,
		BossInvulnerability = 7,
		BossRecovery = 8,
		BossGrowDamage = 9,

		// Ability - 2

		Revive = 10,
		PoisonTrail = 11,
		CorpsesExplosion = 12,
		Minefield = 13,
		DeathDefiance = 14,
		EchoOfCold = 15,
		Executor = 16,
		EnergyBurn = 17,
		Unstoppable = 18,
		Blink = 19,
		ElectricShockAttack = 20,
		EliteInstructor = 21,
		PowerBarrier = 22,
		SoloCore = 23,
		SoloGear = 24,

		// Skill - 3
		DashDoubleCooldown = 25,
		SkillDoubleCooldown = 26,
		SubWeaponDoubleCooldown = 27,

		// Stage
		Exhaust = 28,
		Weakness = 29,
		Enrage = 30,
		HostilePort = 31,
		BrokenGear = 32,

	}
}
