namespace ObmeRix
{
	/// <summary>
	/// 스테이지에 갖고있는 특성 조건을 종류별로 분류합니다.
	/// </summary>
	public enum RiskTraitTypes
	{
		/// <summary>
		/// Numbers match the block labels in RiskTraitNames, Stat 1 through Stage 4.
		/// </summary>
		None = 0,
		Stat = 1,
		Ability = 2,
		Skill = 3,
		Stage = 4,
	}
}
