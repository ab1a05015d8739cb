using System.Collections;
using Lean.Pool;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 버프 엔티티
	/// </summary>
	public class BuffEntity : XBehaviour, IPoolable
	{
		/// <summary>
		/// Derived from BuffName, which SetData assigns from the TID.
		/// </summary>
		public int TID { get { return BitConvert.Enum32ToInt(BuffName); } }

		/// <summary>
		/// 부활 시 버프 삭제 여부
		/// </summary>
		public bool IsDeleteOnResurrection { get { return (_buffData != null) && (_buffData.IsDeleteOnResurrection); } }

		/// <summary>
		/// 면역 속성
		/// </summary>
		public FVNames[] ImmuneFVs
		{
			get { return _buffData?.ImmuneFVs; }
		}
		/// <summary>
		/// 면역 버프
		/// </summary>
		public BuffNames[] ImmuneBuffs
		{
			get { return _buffData?.ImmuneBuffs; }
		}
		/// <summary>
		/// 면역 히트마크
		/// </summary>
		public HitmarkNames[] ImmuneHitmarks
		{
			get { return _buffData?.ImmuneHitmarks; }
		}

		/// <summary>
		/// 코어 종류
		/// </summary>
		public CoreTypes CoreType
		{
			get { return ((_buffData != null) ? _buffData.Core : CoreTypes.None); }
		}

		/// <summary>
		/// 지속 시간 = 추가 지속 시간 + 버프 지속 시간 + (단계별 버프 지속 시간 * 단계 값)
		/// </summary>
		public float Duration
		{
			// Example: additional 0.5, data Duration 5, LevelDuration 1, Level 3 gives 0.5 + 5 +
			// 1*2 = 7.5. A negative result means the buff never expires; see
			// StartBuffDurationWithInterval.
			get
			{
				float duration = GetAdditionalDuration();

				if (_buffData != null)
				{
					duration += _buffData.Duration;

					if (Level > 1)
					{
						duration += (_buffData.LevelDuration * (Level - 1));
					}
				}
				return duration;
			}
		}

		/// <summary>
		/// 반복 주기 = 개체별 추가 반복 시간 + 버프 반복 주기
		/// </summary>
		public float Interval
		{
			get
			{
				// Read afresh on every access, so a stat change is picked up by the next reader.
				float interval = GetAdditionalInterval();
				if (_buffData != null)
				{
					interval += _buffData.Interval;
				}
				return interval;
			}
		}

		/// <summary>
		/// 버프 이름
		/// </summary>
		public BuffNames BuffName;
		/// <summary>
		/// 시전자
		/// </summary>
		public Character Caster;
		/// <summary>
		/// 버프 소유자
		/// </summary>
		public Character Owner;
		/// <summary>
		/// 버프 타격물
		/// </summary>
		public AttackEntity BuffAttack;
		/// <summary>
		/// 비활성화 타격물
		/// </summary>
		public AttackEntity DeactivateAttack;

		/// <summary>
		/// 버프 등급
		/// </summary>
		public int Grade = 1;

		/// <summary>
		/// 버프 레벨
		/// </summary>
		public int Level = 1;
		/// <summary>
		/// 탐색하기 영역 목록
		/// </summary>
		public BuffArea[] BuffAreas;

		// 버프 데이터
		private Data.BuffData _buffData;
		/// <summary>
		/// Set when Despawn is called and cleared by the pool's OnSpawn. The despawn is delayed, so
		/// Activated and ApplyWithCategory must ignore calls in between.
		/// </summary>
		private bool _isDespawn;
		private float _elapsedTime = 0f;
		private Coroutine _timerCoroutine;
		private XVisualEffect _spawnedActivateFX;
		private XVisualEffect _spawnedApplyFX;
		private XVisualEffect _spawnedLevelUpFX;
		// 추가된 버프 스탯
		private System.Collections.Generic.List<BuffStat> _stats = new System.Collections.Generic.List<BuffStat>();

		public void FindOwnerInParent()
		{
			Owner = this.FindFirstParentCompnent<Character>();
		}

		public void OnSpawn()
		{
			_isDespawn = false;
		}

		/// <summary>
		/// Only the deactivate attack is returned to the pool here. It outlives Deactivated so that
		/// it can still act after the buff ends.
		/// </summary>
		public void OnDespawn()
		{
			DespawnDeactivateAttackEntity();
		}

		public void Despawn()
		{
			_isDespawn = true;
			// Despawn is delayed by one frame's delta time, so the object stays live briefly and
			// _isDespawn guards it.
			ResourcesManager.Despawn(gameObject, Time.deltaTime);
		}

		// 버프

		/// <summary>
		/// 버프 등급 설정
		/// </summary>
		public void SetGrade(int grade)
		{
			Grade = grade;
		}

		/// <summary>
		/// 버프 레벨 설정
		/// </summary>
		public void SetLevel(int level)
		{
			// SetData must run first, because _buffData is dereferenced. A MaxLevel of 0 or less
			// means there is no upper cap. With MaxLevel 3, a level of 5 becomes 3 and a level of
			// 0 becomes 1.
			if (_buffData.MaxLevel > 0)
			{
				Level = Mathf.Clamp(level, 1, _buffData.MaxLevel);
			}
			else
			{
				Level = Mathf.Max(level, 1);
			}
		}

		/// <summary>
		/// 버프 데이터 설정
		/// </summary>
		public void SetData(int buffTID)
		{
			// Must precede SetLevel, Activated and Replace, which all read _buffData without a
			// null check.
			BuffName = BitConvert.IntToEnum32<BuffNames>(buffTID);
			_buffData = Data.JsonDataManager.FindBuffDataClone(BuffName);
		}

		/// <summary>
		/// 버프 시작
		/// </summary>
		public void Activated(Character caster)
		{
			if (_isDespawn)
				return;

			// The order matters. Stats must exist before Apply adds them, and the attacks must
			// exist before their level is set and BuffAttack is activated.
			Caster = caster;

			// 스탯 리스트
			SetupStats();

			// 버프 타격물 스폰
			BuffAttack = SpawnAttackEntity(_buffData.ActivateHitmark);

			// 해제 타격물 스폰
			DeactivateAttack = SpawnAttackEntity(_buffData.DeactivateHitmark);

			// 타격물에 레벨 값 대입
			SetAttackEntityDamageLevel();

			// Apply runs once right away, so a repetitive buff's first tick happens here and later
			// ticks come after each Interval.
			Apply();

			// 분류 별 적용 처리
			ApplyWithCategory();

			// 버프 활성 이펙트가 있다면 생성 후 시작
			SpawnActivateVFX();
		}

		/// <summary>
		/// 버프 종료
		/// </summary>
		public void Deactivated()
		{
			// 스탯 제거
			for (int i = 0; i < _stats.Count; ++i)
			{
				// Stats are removed from Owner before the list is cleared, so each AddStat is
				// undone.
				_stats[i].RemoveStat(Owner);
			}
			_stats.Clear();

			// 버프 비활성 이펙트가 있다면 생성 후 시작
			SpawnDeactiveVFX();

			// 버프 활성 이펙트 디스폰
			DespawnActiveVFX();
			// 버프 적용 이펙트 디스폰
			DespawnApplyVFX();

			// 채색 초기화
			StopRendererColor();
			// The timer is stopped only after the visuals and sound, and the release effects
			// follow it.
			PlayDeactiveSFX();

			// 진행중이던 타이머 정지
			StopBuffTimer();

			// 종료 시 획득하는 버프 처리
			ReleaseAddBuff();

			// 종료 시 제거하는 버프 처리
			ReleaseRemoveBuff();

			// 종료 시 스탯 적용
			ReleaseApplyStat();

			// 버프의 비활성화 타격물이 있다면 활성화
			ApplyDeactivateAttackEntity();

			// 모든 타격물 제거
			DespawnAttackEntity();
		}

		/// <summary>
		/// 분류에 따른 버프 적용
		/// </summary>
		public void ApplyWithCategory()
		{
			if (_isDespawn)
				return;

			// A dead owner starts no timer. The stats and attack applied in Activated are still in
			// place.
			if (Owner.MyVital.CheckDied())
				return;

			// 지속 시간
			if (_buffData.Time == BuffTimes.Duration)
			{
				ApplyDuration();
				return;
			}

			// 반복 적용
			if (_buffData.Time == BuffTimes.Repetitive)
			{
				ApplyRepetitive();
				return;
			}

			// 1회 적용
			if (_buffData.Time == BuffTimes.Once)
			{
				// Any other Time value starts no timer, so the buff stays until it is removed from
				// outside.
				ApplyOnce();
			}
		}

		/// <summary>
		/// 버프 적용
		/// </summary>
		public void Apply()
		{
			// 버프 스탯 추가
			AddBuffStat();

			// 버프의 타격물 활성화
			ApplyAttackEntity();

			// 버프 적용 이펙트가 있다면 생성 후 시작
			SpawnApplyVFX();
			// 버프 적용 사운드 출력
			PlayApplySFX();
		}


		/// <summary>
		/// 1회성 버프
		/// </summary>
		private void ApplyOnce()
		{
			StartBuffOnce();
		}

		/// <summary>
		/// 지속 시간 버프
		/// </summary>
		private void ApplyDuration()
		{
			StartBuffDuration();
		}

		/// <summary>
		/// 반복 적용 버프
		/// </summary>
		private void ApplyRepetitive()
		{
			// 실행중이라면 스킵
			if (_timerCoroutine != null)
			{
				// Reapplying while the timer runs only restarts the elapsed count, which lengthens
				// the current run.
				_elapsedTime = 0f;
				return;
			}

			// 기간, 반복주기를 가진 버프
			StartBuffDurationWithInterval();
		}

		/// <summary>
		/// 타이머가 실행중이라면 true
		/// </summary>
		/// <returns></returns>
		private bool CheckPlayingTimer()
		{
			return _timerCoroutine == null ? false : true;
		}

		/// <summary>
		/// 경과 시간 얻기(적용 버프 전용, 지속 시간)
		/// </summary>
		public float GetElaspedTime()
		{
			return _elapsedTime;
		}

		/// <summary>
		/// 경과 시간 초기화(적용 버프 전용, 지속 시간)
		/// </summary>
		public void ResetElaspedTime()
		{
			_elapsedTime = 0f;
		}

		public void Levelup()
		{
			Replace(Grade, (Level + 1));
		}

		/// <summary>
		/// 실행중인 버프에 새로 교체
		/// </summary>
		public void Replace(int grade, int level)
		{
			// Level clamping follows the same rule as SetLevel.
			Grade = grade;

			// 버프 레벨 수정
			if (_buffData.MaxLevel > 0)
			{
				Level = Mathf.Clamp(level, 1, _buffData.MaxLevel);
			}
			else
			{
				Level = Mathf.Max(level, 1);
			}

			// 버프 시간 초기화
			if (CheckPlayingTimer())
			{
				// Restarts the remaining time for duration timers. The infinite interval loop
				// never reads _elapsedTime.
				ResetElaspedTime();
			}
			else
			{
				ApplyWithCategory();
			}

			// 버프 효력 대체
			ReplaceStats();

			// 타격물에 레벨 값 대입
			SetAttackEntityDamageLevel();

			// 이펙트 레벨 교체
			OnReplaceForFX();
		}

		/// <summary>
		/// 상태이상 버프
		/// </summary>
		public bool CheckStateEffect()
		{
			return _buffData.IsStatusEffect;
		}

		/// <summary>
		/// 군중제어 버프
		/// </summary>
		public bool CheckCrowdControl()
		{
			return _buffData.IsCrowdControl;
		}

		#region 버프 해제 시, 추가로 적용되는 처리

		/// <summary>
		/// 해제 시 획득할 버프 처리
		/// </summary>
		public void ReleaseAddBuff()
		{
			if (_buffData.ReleaseAddBuff != BuffNames.None)
			{
				// The follow-up buff inherits this buff's grade and level.
				Owner.buffSystem.Insert(_buffData.ReleaseAddBuff, Grade, Level);
			}
		}

		/// <summary>
		/// 해제 시 제거할 버프 처리
		/// </summary>
		public void ReleaseRemoveBuff()
		{
			if (_buffData.ReleaseRemoveBuff != BuffNames.None && Owner.buffSystem.ContainsKey(_buffData.ReleaseRemoveBuff))
			{
				Owner.buffSystem.Remove(_buffData.ReleaseRemoveBuff);
			}
		}

		/// <summary>
		/// 종료 시 스탯 적용
		/// </summary>
		public void ReleaseApplyStat()
		{
			if (_buffData.ReleaseApplyStat != StatNames.None)
			{
				Owner.statSystem.ApplyStat(_buffData.ReleaseApplyStat);
			}
		}

		#endregion

		#region 스탯

		// 스탯 초기화 => UpdateBuffStatus
		private void SetupStats()
		{
			// Index i addresses the parallel arrays. A stat is skipped when its entry is None,
			// when it has no default value, when its StatData is missing, or when its form is
			// None.
			_stats.Clear();

			// 버프 스탯이 없습니다.
			if (_buffData.Stats == null)
				return;

			// 해당 등급, 레벨의 스탯 목록
			for (int i = 0; i < _buffData.Stats.Length; i++)
			{
				if (_buffData.Stats[i] == StatNames.None)
					continue;

				// 스탯별 기본 값이 없으면 스탯을 추가하지 않습니다.
				if (_buffData.DefaultValues.Length <= i)
					continue;

				StatNames statName = _buffData.Stats[i];

				// 스탯 데이터
				Data.StatData statData = Data.JsonDataManager.FindStatDataClone(statName);
				if (statData == null)
					continue;

				// 스탯의 형식(Form)이 설정되지 않은 것은 오류 입니다.
				if (statData.Form == StatForm.None)
				{
					Log.Error("{0}, 버프 내 스탯의 Form이 설정되지 않았습니다. StatName: {1}", LogStringEx.ToLogString(BuffName), LogStringEx.ToLogString(statData.Name));
					continue;
				}
				
				BuffStat buffStat = new BuffStat();

				// 해당 버프의 특정 등급, 레벨의 스탯 값
				float value = BuffCalculator.CalculateStatValueInBuff(BuffName, statData.Name, Grade, Level);
				buffStat.Setup(statData.Name, value);

				_stats.Add(buffStat);
			}
		}

		// '_stats'에 있는 스탯 값들을 변경합니다.
		private void ReplaceStats()
		{
			for (int i = 0; i < _stats.Count; i++)
			{
				// 해당 버프의 특정 등급, 레벨의 스탯 값
				float value = BuffCalculator.CalculateStatValueInBuff(BuffName, _stats[i].StatName, Grade, Level);
				_stats[i].Replace(Owner, value);
			}
		}

		// '_stats'에 있는 스탯을 캐릭터에 적용합니다.
		private void AddBuffStat()
		{
			// Runs on every Apply, including each repetitive tick.
			for (int i = 0; i < _stats.Count; i++)
			{
				_stats[i].AddStat(Owner);
			}
		}

		/// <summary>
		/// 화상 방출 피해 증폭률
		/// </summary>
		public float GetEnhanceDamageRate()
		{
			// Sums every EnhanceDamage entry and returns 0 when there is none.
			float value = 0f;
			for (int i = 0; i < _stats.Count; i++)
			{
				StatNames statName = _stats[i].StatName;
				if (statName == StatNames.EnhanceDamage)
				{
					value += _stats[i].Value;
				}
			}
			return value;
		}

		/// <summary>
		/// 화상 방출 피해 추가 고정 데미지
		/// </summary>
		public float GetEnhanceFixedDamage()
		{
			float value = 0f;
			for (int i = 0; i < _stats.Count; i++)
			{
				StatNames statName = _stats[i].StatName;
				if (statName == StatNames.FixedEnhanceDamage)
				{
					value += _stats[i].Value;
				}
			}
			return value;
		}

		/// <summary>
		/// 버프 스탯을 포함 하고 있는지
		/// </summary>
		public bool ContainsStat(StatNames statName)
		{
			// A TID of 0 counts as no data. The scan stops at the first None, so entries after it
			// are never matched.
			if (_buffData != null && _buffData.TID != 0)
			{
				for (int i = 0; i < _buffData.Stats.Length; i++)
				{
					if (_buffData.Stats[i] == StatNames.None)
						break;

					if (_buffData.Stats[i] == statName)
						return true;
				}
			}
			return false;
		}

		#endregion

		#region 타격물

		/// <summary>
		/// 타격물 초기화
		/// </summary>
		public void InitializeAttackEntity()
		{
			if (BuffAttack != null)
			{
				BuffAttack.Initialize();
			}
			if (DeactivateAttack != null)
			{
				DeactivateAttack.Initialize();
			}
		}

		/// <summary>
		/// 타격물 생성(타격물 설정, 부모 설정)
		/// </summary>
		private AttackEntity SpawnAttackEntity(HitmarkNames hitmarkName)
		{
			// Spawned through Owner and parented to this buff, but the damage belongs to Caster.
			// Returns null for None or when spawning fails.
			if (hitmarkName != HitmarkNames.None)
			{
				// 이 스킬로 야기 시키는, 스킬 데미지 타격물 생성 및 초기화
				AttackEntity attack = ResourcesManager.SpawnAttackEntity(Owner, hitmarkName, transform);
				if (attack != null)
				{
					attack.SetOwner(Caster);
					attack.HitmarkName = hitmarkName;
					attack.ParentType = AttackEntity.ParentTypes.Passive;
					attack.SetLevel(Level);
					attack.SetGrade(Grade);
					attack.Initialize();

					// 공격 대상 타격물이면 소유자를 공격 목록에 넣어본다
					if (attack is AttackTargetEntity)
					{
						// Target-type attacks get the buff owner as a target, so the effect can
						// hit its bearer.
						attack.AddTarget(Owner.MyVital);
					}
					return attack;
				}
			}
			return null;
		}

		/// <summary>
		/// 타격물 제거 (부모 오브젝트도 제거)
		/// </summary>
		private void DespawnAttackEntity()
		{
			// Only BuffAttack is released here. DeactivateAttack is released in OnDespawn.
			if (BuffAttack != null)
			{
				BuffAttack.Deactivate();
				ResourcesManager.Despawn(BuffAttack.gameObject);
				BuffAttack = null;
			}
		}

		private void DespawnDeactivateAttackEntity()
		{
			if (DeactivateAttack != null)
			{
				DeactivateAttack.Deactivate();
				ResourcesManager.Despawn(DeactivateAttack.gameObject);
				DeactivateAttack = null;
			}
		}

		/// <summary>
		/// 타격물에 레벨 값 대입
		/// </summary>
		private void SetAttackEntityDamageLevel()
		{
			if (BuffAttack != null)
			{
				// Damage info is rebuilt after owner and level change, so Replace and activation
				// see current values.
				BuffAttack.SetOwner(Caster);
				BuffAttack.SetLevel(Level);
				BuffAttack.InitializeDamageInfo();
			}

			if (DeactivateAttack != null)
			{
				DeactivateAttack.SetOwner(Caster);
				DeactivateAttack.SetLevel(Level);
				DeactivateAttack.InitializeDamageInfo();
			}
		}

		/// <summary>
		/// 버프의 타격물 활성화(발동을 제외한 버프에만 해당됩니다. 발동 타격물은 AfterEffects.cs에서 처리)
		/// </summary>
		private void ApplyAttackEntity()
		{
			if (BuffAttack != null)
			{
				// Activated again on every Apply, so repetitive buffs re-trigger their attack each
				// tick.
				BuffAttack.Activate();
			}
		}

		/// <summary>
		/// 버프의 비활성화 타격물 활성화
		/// </summary>
		private void ApplyDeactivateAttackEntity()
		{
			if (DeactivateAttack != null)
			{
				DeactivateAttack.Activate();
			}
		}

		#endregion

		#region 이펙트, 사운드

		private void SpawnActivateVFX()
		{
			// Spawned at most once per activation and parented to the buff. It stays until
			// DespawnActiveVFX.
			if (_spawnedActivateFX != null)
				return;

			string vfxName = GetVFXName(_buffData.ActivateVFX);
			if (!string.IsNullOrEmpty(vfxName))
			{
				_spawnedActivateFX = ResourcesManager.SpawnVFX(vfxName, transform,
					Owner.FacingRight);
				if (_spawnedActivateFX != null)
				{
					_spawnedActivateFX.SetSpriteRendererOfParticles(Owner.characterRenderer.MainRenderer);
					_spawnedActivateFX.SetAnimatorLevelParameter(Level);
				}
			}
		}

		private void SpawnApplyVFX()
		{
			// Parented to Owner, and only one instance is kept. Later Applys reuse it until
			// deactivation.
			if (_spawnedApplyFX != null)
				return;

			if (Owner == null)
				return;

			string vfxName = GetVFXName(_buffData.ApplyVFX);
			if (!string.IsNullOrEmpty(vfxName))
			{
				_spawnedApplyFX = ResourcesManager.SpawnVFX(vfxName, Owner.transform, Owner.FacingRight);
				if (_spawnedApplyFX != null)
				{
					_spawnedApplyFX.SetAnimatorLevelParameter(Level);
				}
			}
		}

		private void SpawnDeactiveVFX()
		{
			string vfxName = GetVFXName(_buffData.DeactiveVFX);
			if (string.IsNullOrEmpty(vfxName))
				return;

			// Not tracked, so nothing here despawns it.
			XVisualEffect vfx = ResourcesManager.SpawnVFX(vfxName, Owner.transform, Owner.FacingRight);
			if (vfx != null)
			{
				vfx.SetAnimatorLevelParameter(Level);
			}
		}

		private void OnReplaceForFX()
		{
			// 이펙트 레벨 교체
			if (_spawnedActivateFX != null)
			{
				_spawnedActivateFX.SetAnimatorLevelParameter(Level);
			}
			if (_spawnedApplyFX != null)
			{
				_spawnedApplyFX.SetAnimatorLevelParameter(Level);
			}
		}

		/// <summary>
		/// A null or empty name is returned unchanged, so callers skip spawning. Otherwise a core
		/// type other than None appends "_" plus its lower-case name.
		/// </summary>
		private string GetVFXName(string vfxName)
		{
			// 버프의 '이펙트'가 등록되어 있지 않으면
			if (string.IsNullOrEmpty(vfxName))
				return vfxName;

			// 버프 이펙트 재생시, 마나의 종류에 따라 이펙트를 변경해주기 위해, 버프 시전자가 가진 마나(코어)의 종류를 조사합니다.
			CoreTypes core = GameApp.data.core.FindCoreType(_buffData.EnchantCoreVFX);
			if (core != CoreTypes.None)
			{
				return string.Format("{0}_{1}", vfxName, core.ToString().ToLower());
			}
			return vfxName;
		}

		/// <summary>
		/// 적용되는 버프가 가진 모든 이펙트(VFX) 디스폰
		/// </summary>
		private void DespawnActiveVFX()
		{
			if (_spawnedActivateFX != null)
			{
				_spawnedActivateFX.ForceDespawn();
				_spawnedActivateFX = null;
			}
		}

		/// <summary>
		/// 적용되는 버프 이펙트(VFX) 중 생성된 대상(Entity)이 있다면, 제거합니다.
		/// </summary>
		private void DespawnApplyVFX()
		{
			if (_spawnedApplyFX != null)
			{
				_spawnedApplyFX.ForceDespawn();
				_spawnedApplyFX = null;
			}
		}

		private void PlayApplySFX()
		{
			AudioClip applaySfx = ResourcesManager.LoadClip(_buffData.ApplySFX);
			Audio.AudioManager.PlaySFXOneShot(applaySfx, position);
		}

		private void PlayDeactiveSFX()
		{
			AudioClip deactiveSfx = ResourcesManager.LoadClip(_buffData.DeactiveSFX);
			Audio.AudioManager.PlaySFXOneShot(deactiveSfx, position);
		}

		#endregion

		#region 추가 지속 시간 얻기

		// 지속시간 추가 처리 => 유지 시간에 추가되는 수치이기 때문에 스탯으로 만들지 않습니다.
		private float GetAdditionalDuration()
		{
			// ElectricShock, Frozen and invulnerability read Owner's stats. IgnitionBurn and
			// DeadlyPoison read the player's stats, whoever owns the buff.
			switch (BuffName)
			{
				case BuffNames.ElectricShock:       // 감전 : 전격 지속 시간 추가
					return StatEx.FindValue(StatNames.ElectricAdditionalDuration, Owner);
				case BuffNames.IgnitionBurn:        // 점화 소모 : 화염 소모 지속 추가
					return StatEx.FindPlayerValue(StatNames.BurnAdditionalDuration);
				case BuffNames.Frozen:              // 빙결
				case BuffNames.Frozen100:
					return StatEx.FindValue(StatNames.FrozenAdditionalDuration, Owner);
				case BuffNames.InvulnerabilityOnPlayerDamage:      // 무적
					return StatEx.FindValue(StatNames.AdditionalImmunityDuration, Owner);
				case BuffNames.DeadlyPoison:           // 맹독 : 추가 지속 시간
					return StatEx.FindPlayerValue(StatNames.DeadlyPoisonDuration);
				default:
					return 0f;
			}
		}

		// 추가 반복 시간 처리
		private float GetAdditionalInterval()
		{
			// Both interval sources are player stats, so without a player the bonus is 0.
			if (CharacterManager.playerCharacter == null)
				return 0f;

			if (BuffName == BuffNames.IgnitionBurn)
			{
				return StatEx.FindPlayerValue(StatNames.BurnInterval);
			}
			else if (BuffName == BuffNames.DeadlyPoison)
			{
				return StatEx.FindPlayerValue(StatNames.DeadlyPoisonInterval);
			}
			return 0f;
		}
		#endregion

		#region 코루틴

		private void StartBuffOnce()
		{
			if (_timerCoroutine == null)
			{
				_timerCoroutine = StartXCoroutine(ProcessOnce());
			}
		}

		private void StartBuffDuration()
		{
			// Elapsed time is reset even when a timer already runs, which refreshes the duration.
			_elapsedTime = 0f;
			if (_timerCoroutine == null)
			{
				_timerCoroutine = StartXCoroutine(ProcessDuration());
			}
		}

		private void StartBuffDurationWithInterval()
		{
			_elapsedTime = 0f;
			if (_timerCoroutine == null)
			{
				// 무한 지속 처리
				if (Duration < 0f)
				{
					_timerCoroutine = StartXCoroutine(ProcessInfinityInterval());
					return;
				}

				// Duration is fixed when the run starts. Later level changes only matter through
				// resets of _elapsedTime.
				_timerCoroutine = StartXCoroutine(ProcessDurationWithInterval(Duration));
			}
		}

		private void StopBuffTimer()
		{
			StopXCoroutine(ref _timerCoroutine);
		}

		/// <summary>
		/// 1회성 버프의 경우 즉시 버프를 해제합니다.
		/// </summary>
		protected IEnumerator ProcessOnce()
		{
			// 버프 소유자 렌더러 채색
			StartRendererColor();

			// The buff lives for one physics step before it removes itself.
			yield return new WaitForFixedUpdate();

			// 버프 제거
			RemoveBuffInOwner();
			_timerCoroutine = null;
		}

		/// <summary>
		/// 지속 시간 동안 지속
		/// </summary>
		/// <returns></returns>
		protected IEnumerator ProcessDuration()
		{
			// 버프 소유자 렌더러 채색
			StartRendererColor();

			var wait = new WaitForFixedUpdate();
			// Duration is re-read every step, so level or stat changes take effect live. With
			// Duration 1 and a fixed step of 0.02, this is about 50 steps.
			while (Duration > _elapsedTime)
			{
				yield return wait;
				_elapsedTime += Time.fixedDeltaTime;
			}

			// 버프 제거
			RemoveBuffInOwner();
			StopRendererColor();
			_timerCoroutine = null;
		}

		/// <summary>
		/// 기본 반복 주기 버프 루틴
		/// </summary>
		protected IEnumerator ProcessDurationWithInterval(float duration)
		{
			// Starts one frame later and counts that frame as one fixed step.
			yield return null;

			// 버프 소유자 렌더러 채색
			StartRendererColor();

			_elapsedTime += Time.fixedDeltaTime;

			bool hasTime = true;
			// The wait is built from Interval once, but elapsed time adds the current Interval.
			// With duration 3, Interval 1 and a 0.02 step, elapsed goes 0.02, 1.02, 2.02, 3.02, so
			// there are three ticks.
			var wait = new WaitForSeconds(Interval);
			while (hasTime)
			{
				// 버프를 적용
				yield return wait;
				Apply();

				_elapsedTime += Interval;

				// 경과 시간이 전체 시간보다 크면 종료
				hasTime = _elapsedTime < duration;
			}

			// 버프 제거
			RemoveBuffInOwner();
			StopRendererColor();
			_timerCoroutine = null;
		}

		/// <summary>
		/// 무한 지속
		/// </summary>
		protected IEnumerator ProcessInfinityInterval()
		{
			yield return null;

			var wait = new WaitForSeconds(Interval);
			_elapsedTime += Time.fixedDeltaTime;

			// Runs only while the object is active in the hierarchy. It never removes the buff or
			// clears _timerCoroutine; StopBuffTimer ends it.
			while (ActiveInHierarchy)
			{
				// 버프를 적용
				yield return wait;
				Apply();

				_elapsedTime += Interval;
			}
		}

		/// <summary>
		/// 버프를 즉시 제거
		/// </summary>
		private void RemoveBuffInOwner()
		{
			if (Owner != null && Owner.buffSystem != null)
			{
				Owner.buffSystem.Remove(BuffName);
			}
		}

		#endregion

		#region 채색, 그림자
		private void StartRendererColor()
		{
			// Owner must be set. Only its renderer is null-checked.
			if (Owner.characterRenderer == null)
				return;

			// 버프가 가진 채색 정보가 없다면 스킵
			if (_buffData.RendererColor == ColorNames.None)
				return;

			// 버프 소유자 렌더러 채색
			Owner.characterRenderer.StartMaterialColor(_buffData.RendererColor);
		}
		private void StopRendererColor()
		{
			if (Owner.characterRenderer == null)
				return;

			// 버프가 가진 채색 정보가 없다면 스킵
			if (_buffData.RendererColor == ColorNames.None)
				return;

			// 버프 소유자 렌더러 채색 초기화
			Owner.characterRenderer.StopMaterialColor(_buffData.RendererColor);
		}
		#endregion
	}
}
