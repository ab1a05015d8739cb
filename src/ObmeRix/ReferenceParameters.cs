using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 반사 데미지, 지뢰, 독 등 전투설정 컨셉에 대하여,
	/// 대상을 Find 한 후 발사하는 Launcher가 있어 최종적으로 Projectile(똥)을 생성하는 Level Design.
	/// 
	/// 결과적으로 Enemy.unitAi, AttackReference, FollowingShot 등을 사용하지 않고 구현할 수 있도록 하였습니다.
	/// </summary>
	public enum ReferenceParameters
	{
		None = 0,

		/// <summary>
		/// Reference 컨셉 계산 방식이 Damage 일때
		/// </summary>
		Damage = 1,

		/// <summary>
		/// Reference 컨셉 계산 방식이 Health 일때
		/// (currentHealth = Value[Current], maxHealth = Value[Max])
		/// </summary>
		CurrentHealth = 2,
		/// <summary>
		/// Pairs with CurrentHealth: per the note above, CurrentHealth reads Value[Current] and
		/// MaxHealth reads Value[Max].
		/// </summary>
		MaxHealth = 3,
	}
}
