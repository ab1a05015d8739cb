/*
 * Numbers the stack kinds 1 to 23 above None, backed by int.
 */
namespace ObmeRix
{
	/// <summary>
	/// Stack들에 대해 정의합니다.
	/// </summary>
	public enum StackNames : int
	{
		None = 0,

		Electric = 1,
		Ignition = 2,
		Frozen = 3,
		Heat = 4,
		GunDiffusion = 5,
		GaleBlade = 6,
		Odachi = 7,
		Odachi5 = 8,
		RapidSlash = 9,
		DeadlyPoison = 10,
		ParalyticPoison = 11,
		FightingSpirit = 12,
		KillingBlow = 13,
		Energized = 14,
		Zealous = 15,
		Executor = 16,
		SniperAmmo3Bleeding = 17,
		HydraBleeding = 18,
		RazorBleeding = 19,
		GigaDrillBleeding = 20,
		PoisonousMushroomPoisoning = 21,
		DeathScythe = 22,
		HamsterBall = 23,

		/// <summary>
		/// Max takes the next value, 24, one past HamsterBall, so a stack added before it pushes
		/// Max up by one.
		/// </summary>
		Max,
	}
}
