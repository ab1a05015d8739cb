namespace ObmeRix
{
	/// <summary>
	/// 어그로 타겟 설정 방식.
	/// </summary>
	public enum RegisterTargetTypes
	{
		/// <summary>
		/// None (0) is what an unset field holds; it is neither Priority nor Infinity.
		/// </summary>
		None = 0,
		/// <summary>
		/// 우선 순위가 높은 경우에만 타겟으로 인식.
		/// </summary>
		Priority = 1,
		/// <summary>
		/// 현재는 타겟이 없을 떄만 타겟으로 인식.
		/// </summary>
		Infinity = 2,
	}
}
