/*
 * Tracks a character's hit points on top of VitalItem. Damaged works out the post-hit value in
 * changedValue, runs damage or death handling and bar updates, and only then writes it to Current.
 * Heal clamps the raised value to Max in the same way, and changedValue is scratch state shared by
 * both. SaveOrLoad restores the stored health from GameApp.data.vital and redraws the bar.
 */
using UnityEngine;

namespace ObmeRix
{
	public class Health : VitalItem
	{
		private int changedValue;

		private const string VFXName = "fx_heal_health";

		public override int Current
		{
			get => currentValue;
			protected set => currentValue = value;
		}

		public override void SaveOrLoad()
		{
			ResetProgressBar();
			SetCurrentValue(GameApp.data.vital.CurrentHealth);

			if (TrySpawnProgressBar())
			{
				SpawnProgressBar();
			}

			RefreshProgressBar();
		}

		public override void SetCurrentValue(int newCurrent)
		{
			base.SetCurrentValue(newCurrent);
		}

		public override void SetMaxValue(int newMaxValue)
		{
			base.SetMaxValue(newMaxValue);
		}

		public override void SetMaxAndCurrentValue(int newMax)
		{
			base.SetMaxAndCurrentValue(newMax);
		}

		public override void Damaged(ref XDamage damageInfo)
		{
			if (TryExecutePlayerInvulnerability())
			{
				// Player invulnerability keeps health at 1 or more and trims ResultDamage to what
				// was really lost: Current 10 and damage 25 give changedValue 1 and ResultDamage
				// 9.
				changedValue = Mathf.Max(Current - damageInfo.ResultDamage, 1);
				if (damageInfo.ResultDamage > Current)
				{
					damageInfo.SetResultDamage(Mathf.Max(Current - 1, 0));
				}
			}

			else if (damageInfo.IsStatusEffect && Owner.Type == CharacterTypes.Player)
			{
				// Status-effect damage to a player is floored at 1 in the same way, so such
				// effects cannot bring a player's health to 0.
				changedValue = Mathf.Max(Current - damageInfo.ResultDamage, 1);
				if (damageInfo.ResultDamage > Current)
				{
					damageInfo.SetResultDamage(Mathf.Max(Current - 1, 0));
				}
			}

			else
			{
				changedValue = Current - damageInfo.ResultDamage;
			}


			// A value above maxValue is only clamped; no damage handling, bar update or death
			// happens on this path.
			if (changedValue > maxValue)
			{
				changedValue = maxValue;
			}
			else
			{
				if (changedValue > 0)
				{
					// 화면에 비주얼 효과나 사운드 효과를 실행하는 경우
					OnDamage(damageInfo);

					// 생명 바 표시
					if (TrySpawnProgressBar())
					{
						SpawnProgressBar();
					}
				}
				else
				{
					// Overkill leaves a negative value, so it is clamped to 0 before death
					// handling runs.
					changedValue = 0;
					OnDie();
				}

				// 생명 바 갱신
				RefreshProgressBar();

				// 생명 바 갱신(연관되어 같이 감소되는)
				DecreaseProgressBar(changedValue);
			}

			// This must run before Current is overwritten, because it compares the old health with
			// the new one.
			damageInfo.SetDidAttack(Current > changedValue);
			Current = changedValue;
		}

		// 죽음 연기
		public void DeathDefiance()
		{
			// Sets health straight to 1 without going through Damaged, so no damage or death
			// callbacks fire.
			Current = 1;

			// 슬라이더 위치 재조정
			RefreshProgressBar();

			// 스택을 없앰
			ClearStack();
		}

		public virtual bool TryHeal()
		{
			if (currentValue >= maxValue)
			{
				return false;
			}

			return true;
		}

		public virtual void Heal(int value)
		{
			if (TrySpawnProgressBar())
			{
				SpawnProgressBar();
			}

			RefreshProgressBar();

			// Example: Current 80, Max 100 and value 30 give 100. The bar animates from the old
			// Current, which is why the assignment comes after it.
			changedValue = Mathf.Clamp(Current + value, 0, Max);
			IncreaseProgressBar(Current, changedValue);

			Current = changedValue;

			SendHealedGlobalEvent();
		}

		public void SpawnHealVFX()
		{
			// 회복 VFX
			ResourcesManager.SpawnVFX(VFXName, transform, Owner.FacingRight);
		}

		public void SpawnFloatyText(int value)
		{
			if (Owner != null)
			{
				XFloatyTextManager.Instance.SpawnDamage(value, FloatyTextTypes.Heal, Owner.HUDPoint);
			}
			else
			{
				XFloatyTextManager.Instance.SpawnDamage(value, FloatyTextTypes.Heal, transform);
			}
		}

		private void ClearStack()
		{
			if (Owner != null)
			{
				if (Owner.stackSystem != null)
				{
					Owner.stackSystem.Clear();
				}
			}
		}

		private bool TryExecutePlayerInvulnerability()
		{
			// 플레이어에게 무적 효과 추가
			if (GameOption.UsePlayerInvulnerability)
			{
				if (Owner is PlayerCharacter)
				{
					return true;
				}
			}

			return false;
		}

		private void SendHealedGlobalEvent()
		{
			if (Owner == null)
			{
				return;
			}

			// 플레이어
			if (Owner.Type == CharacterTypes.Player)
			{
				GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_HEALED);
			}
			// 몬스터
			else if (Owner.Type == CharacterTypes.Monster)
			{
				GlobalEvent.Send(GlobalEventType.MONSTER_CHARACTER_HEALED);
			}
			// 엘리트
			else if (Owner.Type == CharacterTypes.Elite)
			{
				GlobalEvent.Send(GlobalEventType.ELITE_MONSTER_CHARACTER_HEALED);
			}
			// 보스
			else if (Owner.Type == CharacterTypes.MidBoss || Owner.Type == CharacterTypes.Boss)
			{
				GlobalEvent.Send(GlobalEventType.BOSS_MONSTER_CHARACTER_HEALED);
			}
		}
	}
}
