namespace ObmeRix
{
	/// <summary>
	/// Stat Value Form들에 대해 정의합니다.
	/// </summary>
	public enum StatForm : byte
	{
		/// <summary>
		/// 정의되지 않음.
		/// </summary>
		None = 0,

		/// <summary>
		/// 숫자 형식.
		/// </summary>
		Number = 1,

		/// <summary>
		/// 비율 형식.
		/// </summary>
		Percent = 2
	}
}
