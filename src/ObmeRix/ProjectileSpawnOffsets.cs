namespace ObmeRix
{
	/// <summary>
	/// FireOffsets에 대해 정의합니다.
	/// </summary>
	public enum ProjectileSpawnOffsets
	{
		None = 0,
		Parent = 1,
		Point = 2,
		Box = 3,
		/// <summary>
		/// Reserved and its Random and Circular variants are consecutive, 4 to 6.
		/// </summary>
		Reserved = 4,
		ReservedRandom = 5,
		ReservedCircular = 6,
		IntervalPoints = 7,
		Raycast = 8,
	}
}
