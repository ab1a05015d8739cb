using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 몬스터 순간이동 정보입니다.
	/// </summary>
	[System.Serializable]
	public class XFlashByPattern
	{
		/// <summary>
		/// Zero delay teleports without waiting; zero cooldown skips the cooldown.
		/// </summary>
		public float DelayTime;
		public float CooldownTime = 3f; // 몬스터 순간이동 쿨다운 시간
	}
}
