namespace ObmeRix
{
	/// <summary>
	/// 슬로우 다운 Types.
	/// </summary>
	public enum SlowDownTypes
	{
		None = 0,

		/// <summary>
		/// Player-triggered slowdowns use the 100 range; boss slowdowns start at 200.
		/// </summary>
		PlayerPowerAttack = 100,
		PlayerDamage = 101,
		PlayerDie = 102,
		PlayerParrying = 103,
		PlayerOverdrive = 104,

		BossDie = 200,
	}
}
