namespace ObmeRix
{
	/// <summary>
	/// ReloadType에 대해 정의합니다.
	/// </summary>
	public enum ProjectileReloadTypes : byte
	{
		/// <summary>
		/// 리로드 없음.
		/// </summary>
		None = 0,

		/// <summary>
		/// 일괄 장전.
		/// </summary>
		ReloadAtOnce = 1,

		/// <summary>
		/// 1초에 하나씩 장전.
		/// </summary>
		ReloadOneByOne = 2,

		/// <summary>
		/// 공격시 1발씩 장전.
		/// </summary>
		ReloadOneForEachShot = 3,
	}
}
