namespace ObmeRix
{
	/// <summary>
	/// StageRewardTypes에 대해 정의합니다.
	/// </summary>
	public enum StageRewardTypes
	{
		None = 0,

		/// <summary>
		/// 스테이지에 설정된 '코어'을 특정한 조건에 맞추어 획득합니다.
		/// </summary>
		Core = 1,

		/// <summary>
		/// Core and Currency are single-kind rewards; Random mixes both with abilities and skills.
		/// </summary>
		Currency = 2,

		/// <summary>
		/// 코어와 통화, 그리고 어빌리티와 스킬을 랜덤으로 획득합니다.
		/// </summary>
		Random = 3,
	}
}
