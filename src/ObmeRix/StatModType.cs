namespace ObmeRix
{
	/// <summary>
	/// Stat 계산 위치 Type들에 대해 정의합니다.
	/// Modifier에 영향을 줍니다.
	/// </summary>
	public enum StatModType : int
	{
		/// <summary>
		/// 정의되지 않음.
		/// </summary>
		None = 0,

		/// <summary>
		/// 덧셈 비율 형식
		/// </summary>
		Add = 1,

		/// <summary>
		/// 곱셈 비율 형식
		/// </summary>
		Mult = 2,

		/// <summary>
		/// Explicit values keep each type's number fixed even if members are reordered.
		/// </summary>
		Use = 3
	}
}
