/*
 * Acts as the hit target of a Character or Projectile. Collider queries go to VitalCollider, and
 * the health, barrier and mana items are found as children or, for parts, borrowed from the
 * owner's vital. Callers are expected to check the Try* gates (damage, evasion, defence, revive,
 * death defiance) first. DoDamage then runs Damaged, with the barrier before health, followed by
 * either damage or death handling and a floating number. Non-critical player-weapon hits add up in
 * one number per hitmark, tracked in two collections. The layer saved at init is restored on reset
 * and replaced by layer 0 on death or immunity.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
	public class Vital : Entity
	{
		public Character Owner;

		public Projectile OwnerProjectile;

		public VitalCollider vitalCollider;

		public VitalRenderer vitalRenderer;

		public Health health;

		public Barrier barrier;

		public Mana mana;

		public bool IsParts;

		public bool IsIgnoreSettingTarget;

		/// <summary>
		/// Maps each hitmark name to its live damage number, so that repeated non-critical player
		/// hits add to one text. _floatyNames holds the same keys. The despawn callback removes an
		/// entry, and death clears both collections.
		/// </summary>
		private readonly Dictionary<HitmarkNames, XFloatyText> _floatyTexts = new Dictionary<HitmarkNames, XFloatyText>();

		private readonly List<HitmarkNames> _floatyNames = new List<HitmarkNames>();

		[HideInInspector] public XDamageEvent damageEvent;

		public XDamageEvent dieEvent;

		[HideInInspector] public XDamageEvent suicideEvent;

		public int CurrentHealth => health.Current;

		public int MaxHealth => health.Max;

		public float HealthRate => health.Rate;

		public int CurrentBarrier => barrier != null ? barrier.Current : 0;

		public int MaxBarrier => barrier != null ? barrier.Max : 0;

		public float BarrierRate => barrier != null ? barrier.Rate : 0;

		public int CurrentMana => mana != null ? mana.Current : 0;

		public int MaxMana => mana != null ? mana.Max : 0;

		public float ManaRate => mana != null ? mana.Rate : 0;

		public int DefaultLayer { get; set; }

		/// <summary>
		/// True only for an owned vital whose owner is not a player, drone, boss or elite
		/// character. A vital without an owner returns false.
		/// </summary>
		public bool IsMonsterVital
		{
			get
			{
				if (Owner != null)
				{
					if (Owner is PlayerCharacter)
					{
						return false;
					}

					if (Owner is DroneCharacter)
					{
						return false;
					}

					if (Owner is BossCharacter)
					{
						return false;
					}

					if (Owner is EliteCharacter)
					{
						return false;
					}

					return true;
				}

				return false;
			}
		}

		public bool IsEliteVital => Owner != null && Owner is EliteCharacter;

		public bool CheckColliderInArea(Vector3 areaPosition, float radius)
		{
			// A zero radius never counts as a hit. This is also what makes the ring overload below
			// act as a plain circle test when radiusMin is 0.
			if (ValueTypeEx.IsZero(radius))
			{
				return false;
			}

			if (vitalCollider != null && vitalCollider.CheckColliderInArea(areaPosition, radius))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Ring test: true only when the collider lies within radius but not within radiusMin. With
		/// radiusMin 0 the inner check returns false, so only the outer circle matters.
		/// </summary>
		public bool CheckColliderInArea(Vector3 areaPosition, float radiusMin, float radius)
		{
			// 내부의 반지름 보다 작은 곳은 제외
			if (CheckColliderInArea(areaPosition, radiusMin))
			{
				return false;
			}

			// 지정된 원 범위 안에 충돌체가 있는지 확인
			bool check = CheckColliderInArea(areaPosition, radius);
			return check;
		}

		public bool CheckColliderInArea(Vector3 areaPosition, Vector3 areaSize)
		{
			if (VectorEx.IsZero(areaSize))
			{
				return false;
			}

			if (vitalCollider != null && vitalCollider.CheckColliderInArea(areaPosition, areaSize))
			{
				return true;
			}

			return false;
		}

		public bool CompareCollider(Collider2D collider)
		{
			if (vitalCollider != null)
			{
				if (vitalCollider.CompareCollider(collider))
				{
					return true;
				}
			}
			else
			{
				Log.Error("VitalColiiders is null. {0}", this.GetHierarchyPath());
			}

			return false;
		}

		public void LoadNormalCollider()
		{
			if (vitalCollider != null)
			{
				vitalCollider.LoadNormalCollider();
			}
		}

		public void LoadSitCollider()
		{
			if (vitalCollider != null)
			{
				vitalCollider.LoadSitCollider();
			}
		}

		//소환한 오브젝트나 몬스터의 충돌체 크기 수정
		public void SetColliderSize(Vector2 size)
		{
			if (vitalCollider != null)
			{
				vitalCollider.SetColliderSize(size);
			}
		}

		public void AddColliderSize(Vector2 size)
		{
			if (vitalCollider != null)
			{
				vitalCollider.AddColliderSize(size);
			}
		}

		public void SetColliderEnabled(bool value)
		{
			if (vitalCollider != null)
			{
				vitalCollider.SetColliderEnabled(value);
			}
		}

		/// <summary>
		/// A part vital shares the health, barrier and mana objects of the owner's own vital, so
		/// hitting a part drains the main pools. A part with no owner is left without them.
		/// </summary>
		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
			OwnerProjectile = this.FindFirstParentCompnent<Projectile>();

			if (!IsParts)
			{
				health = GetComponentInChildren<Health>();
				barrier = GetComponentInChildren<Barrier>();
				mana = GetComponentInChildren<Mana>();
			}
			else
			{
				if (Owner != null)
				{
					health = Owner.MyVital.health;
					barrier = Owner.MyVital.barrier;
					mana = Owner.MyVital.mana;
				}
			}

			vitalCollider = GetComponent<VitalCollider>();
			vitalRenderer = GetComponent<VitalRenderer>();

			if (vitalCollider == null)
			{
				Log.Error("vitalCollider가 설정되지 않았습니다. {0}", this.GetHierarchyPath());
			}
		}

		/// <summary>
		/// Health is always created when missing. Barrier is created only for an owned vital, and
		/// mana only when that owner is a player.
		/// </summary>
		public override void AutoAddComponents()
		{
			if (health == null)
			{
				GameObject gameObject = GameObjectEx.CreateGameObject("Health", transform);
				health = gameObject.AddComponent<Health>();
			}

			if (Owner != null)
			{
				if (barrier == null)
				{
					GameObject gameObject = GameObjectEx.CreateGameObject("Barrier", transform);
					barrier = gameObject.AddComponent<Barrier>();
				}

				// 플레이어만 마나 사용
				if (Owner.Type == CharacterTypes.Player)
				{
					if (mana == null)
					{
						GameObject gameObject = GameObjectEx.CreateGameObject("Mana", transform);
						mana = gameObject.AddComponent<Mana>();
					}
				}
			}

			if (vitalCollider == null)
			{
				vitalCollider = gameObject.AddComponent<VitalCollider>();
			}
		}

		public override void AutoSetting()
		{
			GameTag.SetTag(gameObject, GameTags.Vital);

			// A vital under a projectile takes the projectile's owner when no Character parent was
			// found.
			if (OwnerProjectile != null)
			{
				if (Owner == null)
				{
					Owner = OwnerProjectile.Owner;
				}

				GameLayer.SetLayer(gameObject, 18);
			}
		}

		public override void AutoNaming()
		{
		}

		private void SpawnDamageFlotyText(XDamage damageInfo)
		{
			// 함정, 구조물, 깃발 등 입히는 피해
			if (Owner == null)
			{
				return;
			}

			// Hits that come from neither a player weapon nor a player core get a fresh number
			// each time and are never merged.
			if (!EnumChecker.IsPlayerWeapon(damageInfo.Weapon) && !EnumChecker.IsPlayerCore(damageInfo.Weapon))
			{
				SpawnDamageFloatyText(damageInfo);
				return;
			}

			if (!EnumChecker.IsPlayerCore(damageInfo.Weapon) && !EnumChecker.IsPlayerWeapon(damageInfo.Weapon))
			{
				SpawnDamageFloatyText(damageInfo);
				return;
			}

			// Critical hits always get their own number and are not added to a running total.
			if (damageInfo.IsCritical)
			{
				SpawnDamageFloatyText(damageInfo);
				return;
			}

			HitmarkNames hitmarkName = damageInfo.DataHitmark.Name;
			XFloatyText floatyText = FindDamageFlotyText(hitmarkName);
			if (floatyText != null)
			{
				AddDamageToFloatyText(floatyText, damageInfo.ResultDamage);
				return;
			}

			// No running number exists for this hitmark yet, so a new one is spawned and recorded.
			// Dictionary.Add cannot collide here because the lookup above found no key.
			floatyText = SpawnDamageFloatyText(damageInfo);
			if (floatyText == null)
			{
				return;
			}

			RegisterDespawnEvent(floatyText, hitmarkName);
			_floatyTexts.Add(hitmarkName, floatyText);
			_floatyNames.Add(hitmarkName);
		}

		private XFloatyText FindDamageFlotyText(HitmarkNames hitmarkName)
		{
			if (_floatyTexts.ContainsKey(hitmarkName))
			{
				return _floatyTexts[hitmarkName];
			}

			return null;
		}

		private void AddDamageToFloatyText(XFloatyText floatyText, int damage)
		{
			if (floatyText != null)
			{
				floatyText.AddNumber(damage);
				floatyText.StopDespawn();
				floatyText.ApplyFontType();
			}
		}

		/// <summary>
		/// Font choice goes in order of precedence: special hitmark, then core element, then damage
		/// type, then critical, then plain Damage. Returns null when the hitmark suppresses text,
		/// when ResultDamage is int.MaxValue, or when no text manager exists.
		/// </summary>
		private XFloatyText SpawnDamageFloatyText(XDamage damageInfo)
		{
			FloatyTextTypes fontType = FloatyTextTypes.Damage;

			// 플로티 텍스트를 생성하지 않음
			if (damageInfo.DataHitmark.IgnoreFloatyText)
			{
				return null;
			}

			if (damageInfo.ResultDamage == int.MaxValue)
			{
				return null;
			}

			if (XFloatyTextManager.Instance == null)
			{
				return null;
			}

			Transform pivot;
			if (IsParts)
			{
				// A part shows numbers at its own position rather than at the owner's HUD point.
				pivot = transform;
			}
			else
			{
				if (Owner != null)
				{
					pivot = Owner.HUDPoint;
				}
				else
				{
					pivot = transform;
				}
			}

			// Hitmark
			if (TrySpawnDamageFloatyText(damageInfo.HitmarkName, ref fontType))
			{
				return XFloatyTextManager.Instance.SpawnDamage(damageInfo.ResultDamage, fontType, pivot);
			}

			// CoreType
			if (TrySpawnDamageFloatyText(damageInfo.DamageCore, ref fontType))
			{
				return XFloatyTextManager.Instance.SpawnDamage(damageInfo.ResultDamage, fontType, pivot);
			}

			// DamageType
			if (TrySpawnDamageFloatyText(damageInfo.DataHitmark.DamageType, ref fontType))
			{
				return XFloatyTextManager.Instance.SpawnDamage(damageInfo.ResultDamage, fontType, pivot);
			}

			if (damageInfo.IsCritical)
			{
				return XFloatyTextManager.Instance.SpawnDamage(damageInfo.ResultDamage, FloatyTextTypes.CriticalDamage, pivot);
			}

			return XFloatyTextManager.Instance.SpawnDamage(damageInfo.ResultDamage, fontType, pivot);
		}

		private bool TrySpawnDamageFloatyText(HitmarkNames hitmarkName, ref FloatyTextTypes fontType)
		{
			// "처형"
			if (hitmarkName == HitmarkNames.Execution)
			{
				fontType = FloatyTextTypes.Execution;
				return true;
			}

			// 빙결 --> "혹한" 처형
			if (hitmarkName == HitmarkNames.FreezeExecute)
			{
				fontType = FloatyTextTypes.FrozenDamage;
				return true;
			}

			return false;
		}

		private bool TrySpawnDamageFloatyText(CoreTypes coreType, ref FloatyTextTypes fontType)
		{
			// 공명에너지: 전기
			if (coreType == CoreTypes.Electric)
			{
				fontType = FloatyTextTypes.ElectricDamage;
				return true;
			}

			// 공명에너지: 불
			if (coreType == CoreTypes.Ignition)
			{
				fontType = FloatyTextTypes.IgnitionDamage;
				return true;
			}

			// 공명에너지: 냉기
			if (coreType == CoreTypes.Frozen)
			{
				fontType = FloatyTextTypes.FrozenDamage;
				return true;
			}

			return false;
		}

		private bool TrySpawnDamageFloatyText(DamageTypes damageType, ref FloatyTextTypes fontType)
		{
			// 출혈
			if (damageType == DamageTypes.Bleeding)
			{
				fontType = FloatyTextTypes.Bleeding;
				return true;
			}

			// 화상
			if (damageType == DamageTypes.Burn)
			{
				fontType = FloatyTextTypes.IgnitionDamage;
				return true;
			}

			// 중독
			if (damageType == DamageTypes.Poisoning)
			{
				// Owner cannot be null here, because the only caller path returns early when there
				// is no owner.
				if (Owner.Type == CharacterTypes.Player ||
					Owner.Type == CharacterTypes.Summon)
				{
					fontType = FloatyTextTypes.MonsterPoisoning; // 플레이어 혹은 소환체 전용 색상
				}
				else
				{
					fontType = FloatyTextTypes.Poisoning; // 몬스터 색상
				}

				return true;
			}

			return false;
		}

		private void RegisterDespawnEvent(XFloatyText floatyText, HitmarkNames hitmarkName)
		{
			if (floatyText == null)
			{
				return;
			}

			// The lambda captures hitmarkName, so the entry for this text, and only that one, is
			// dropped when it despawns.
			floatyText.AutoDespawn.RegisterDespawnEvent(() => { RemoveDamageFlotyText(hitmarkName); });
		}

		private void RemoveDamageFlotyText(HitmarkNames hitmarkName)
		{
			if (_floatyTexts.ContainsKey(hitmarkName))
			{
				_floatyTexts.Remove(hitmarkName);
			}

			if (_floatyNames.Contains(hitmarkName))
			{
				_floatyNames.Remove(hitmarkName);
			}
		}

		private void ClearDamageFlotyText()
		{
			_floatyTexts.Clear();
			_floatyNames.Clear();
		}

		#region Init

		protected override void OnInit()
		{
			base.OnInit();

			// Records the layer before anything can move the object to layer 0; SetGameObjectLayer
			// and ResetValue restore this value later.
			SetDefaultLayer();

			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}

			if (OwnerProjectile == null)
			{
				OwnerProjectile = this.FindFirstParentCompnent<Projectile>();
			}

			if (vitalCollider == null)
			{
				vitalCollider = GetComponent<VitalCollider>();
			}

			Generate();
		}
		
		/// <summary>
		/// The first call, when no vital data is stored yet, saves this vital into
		/// GameApp.data.vital. Later calls make each present item reload its values from that data.
		/// </summary>
		public void SaveOrLoad()
		{
			if (!GameApp.data.vital.CheckSaved())
			{
				GameApp.data.vital.Save(this);
			}
			else
			{
				if (health != null)
				{
					health.SaveOrLoad();
				}

				if (barrier != null)
				{
					barrier.SaveOrLoad();
				}

				if (mana != null)
				{
					mana.SaveOrLoad();
				}
			}
		}

		/// <summary>
		/// Brings every present item back to its reset state, then restores the saved layer and
		/// turns the collider back on, undoing what death handling did.
		/// </summary>
		public void ResetValue()
		{
			if (health != null)
			{
				health.ResetValue(false);
			}

			if (barrier != null)
			{
				barrier.ResetValue(false);
			}

			if (mana != null)
			{
				mana.ResetValue(false);
			}

			SetGameObjectLayer();
			SetColliderEnabled(true);
		}

		#endregion Init

		/// <summary>
		/// Counts as dead when the owner died or despawned, when there is no health item, or when
		/// health is 0 or less.
		/// </summary>
		public bool CheckDied()
		{
			if (Owner != null)
			{
				if (Owner.IsDied)
				{
					return true;
				}

				if (Owner.IsDespawned)
				{
					return true;
				}
			}

			if (health == null || health.Current <= 0)
			{
				return true;
			}

			return false;
		}

		public bool CompareLayer(GameMasks[] gameMasks)
		{
			int gameMask = GameLayer.Mask.ConcatMask(gameMasks);
			bool isInMask = GameLayer.Mask.IsInMask(gameObject.layer, gameMask);
			return isInMask;
		}

		/// <summary>
		/// Builds a Suicide-hitmark damage with the owner as attacker unless one is given, then
		/// runs it through Damaged. If Damaged does not report death, for example because the
		/// UndyingRage stat is 1 or health refuses damage, an error is logged for an owned vital.
		/// </summary>
		public void Suicide(Character attacker = null)
		{
			// 대상을 강제로 죽이는 최대 피해량
			XDamage damageInfo = new XDamage();
			damageInfo.ResetAttackEntity();
			damageInfo.SetAttacker(attacker != null ? attacker : Owner);
			damageInfo.SetTarget(this);

			damageInfo.SetHitmark(HitmarkNames.Suicide);
			damageInfo.ClearString();
			damageInfo.LoadDefaultDamage();
			damageInfo.CalculateResultDamage();
			damageInfo.LogString();

			bool check = Damaged(damageInfo);
			if (check)
			{
				OnDie(damageInfo);
			}

			if (Owner != null && check == false)
			{
				Log.Error("{0}, 강제로 사망시킬 수 없습니다.", Owner.Name.ToLogString());
			}
		}

		public bool TryDodge()
		{
			if (Owner == null)
			{
				return false;
			}

			if (Owner.statSystem == null)
			{
				return false;
			}

			return Owner.statSystem.TryExecute(StatNames.Dodge);
		}

		public bool TryEvasion(XDamage damageInfo)
		{
			// CanNotAvoid damage skips both evasion rolls. Otherwise AbsoluteEvasion is tried
			// first, then Evasion, and either success avoids the hit.
			if (damageInfo.CanNotAvoid)
			{
				return false;
			}

			if (Owner == null)
			{
				return false;
			}

			if (Owner.statSystem == null)
			{
				return false;
			}

			// 회피
			if (Owner.statSystem.TryExecute(StatNames.AbsoluteEvasion))
			{
				return true;
			}

			// 회피
			if (Owner.statSystem.TryExecute(StatNames.Evasion))
			{
				return true;
			}

			return false;
		}

		public bool TryDefence(XDamage damageInfo)
		{
			if (Owner != null)
			{
				if (Owner.TryDefence(damageInfo))
				{
					return true;
				}
			}

			return false;
		}

		public void DoDefence(XDamage damageInfo)
		{
			if (Owner != null)
			{
				Owner.OnDefence(damageInfo);
			}
		}

		public bool TryRevive(XDamage damageInfo)
		{
			if (Owner == null)
			{
				return false;
			}

			if (Owner.statSystem == null)
			{
				return false;
			}

			// Revive is offered only when health alone cannot survive the hit: Current 20 with
			// damage 20 qualifies, while 21 does not. The barrier is not counted here.
			if (health.Current > damageInfo.ResultDamage)
			{
				return false;
			}

			return Owner.statSystem.TryExecute(StatNames.Revive);
		}

		public void DoRevive()
		{
			if (Owner != null)
			{
				if (Owner.buffSystem != null)
				{
					// 부활 버프 해제
					Owner.buffSystem.Remove(BuffNames.Revive);

					// 무적
					Owner.buffSystem.Insert(BuffNames.MonsterCleanse);
					Owner.buffSystem.Insert(BuffNames.ReviveInvulnerability);
				}

				if (Owner.characterAnimator != null)
				{
					Owner.characterAnimator.AnimationRevive();
				}

				ResourcesManager.SpawnVFX("fx_risk_trait_elite_revive", transform, true);
			}

			if (health != null)
			{
				 health.IncreaseProgressBar(1.0f, 1.5f);
			}
		}

		public bool TryDeathDefiance(XDamage damageInfo)
		{
			if (Owner == null)
			{
				return false;
			}

			// Health and barrier are added together: health 30, barrier 20 and damage 50 give 50,
			// which is not above 50, so the DeathDefiance stat is checked and must equal 1.
			int currentHealth = 0;

			if (health != null)
			{
				currentHealth += health.Current;
			}

			if (barrier != null)
			{
				currentHealth += barrier.Current;
			}

			if (currentHealth > damageInfo.ResultDamage)
			{
				return false;
			}

			int value = Owner.statSystem.FindValueToInt(StatNames.DeathDefiance);
			return value == 1;
		}

		/// <summary>
		/// Breaks the barrier, sets health to 1 and removes the ability UI, then replaces the
		/// DeathDefiance buff with UndyingRage.
		/// </summary>
		public void DoDeathDefiance()
		{
			if (barrier != null)
			{
				// 배리어 파괴
				barrier.BreakBarrier();
			}

			if (health != null)
			{
				health.DeathDefiance();
			}

			if (Owner != null)
			{
				if (Owner.riskTrait != null)
				{
					Owner.riskTrait.DespawnAbilityUI();
				}

				if (Owner.buffSystem != null)
				{
					// 사신의 선고 해제
					Owner.buffSystem.Remove(BuffNames.DeathDefiance);

					// 죽음 거부 : 버프
					Owner.buffSystem.Insert(BuffNames.UndyingRage);
				}
			}
		}

		public bool TryDamage()
		{
			if (Owner != null)
			{
				if (Owner.IsBlockedState(BuffState.Damagable))
				{
					return false;
				}
			}

			if (health.Current <= 0)
			{
				return false;
			}

			return true;
		}

		public bool TryDamage(XDamage damageInfo)
		{
			if (Owner != null)
			{
				// Self-inflicted damage is checked only against DamagableOwner. Damage from others
				// is checked against Damagable and, for projectile attacks, also
				// DamagableProjectile.
				if (damageInfo.Attacker == Owner)
				{
					if (Owner.IsBlockedState(BuffState.DamagableOwner))
					{
						return false;
					}
				}
				else
				{
					if (Owner.IsBlockedState(BuffState.Damagable))
					{
						return false;
					}

					// 투사체인 경우
					if (XAttackComparer.IsProjectile(damageInfo.AttackMethod) &&
						Owner.IsBlockedState(BuffState.DamagableProjectile))
					{
						return false;
					}
				}
			}

			if (health.Current <= 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Damaged returns true only when health reached 0, which decides between damage handling
		/// and death handling with the execution label.
		/// </summary>
		public void DoDamage(XDamage damageInfo)
		{
			if (!Damaged(damageInfo)) // 살아 있을 경우
			{
				OnDamage(damageInfo);
			}
			else // 죽는 경우
			{
				OnDie(damageInfo);
				SpawnExecutionFloatyText(damageInfo.HitmarkName);
			}

			// 몬스터만 화면에 피해 데미지를 띄움
			SpawnDamageFlotyText(damageInfo);

			// 공격 효과 메시지 보내기 (공격 결과 소리, 피격 이펙트 등)
			damageInfo.SendAttackGlobalEvent();
		}

		protected bool Damaged(XDamage damageInfo)
		{
			// 죽음 거부 : 사망 취소
			if (TryUndyingRage() == false)
			{
				// Barrier
				if (barrier != null)
				{
					if (barrier.TryDamage())
					{
						barrier.Damaged(ref damageInfo);
					}
				}

				// Health
				if (damageInfo.ResultDamage > 0)
				{
					if (health != null)
					{
						if (health.TryDamage())
						{
							health.Damaged(ref damageInfo);

							// Die
							if (health.Current <= 0)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		private bool TryUndyingRage()
		{
			if (Owner == null)
			{
				return false;
			}

			if (Owner.statSystem == null)
			{
				return false;
			}

			int value = Owner.statSystem.FindValueToInt(StatNames.UndyingRage);
			return value == 1;
		}

		protected void OnDamage(XDamage damageInfo)
		{
			if (vitalRenderer != null)
			{
				vitalRenderer.OnDamage();
			}

			if (damageEvent != null)
			{
				damageEvent.Invoke(damageInfo);
			}
		}

		/// <summary>
		/// Runs the die listeners, then disables the collider, moves the object to layer 0 and
		/// forgets the running damage numbers so that none receive more hits.
		/// </summary>
		protected void OnDie(XDamage damageInfo)
		{
			if (dieEvent != null)
			{
				dieEvent.Invoke(damageInfo);
			}

			SetColliderEnabled(false);
			ResetGameObjectLayer();
			ClearDamageFlotyText();
		}

		public void HealHealth(int value)
		{
			if (health != null)
			{
				if (health.TryHeal())
				{
					// HealPower scales the amount: value 50 with HealPower 0.2 gives
					// RoundToInt(60) = 60. A HealPower of about 0 leaves the value unchanged.
					float healPowerValue = Owner.statSystem.FindValue(StatNames.HealPower);

					// "회복 증가 스탯"에 따른 회복량 증가
					int increaseValue = value;
					if (!Mathf.Approximately(healPowerValue, 0.0f))
					{
						increaseValue = Mathf.RoundToInt(value * (1.0f + healPowerValue));
					}

					health.Heal(increaseValue);
					// The number shown is the scaled amount, not what Heal actually restored after
					// clamping to Max.
					health.SpawnFloatyText(increaseValue);
					health.SpawnHealVFX();
				}
			}
		}

		public void HealWithoutFX(int value)
		{
			if (health != null)
			{
				// The same heal scaling as HealHealth, but without the floating number or VFX.
				if (health.TryHeal())
				{
					float healPowerValue = Owner.statSystem.FindValue(StatNames.HealPower);

					// "회복 증가 스탯"에 따른 회복량 증가
					int increaseValue = value;
					if (!Mathf.Approximately(healPowerValue, 0.0f))
					{
						increaseValue = Mathf.RoundToInt(value * (1.0f + healPowerValue));
					}

					health.Heal(increaseValue);
				}
			}
		}

		public void ReChargeBarrier(int value)
		{
			if (barrier != null)
			{
				if (barrier.TryRecharge())
				{
					barrier.Recharge(value);
				}
			}
		}

		public void BreakBarrier()
		{
			if (barrier != null)
			{
				barrier.BreakBarrier();
			}
		}

		//마나를 다룸( 사용 )
		public void UseMana(int value)
		{
			if (mana != null)
			{
				mana.Use(value);
			}
		}

		public void RecoveryMana(int value)
		{
			if (mana != null)
			{
				if (mana.TryRecovery())
				{
					mana.Recovery(value);
					mana.SpawnFloatyText(value);
					mana.SpawnRecoveryVFX();
				}
			}
		}

		// 면역, 무적
		public void SetImmunity(bool value)
		{
			// Immunity moves the object to layer 0 and disables the collider. Turning it off
			// restores the saved layer and re-enables the collider.
			if (value)
			{
				ResetGameObjectLayer();
			}
			else
			{
				SetGameObjectLayer();
			}

			SetColliderEnabled(!value);
		}

		private void SpawnExecutionFloatyText(HitmarkNames hitmarkName)
		{
			if (Owner == null)
			{
				return;
			}

			if (Owner.floatyTextManager == null)
			{
				return;
			}

			// 처형
			if (hitmarkName == HitmarkNames.Execution)
			{
				// The localization key is built from the enum name of the hitmark.
				string hitMarkName = string.Format("State_Name_{0}", hitmarkName);
				Owner.floatyTextManager.SpawnFloatyStateTextWithKey(hitMarkName);
			}
			// 빙결 --> "혹한" 처형
			else if (hitmarkName == HitmarkNames.FreezeExecute)
			{
				string hitMarkName = string.Format("State_Name_{0}", hitmarkName);
				Owner.floatyTextManager.SpawnFloatyStateTextWithKey(hitMarkName);
			}
		}

		public void SetDefaultLayer()
		{
			DefaultLayer = gameObject.layer;
		}

		public void SetGameObjectLayer()
		{
			gameObject.layer = DefaultLayer;
		}

		public void ResetGameObjectLayer()
		{
			gameObject.layer = 0;
		}

		public void AddDamageListener(UnityAction<XDamage> callback)
		{
			damageEvent.AddListener(callback);
		}

		public void AddDieListener(UnityAction<XDamage> callback)
		{
			dieEvent.AddListener(callback);
		}

		public void RemoveAllDamageListeners()
		{
			damageEvent.RemoveAllListeners();
		}

		public void RemoveAllDieListeners()
		{
			dieEvent.RemoveAllListeners();
		}

		/// <summary>
		/// Nothing is written while current health is 0.
		/// </summary>
		public void Save()
		{
			if (CurrentHealth != 0)
			{
				GameApp.data.vital.Save(this);
			}
		}
	}
}
