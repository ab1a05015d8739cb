namespace ObmeRix
{
	/// <summary>
	/// StageTypes에 대해 정의합니다.
	/// </summary>
	public enum StageTypes
	{
		None = 0,
		Dev = 1,
		OutgameShop = 2,
		OutgameWeapon = 3,
		IngameShop = 4,
		/// <summary>
		/// Boss stages take their own value, 6, separate from IngameStage at 5.
		/// </summary>
		IngameStage = 5,
		IngameStageBoss = 6,
		Cinematic = 7,
		Tutorial = 8,
	}
}
