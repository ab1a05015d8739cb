/*
 * Names the speakers a cinematic speaker can be set to, as int values 0 to 31 in one unbroken run.
 */
namespace ObmeRix
{
	/// <summary>
	/// Cinematic Speaker에 지정할 수 있는 이름을 정의합니다.
	/// </summary>
	public enum SpeakerNames
	{
		None = 0,
		Kill = 1,
		Darcy = 2,
		Jenny = 3,
		Zett = 4,
		Mcgree = 5,
		Ratmotan = 6,
		Electra = 7,
		/// <summary>
		/// The three Electra entries hold separate values 7 to 9, so each is a distinct speaker
		/// value.
		/// </summary>
		Electra_Unmasked = 8,
		Electra_ClosedEyes = 9,
		Panus = 10,
		Uranos = 11,
		Drone = 12,
		Doctor = 13,
		SuperiorSolider = 14,
		SubordinateSolider = 15,
		Armstrong = 16,
		Hank = 17,
		Haley = 18,
		Honk = 19,
		Sophia = 20,
		Rio = 21,
		Jack = 22,
		Reporter = 23,
		UncleMax = 24,
		Angela = 25,
		Django = 26,
		EO = 27,
		BluePrint = 28,
		Researcher = 29,
		IndiJones = 30,
		Randolph = 31,
	}
}
