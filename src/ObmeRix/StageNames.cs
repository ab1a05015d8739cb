/*
 * Gives each stage and scene an int value grouped by range: 1 to 7 for single rooms, 101 to 415
 * for area stages where the hundreds digit is the area and the last two digits the room,
 * four-digit values for lettered variants of a room, and 1000 to 1007 for the tutorial.
 */
namespace ObmeRix
{
	/// <summary>
	/// 개별 스테이지 : 01_02_A
	/// </summary>
	public enum StageNames
	{
		/// <summary>
		/// Anywhere is the only negative value, so it sits outside every numbered group below.
		/// </summary>
		Anywhere = -1,
		None = 0,

		/// <summary>
		/// Values 1 to 7 name single rooms outside the numbered area stages.
		/// </summary>
		HankRoom = 1,
		JazzBar = 2,
		Armory = 3,
		MeetingPlace = 4,
		HonkCar = 5,
		SophiaLaboratory = 6,
		Aircraft = 7,

		// 01 Rusty Sect 녹슨구역
		Stage_01_01 = 101,
		Stage_01_02 = 102,
		Stage_01_03 = 103,
		Stage_01_04 = 104,
		Stage_01_05 = 105,
		Stage_01_06 = 106,
		Stage_01_07 = 107,
		Stage_01_08 = 108,
		/// <summary>
		/// Within an area, last two digits 11 to 15 mark boss, cinematic and elevator stages, after
		/// rooms 01 to 09.
		/// </summary>
		Stage_01_MidBoss = 111,
		Stage_01_Boss = 112,
		Stage_01_Boss_Cinematic = 113,
		Stage_01_Elevator = 114,

		// 02 Frozen Stronghold 얼어붙은 요새
		Stage_02_00 = 200,
		/// <summary>
		/// Area 2 alone begins at room 00, value 200, while the other areas begin at 01.
		/// </summary>
		Stage_02_01 = 201,
		Stage_02_02 = 202,
		Stage_02_03 = 203,
		Stage_02_04 = 204,
		Stage_02_05 = 205,
		Stage_02_06 = 206,
		Stage_02_07 = 207,
		Stage_02_08 = 208,
		Stage_02_MidBoss = 211,
		Stage_02_Boss = 212,
		Stage_02_Boss_Cinematic = 213,

		// 03 Dark Stage 암전된 무대
		Stage_03_01 = 301,
		Stage_03_02 = 302,
		Stage_03_03 = 303,
		Stage_03_04 = 304,
		Stage_03_05 = 305,
		Stage_03_06 = 306,
		Stage_03_07 = 307,
		Stage_03_08 = 308,
		Stage_03_09 = 309,
		Stage_03_MidBoss = 311,
		Stage_03_Boss = 312,

		// 04 Sky Lab 하늘 실험실
		Stage_04_01 = 401,
		Stage_04_02 = 402,
		Stage_04_03 = 403,
		Stage_04_04 = 404,
		Stage_04_05 = 405,
		Stage_04_06 = 406,
		Stage_04_07 = 407,
		Stage_04_08 = 408,
		Stage_04_09 = 409,
		Stage_04_MidBoss = 411,
		Stage_04_Boss = 412,
		Stage_04_Boss_Cinematic = 413,
		Stage_04_FinalBoss = 414,
		Stage_04_FinalBoss_Cinematic = 415,

		// 파생 스테이지 정의

		// 01 Rusty Sect 녹슨구역
		Stage01_02_A = 1021,
		/// <summary>
		/// Variant values join area, room and letter, so Stage01_02_B is 1 × 1000 + 2 × 10 + 2 =
		/// 1022, with A to F as 1 to 6.
		/// </summary>
		Stage01_02_B = 1022,
		Stage01_02_C = 1023,
		Stage01_02_D = 1024,
		Stage01_02_E = 1025,

		Stage01_03_A = 1031,
		Stage01_03_B = 1032,
		Stage01_03_C = 1033,
		Stage01_03_D = 1034,
		Stage01_03_E = 1035,
		Stage01_03_F = 1036,

		Stage01_06_A = 1061,
		Stage01_06_B = 1062,
		Stage01_06_C = 1063,
		Stage01_06_D = 1064,
		Stage01_06_E = 1065,

		Stage01_07_A = 1071,
		Stage01_07_B = 1072,
		Stage01_07_C = 1073,
		Stage01_07_D = 1074,
		Stage01_07_E = 1075,
		Stage01_07_F = 1076,

		// 02 Frozen Stronghold 얼어붙은 요새
		Stage02_02_A = 2021,
		Stage02_02_B = 2022,
		Stage02_02_C = 2023,
		Stage02_02_D = 2024,
		Stage02_02_E = 2025,

		Stage02_03_A = 2031,
		Stage02_03_B = 2032,
		Stage02_03_C = 2033,
		Stage02_03_D = 2034,
		Stage02_03_E = 2035,
		Stage02_03_F = 2036,

		Stage02_06_A = 2061,
		Stage02_06_B = 2062,
		Stage02_06_C = 2063,
		Stage02_06_D = 2064,
		Stage02_06_E = 2065,

		Stage02_07_A = 3071,
		Stage02_07_B = 3072,
		Stage02_07_C = 3073,
		Stage02_07_D = 3074,
		Stage02_07_E = 3075,

		// 03 Dark Stage 암전된 무대
		Stage03_02_A = 3021,
		Stage03_02_B = 3022,
		Stage03_02_C = 3023,
		Stage03_02_D = 3024,
		Stage03_02_E = 3025,

		Stage03_03_A = 3031,
		Stage03_03_B = 3032,
		Stage03_03_C = 3033,
		Stage03_03_D = 3034,
		Stage03_03_E = 3035,

		Stage03_06_A = 3061,
		Stage03_06_B = 3062,
		Stage03_06_C = 3063,
		Stage03_06_D = 3064,
		Stage03_06_E = 3065,

		Stage03_07_A = 3071,
		Stage03_07_B = 3072,
		Stage03_07_C = 3073,
		Stage03_07_D = 3074,
		Stage03_07_E = 3075,

		// 튜토리얼
		Tutorial = 1000,
		/// <summary>
		/// Tutorial values share the thousands digit with area-1 variants but stay below their
		/// lowest, 1021.
		/// </summary>
		Tutorial_Prison = 1001,
		Tutorial_PrisonWeapon = 1002,
		Tutorial_PrisonHallWay = 1003,
		Tutorial_ElectraOffice = 1004,
		Tutorial_Esperanza = 1005,
		Tutorial_Esperanza_Cinematic = 1006,
		Tutorial_FallToGround = 1007,

		/// <summary>
		/// 엔딩 스테이지
		/// </summary>
		Ending = 5000,
		Ending_01_Esperanza = 5001,
		Ending_02_Kill = 5002,
		Ending_02_Darcy = 5003,
		Ending_02_Jenny = 5004,
		Ending_02_Zett = 5005,

		/// <summary>
		/// Cinematic values start at 10000, above every other value here, including the endings
		/// from 5000.
		/// </summary>
		Cinematic = 10000,
		ArmoryCinematic = 10005,
	}
}
