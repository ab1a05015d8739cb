using System;
using UnityEngine.Events;

namespace ObmeRix
{
	/// <summary>
	/// 바이탈의 피해, 사망 이벤트 (피해 정보를 전달)
	/// </summary>
	[Serializable]
	public class XDamageEvent : UnityEvent<XDamage>
	{
	}
}
