namespace ObmeRix
{
	/// <summary>
	/// StackResults에 대해 정의합니다.
	/// </summary>
	public enum StackResults  : int
	{
		/// <summary>
		/// None (0) is also the default; ResetCount is the only notice defined.
		/// </summary>
		None = 0,

		/// <summary>
		/// 스택이 리셋 됐다는 사실을 통보합니다.
		/// </summary>
		ResetCount = 1,
	}
}
