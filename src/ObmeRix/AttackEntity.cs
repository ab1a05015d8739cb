/*
 * Runs one attack defined by hitmark asset data that is looked up by HitmarkName. It builds an
 * XDamage record and sends each hit through blind, dodge, evasion, defence, revive and
 * death-defiance checks before damage lands. A landed hit then applies passive charge, VFX, SFX,
 * buffs, force velocities, target stacks and mana recovery. Activate starts the cooldown and
 * applies activation effects, and Release undoes buffs, activation force velocity, hit counters
 * and registered VFX. The cooldown runs as a fixed-update coroutine that can drive an optional
 * progress bar. TargetVitals is shared by AddTarget, hit routing, VFX placement and the global
 * death events that prune it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;
using ForceVelocityNames = ObmeRix.FVNames;

namespace ObmeRix
{
    public class AttackEntity : XBehaviour, IPoolable
    {
        /// <summary>
        /// Optional UI bar. Every UI update below checks it for null, so the cooldown runs the same
        /// way without a bar.
        /// </summary>
        [SerializeField]
        private UI.UICooldownProgressBar cooldownBar;
        /// <summary>
        /// Handle of the running ProcessCooldown coroutine. StartCooldownTimer refuses to start a
        /// second timer while this is non-null, and ProcessCooldown sets it back to null when it
        /// finishes.
        /// </summary>
        private Coroutine cooldownCoroutine;
        /// <summary>
        /// Key for the hitmark data, the cooldown and the attackable area. HitmarkNames.None means
        /// no data can be loaded.
        /// </summary>
        public HitmarkNames HitmarkName;
        public string HitmarkNameString;
        public Character Owner;
        public Projectile Projectile;
        public AttackEntity Another;
        public MonsterAttackableArea AttackableArea;
        public ParentTypes ParentType;
        /// <summary>
        /// Number of successful damage hits since the last reset. It is passed into XDamage, picks
        /// the target in GetTargetWithDamageIndex, and only at 0 does PlayFirstDamageSFX play.
        /// </summary>
        public int DamageIndex;
        /// <summary>
        /// Counts successful hits the same way as DamageIndex. Only at 0 does PlayIntervalDamageSFX
        /// play. Release and Initialize reset it.
        /// </summary>
        public int IntervalDamageIndex;
        /// <summary>
        /// SetGrade and SetLevel also copy these values into _damageInfo, and ApplyBuff reads grade
        /// and level from there. Level also scales the hit count in GetInterval and the VFX
        /// animator level.
        /// </summary>
        public int Grade = 1;
        public int Level = 1;
        /// <summary>
        /// Stored by SetChargeRate and handed to TryAttackToTarget as the charge value by the
        /// damage branch of ApplyWithAttackMethod.
        /// </summary>
        public float ChargeRate;
        public bool IsPoolable;
        /// <summary>
        /// When set, Update copies FollowTransform's position and rotation onto this object every
        /// frame.
        /// </summary>
        public bool UseFollow;
        public Transform FollowTransform;
        /// <summary>
        /// When set, OnSpawn reparents this object under FollowOnceTransform a single time instead
        /// of tracking it each frame.
        /// </summary>
        public bool UseFollowOnce;
        public Transform FollowOnceTransform;
        /// <summary>
        /// True while the damage-SFX throttle timer runs. PlayDamageSFX stays silent until
        /// ResetWaitingSpawnDamageSFX clears it.
        /// </summary>
        protected bool _isWaitForSpawnDamageSFX;
        protected Coroutine _coroutineWaitForSpawnDamageSFX;
        protected Data.HitmarkAssetData _hitmarkData;
        protected Data.BuffData _buffData;
        protected float _angleToTarget;
        protected int _anotherCount;
        protected int _anotherMaxCount;
        /// <summary>
        /// Maximum downward raycast length used to find the ground for GroundPoint VFX placement.
        /// </summary>
        protected const float DISTANCE_CHECK_TO_GROUND_POINT = 100f;
        /// <summary>
        /// SetupCooldown replaces this object on each successful Initialize, so reductions applied
        /// to the previous instance do not carry over.
        /// </summary>
        private XCooldown cooldown = new();
        public List<XChainProjectile> ChainProjectiles = new List<XChainProjectile>();
        /// <summary>
        /// One damage record reused and mutated on every hit. Only entities whose ParentType is
        /// Weapon get a fresh instance in InitializeDamageInfo.
        /// </summary>
        protected XDamage _damageInfo = new XDamage();
        /// <summary>
        /// Holds spawned effects whose UseRegister is set, so that ClearRegisteredVFX can
        /// force-despawn them on Release.
        /// </summary>
        protected readonly List<XVisualEffect> VFXs = new();
        /// <summary>
        /// Targets collected by AddTarget. Index 0 is exposed as TargetVital, and the death-event
        /// handlers remove dead characters from it.
        /// </summary>
        public List<Vital> TargetVitals = new List<Vital>();
        /// <summary>
        /// Set by Activate and cleared by Deactivate after Release has run.
        /// </summary>
        public bool IsActivated { get; protected set; }
        /// <summary>
        /// Integer form of HitmarkName, used for the buff immunity check in BurnMana.
        /// </summary>
        public int HitmarkTID
        {
            get => HitmarkName.Enum32ToInt();
            set => HitmarkName = value.IntToEnum32<HitmarkNames>();
        }
        /// <summary>
        /// Lazy accessor that retries LoadHitmarkData while no usable data is held, so every read
        /// can trigger a lookup until one succeeds. After a failed load it returns whatever
        /// _hitmarkData held (possibly null), so callers that can run early check for null.
        /// </summary>
        public Data.HitmarkAssetData DataHitmark
        {
            get
            {
                if (_hitmarkData == null ||
                    _hitmarkData.Name <= HitmarkNames.None)
                {
                    LoadHitmarkData();
                }

                return _hitmarkData;
            }
        }
        /// <summary>
        /// This pass-through and the ones after it read DataHitmark directly, so they need hitmark
        /// data to load successfully first.
        /// </summary>
        public AttackMethods AttackMethod
        {
            get
            {
                return DataHitmark.AttackMethod;
            }
        }
        public AttackEntityTypes EntityType
        {
            get
            {
                return DataHitmark.AttackEntityType;
            }
        }
        public LayerMask DamageLayer
        {
            get
            {
                return DataHitmark.DamageLayer;
            }
        }
        public bool AutoCharged
        {
            get
            {
                return DataHitmark.AutoCharged;
            }
        }
        public float MinCharge
        {
            get
            {
                return DataHitmark.MinCharge;
            }
        }
        public float MaxCharge
        {
            get
            {
                return DataHitmark.MaxCharge;
            }
        }
        public int AnotherCount
        {
            get { return _anotherCount; }
        }
        public int AnotherMaxCount
        {
            get { return _anotherMaxCount; }
        }
        public XDamage DamageInfo
        {
            get { return _damageInfo; }
        }
        /// <summary>
        /// Falls back to 0 when there is no damage record.
        /// </summary>
        public int DefaultDamage
        {
            get
            {
                if (_damageInfo != null)
                {
                    return _damageInfo.DefaultDamage;
                }
                return 0;
            }
        }
        /// <summary>
        /// Searches up the hierarchy only when no owner was assigned, so an owner set by SetOwner
        /// or in the inspector is kept.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }
        /// <summary>
        /// OnSpawn does nothing until isStarted is true, so OnStart calls it once so that the first
        /// use also runs FollowOnce.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            OnSpawn();
        }
        /// <summary>
        /// Stopping the timer here also resets the progress bar and hides its background, so a
        /// released entity shows no stale cooldown.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();
            StopCooldownTimer();
        }
        private void Update()
        {
            Follow();
        }
        /// <summary>
        /// Pool spawn callback. It reattaches to FollowOnceTransform on each reuse after the first
        /// start.
        /// </summary>
        public void OnSpawn()
        {
            if (isStarted)
            {
                FollowOnce();
            }
        }
        public void OnDespawn()
        {
        }
        /// <summary>
        /// Runs the setup steps in order. Hitmark data comes first, then the attackable area, the
        /// damage record, a fresh cooldown, and finally the owner's cooldown-reduction stat, which
        /// must follow SetupCooldown because that replaces the cooldown. If Projectile is set, the
        /// hit counters and SFX throttle are left untouched. StopCooldownTimer runs even when
        /// loading fails, so an entity never starts out mid-cooldown.
        /// </summary>
        public virtual void Initialize()
        {
            if (LoadHitmarkData())
            {
                LoadAttackableData();
                InitializeDamageInfo();
                SetupCooldown();
                ApplyCooldownReductionStat();
                if (Projectile == null)
                {
                    ResetDamageIndex();
                    ResetIntervalDamageIndex();
                    ResetWaitingSpawnDamageSFX();
                }
            }

            StopCooldownTimer();
        }
        /// <summary>
        /// Fetches a clone of the asset data. It succeeds only when both the requested name and the
        /// returned data's name are above None. A failure is logged with the owner's name or the
        /// projectile's name, and with neither set it fails silently.
        /// </summary>
        private bool LoadHitmarkData()
        {
            if (HitmarkName != HitmarkNames.None)
            {
                _hitmarkData = Data.AssetManager.FindHitmarkDataClone(HitmarkName);
                if (_hitmarkData != null && _hitmarkData.Name > HitmarkNames.None)
                {
                    return true;
                }
            }
            if (Owner != null)
            {
                Log.Error("{0}, 공격 독립체의 히트마크 데이터를 읽어오는데 실패하였습니다. Owner: {1}",
                    HitmarkName.ToLogString(), Owner.Name.ToLogString());
            }
            else if (this.Projectile != null)
            {
                Log.Error("{0}, 공격 독립체의 히트마크 데이터를 읽어오는데 실패하였습니다. Projectile: {1}",
                    HitmarkName.ToLogString(), Projectile.Name.ToLogString());
            }
            return false;
        }
        /// <summary>
        /// Gives the attackable area the same hitmark name and has it load its own data. Returns
        /// false when there is no area.
        /// </summary>
        private bool LoadAttackableData()
        {
            if (AttackableArea != null)
            {
                AttackableArea.HitmarkName = HitmarkName;
                AttackableArea.LoadHitmarkData();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only the data-loading part of Initialize; the damage record and cooldown are not
        /// touched.
        /// </summary>
        public override void LoadData()
        {
            if (LoadHitmarkData())
            {
                LoadAttackableData();
            }
        }
        /// <summary>
        /// Weapon-parented entities get a new XDamage here, while the others reuse the existing
        /// record. SetHitmark and SetAttackEntity come first so that the loads that follow run
        /// against this hitmark and this entity.
        /// </summary>
        public void InitializeDamageInfo()
        {
            if (_damageInfo != null)
            {
                if (ParentType == ParentTypes.Weapon)
                {
                    _damageInfo = new XDamage();
                }

                // 데미지 계산에 필요한 요소를 대입하고 로드합니다.
                _damageInfo.SetHitmark(HitmarkName);
                _damageInfo.SetAttackEntity(this);
                _damageInfo.ClearString();
                _damageInfo.LoadDefaultDamage();
                _damageInfo.LoadAdditionalDamageValue();
                _damageInfo.LogString();
            }
        }
        /// <summary>
        /// Resolves the core type in priority order. An explicit DamageCore wins. A linked gear or
        /// BlockEnchantCore gives None. Otherwise the core equipped for the matching attack slot
        /// decides. Example: a ProjectileSkill hitmark with no DamageCore, no linked gear and no
        /// block uses the weapon core.
        /// </summary>
        public CoreTypes GetOwnerCoreType()
        {
            if (DataHitmark.DamageCore > CoreTypes.None)
            {
                return DataHitmark.DamageCore;
            }

            if (DataHitmark.LinkedGear > GearNames.None)
            {
                return CoreTypes.None;
            }

            if (DataHitmark.BlockEnchantCore)
            {
                return CoreTypes.None;
            }

            // Methods not listed here (heal, mana, dash and so on, other than DashAttack) get
            // CoreTypes.None.
            switch (AttackMethod)
            {
                case AttackMethods.NormalAttack:
                case AttackMethods.ChargeAttack:
                case AttackMethods.SkillAttack:
                case AttackMethods.ProjectileNormal:
                case AttackMethods.ProjectileCharge:
                case AttackMethods.ProjectileSkill:
                    var weaponCore = GameApp.data.core.Find(CoreAttackMethods.Weapon);
                    if (weaponCore != null)
                    {
                        return weaponCore.GetCoreType();
                    }

                    break;

                case AttackMethods.DashAttack:
                    var dashCore = GameApp.data.core.Find(CoreAttackMethods.Dash);
                    if (dashCore != null)
                    {
                        return dashCore.GetCoreType();
                    }

                    break;

                case AttackMethods.SubWeaponAttack:
                case AttackMethods.ProjectileSubWeapon:
                    var subWeaponCore = GameApp.data.core.Find(CoreAttackMethods.SubWeapon);
                    if (subWeaponCore != null)
                    {
                        return subWeaponCore.GetCoreType();
                    }

                    break;
            }

            return CoreTypes.None;
        }
        /// <summary>
        /// The checks run in this order and the first match wins. Whatever matches none of them
        /// maps to CharacterAttackTypes.None.
        /// </summary>
        public CharacterAttackTypes GetAttackType()
        {
            if (XAttackComparer.IsAttack(AttackMethod))
            {
                return CharacterAttackTypes.Attack;
            }
            else if (XAttackComparer.IsCharge(AttackMethod))
            {
                return CharacterAttackTypes.ChargeAttack;
            }
            else if (XAttackComparer.IsSkill(AttackMethod))
            {
                return CharacterAttackTypes.Skill;
            }
            else if (XAttackComparer.IsSubWeapon(AttackMethod))
            {
                return CharacterAttackTypes.SubWeapon;
            }
            else if (XAttackComparer.IsDash(AttackMethod))
            {
                return CharacterAttackTypes.Dash;
            }
            else if (XAttackComparer.IsDashAttack(AttackMethod))
            {
                return CharacterAttackTypes.DashAttack;
            }

            return CharacterAttackTypes.None;
        }
        public void SetOwner(Character owner)
        {
            Owner = owner;
        }
        public void ResetAnotherCount()
        {
            _anotherCount = 0;
        }
        public void SetAnotherCount(int anotherCount)
        {
            _anotherCount = anotherCount;
        }
        public void SetAnotherMaxCount(int anotherMaxCount)
        {
            _anotherMaxCount = anotherMaxCount;
        }
        /// <summary>
        /// Grade is also written into the damage record, because ApplyBuff passes GradeTID from the
        /// record, not this field.
        /// </summary>
        public void SetGrade(int grade)
        {
            Grade = grade;
            if (_damageInfo != null)
            {
                _damageInfo.GradeTID = grade;
            }
        }
        public virtual void SetLevel(int level)
        {
            Level = level;
            if (_damageInfo != null)
            {
                _damageInfo.Level = level;
            }
        }
        /// <summary>
        /// Replaces the record's default damage with the given value, then reloads the additional
        /// damage so that bonuses are recomputed on top of the new base.
        /// </summary>
        public void SetCustomDamage(int parryingDamage)
        {
            if (_damageInfo != null)
            {
                _damageInfo.ClearString();
                _damageInfo.SetCustomDamageValue(parryingDamage);
                _damageInfo.LoadAdditionalDamageValue();
                _damageInfo.LogString();
            }
        }
        /// <summary>
        /// Does nothing unless the hitmark has a positive ProportionalValue. The reference value is
        /// first converted by the damage record, then turned into a damage value that replaces the
        /// default damage, and the additional damage is reloaded on top of it.
        /// </summary>
        public void SetCustomReferenceValue(int referenceValue)
        {
            if (DataHitmark.ProportionalValue <= 0f)
            {
                return;
            }

            if (_damageInfo == null)
            {
                return;
            }

            referenceValue = _damageInfo.CalculateProportionalReferenceValue(referenceValue);
            var newDamage = _damageInfo.CalculateProportionalDamage(referenceValue);
            _damageInfo.ClearString();
            _damageInfo.SetCustomDamageValue(newDamage);
            _damageInfo.LoadAdditionalDamageValue();
            _damageInfo.LogString();
        }
        public void SetChargeRate(float chargeRate01)
        {
            ChargeRate = chargeRate01;
        }
        /// <summary>
        /// Computes a preview damage without a target. It runs only LoadDefaultDamage and
        /// CalculateResultDamage, not the critical or reduction steps of TryAttackToTarget. Without
        /// a damage record both outputs are zero and false.
        /// </summary>
        public void GetReferenceDamage(out int damageValue, out bool isCritical)
        {
            if (_damageInfo != null)
            {
                _damageInfo.ClearString();
                _damageInfo.LoadDefaultDamage();
                _damageInfo.CalculateResultDamage();
                _damageInfo.LogString();

                damageValue = _damageInfo.ResultDamage;
                isCritical = _damageInfo.IsCritical;
                return;
            }

            damageValue = 0;
            isCritical = false;
        }
        /// <summary>
        /// Resets every chain-projectile entry with RegisterTargetTypes.None.
        /// </summary>
        protected void ResetChainProjectileInfo()
        {
            for (int i = 0; i < ChainProjectiles.Count; i++)
            {
                ChainProjectiles[i].Reset(RegisterTargetTypes.None);
            }
        }
        /// <summary>
        /// Copies the same chain-projectile info into every entry in the list.
        /// </summary>
        public void SetAttackEntityChainProjectileInfo(XChainProjectile chainProjectileInfo)
        {
            for (int i = 0; i < ChainProjectiles.Count; i++)
            {
                ChainProjectiles[i].Replace(chainProjectileInfo);
            }
        }
        public void ResetDamageIndex()
        {
            DamageIndex = 0;
        }
        public void SetDamageIndex(int damageIndex)
        {
            DamageIndex = damageIndex;
        }
        public void AddDamageIndex()
        {
            ++DamageIndex;
        }
        public void ResetIntervalDamageIndex()
        {
            IntervalDamageIndex = 0;
        }
        public void AddIntervalDamageIndex()
        {
            ++IntervalDamageIndex;
        }
        /// <summary>
        /// A null argument is ignored, so an existing Projectile link cannot be cleared through
        /// this method.
        /// </summary>
        public void SetProjectile(Projectile ownerProjectile)
        {
            if (ownerProjectile != null)
            {
                Projectile = ownerProjectile;
            }
        }
        /// <summary>
        /// Initializes lazily if hitmark data is missing. Only cooldowns whose data type is
        /// Activated start here. Force velocity, buff, VFX at this object's own position and SFX
        /// follow in that order.
        /// </summary>
        public virtual void Activate()
        {
            if (DataHitmark == null ||
                DataHitmark.Name <= HitmarkNames.None)
            {
                Initialize();
            }

            IsActivated = true;

            StartCooldown(CooldownTypes.Activated);
            ApplyActivateFV();
            ApplyActivateBuff();
            SpawnActivateVFX(position);
            PlayActivateSFX();
        }
        /// <summary>
        /// Release runs before IsActivated is cleared, so release logic still sees the entity as
        /// active.
        /// </summary>
        public virtual void Deactivate()
        {
            Release();
            IsActivated = false;
        }
        /// <summary>
        /// Returns false here; the method is virtual.
        /// </summary>
        public virtual bool Apply()
        {
            return false;
        }
        /// <summary>
        /// Heal, barrier and mana methods bypass the damage pipeline and use DefaultDamage as the
        /// amount. Every other method goes through TryAttackToTarget.
        /// </summary>
        protected void ApplyWithAttackMethod(Vital targetVital)
        {
            switch (AttackMethod)
            {
                case AttackMethods.Heal:
                case AttackMethods.ProjectileHeal:
                    HealHealth(targetVital);
                    break;

                case AttackMethods.ReCharge:
                    RechargeBarrier(targetVital);
                    break;

                case AttackMethods.BreakBarrier:
                    BreakBarrier(targetVital);
                    break;

                case AttackMethods.BurnMana:
                    BurnMana(targetVital);
                    break;

                case AttackMethods.RecoveryMana:
                case AttackMethods.ProjectileRecoveryMana:
                    RecoveryMana(targetVital);
                    break;

                default:
                    // The counters advance only after a landed hit. OnAttack has already run with
                    // the old DamageIndex, so the first landed hit still sees 0 and plays the
                    // first-damage sound.
                    if (TryAttackToTarget(targetVital, ChargeRate))
                    {
                        AddDamageIndex();
                        AddIntervalDamageIndex();
                    }
                    break;
            }
        }
        public virtual bool Execute()
        {
            return false;
        }
        /// <summary>
        /// Removes the release buff and the activation force velocity, resets both hit counters and
        /// the SFX throttle, and despawns registered VFX. The cooldown timer is not stopped here.
        /// </summary>
        public virtual void Release()
        {
            ReleaseBuff();
            ReleaseActivateFV();
            ResetDamageIndex();
            ResetIntervalDamageIndex();
            ResetWaitingSpawnDamageSFX();
            ClearRegisteredVFX();
        }
        /// <summary>
        /// Base duration from the data plus a stat bonus for three specific hitmarks. Example:
        /// Duration 3 on SpinBladeProjectile with a SpinBladeDuration stat of 1.5 gives 4.5.
        /// Without an owner only the base is returned.
        /// </summary>
        protected float GetDuration()
        {
            float result = 0f;
            if (!Mathf.Approximately(DataHitmark.Duration, 0f))
            {
                result += DataHitmark.Duration;
            }

            if (Owner == null)
            {
                return result;
            }

            switch (HitmarkName)
            {
                case HitmarkNames.SpinBladeProjectile:
                    result += Owner.statSystem.FindValue(StatNames.SpinBladeDuration);
                    break;
                case HitmarkNames.BladeRiftProjectile:
                    result += Owner.statSystem.FindValue(StatNames.BladeRiftDuration);
                    break;
                case HitmarkNames.IgnitionBlazeProjectile:
                    result += Owner.statSystem.FindValue(StatNames.IgnitionBlazeHitmarkDuration);
                    break;
                default:
                    break;
            }

            return result;
        }
        /// <summary>
        /// An explicit Interval wins. Otherwise the duration is split over the hit count, where hit
        /// count = HitCount + AddHitCount × (Level − 1), capped by a positive MaxHitCount. Example:
        /// HitCount 4, AddHitCount 2, Level 3 gives 8, capped at MaxHitCount 6, so a duration of 3
        /// yields 0.5. A zero or non-positive hit count returns 0.
        /// </summary>
        protected float GetInterval(float duration)
        {
            float result = 0f;
            if (!Mathf.Approximately(DataHitmark.Interval, 0f))
            {
                result += DataHitmark.Interval;
                return result;
            }

            if (DataHitmark.HitCount != 0)
            {
                int hitCount = DataHitmark.HitCount;
                if (Level > 1)
                {
                    hitCount += DataHitmark.AddHitCount * (Level - 1);
                }

                if (DataHitmark.MaxHitCount > 0)
                {
                    hitCount = Mathf.Min(hitCount, DataHitmark.MaxHitCount);
                }

                if (hitCount > 0)
                {
                    result += duration / hitCount;
                }
            }
            return result;
        }
        /// <summary>
        /// The two effects are exclusive. With an AttackEventFV the attack buff rides on the
        /// force-velocity mover through SetFVBuff; without one the attack buff is applied directly.
        /// </summary>
        protected void OnApply()
        {
            if (DataHitmark == null)
            {
                return;
            }

            if (DataHitmark.AttackEventFV == ForceVelocityNames.None)
            {
                ApplyAttackBuff();
            }
            else
            {
                ApplyAttackEventFV();
            }
        }
        /// <summary>
        /// Lets the owner's passive system react to a landed hit on this target with this attack
        /// method.
        /// </summary>
        protected void ApplyPassive(Vital target)
        {
            if (Owner != null)
            {
                if (Owner.passiveSystem != null)
                {
                    Owner.passiveSystem.UseCharge(target, AttackMethod);
                }
            }
        }
        /// <summary>
        /// Creates the stack entry with count 1 when the target lacks it, then adds count scaled by
        /// Grade and Level, attributed to Owner.
        /// </summary>
        protected void ApplyTargetStack(Vital targetVital)
        {
            if (targetVital == null)
            {
                return;
            }

            if (targetVital.Owner == null)
            {
                return;
            }

            if (DataHitmark.AppliedTargetStack > StackNames.None)
            {
                var stackName = DataHitmark.AppliedTargetStack;
                if (!targetVital.Owner.stackSystem.ContainsKey(stackName))
                {
                    targetVital.Owner.stackSystem.Add(stackName, Owner, 1);
                }
                targetVital.Owner.stackSystem.AddStackCount(stackName, Grade, Level, Owner);
            }
        }
        /// <summary>
        /// Only checks that a hitmark name is set, not whether its data loads.
        /// </summary>
        public virtual bool CheckAttackable()
        {
            if (HitmarkName > HitmarkNames.None)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Needs an attackable area, and both the area's target check and its angle check must
        /// pass.
        /// </summary>
        public bool CheckTargetInArea()
        {
            return (AttackableArea != null && AttackableArea.CheckTargetInArea() && AttackableArea.CheckAttackableAngle());
        }
        /// <summary>
        /// Owner-side Blind stat roll. It never applies without an owner, against the owner itself,
        /// or while the stat is at its default. Otherwise it succeeds when the random value is at
        /// most the stat value.
        /// </summary>
        protected bool TryBlind(Character character)
        {
            if (Owner == null)
            {
                return false;
            }

            if (Owner == character)
            {
                return false;
            }

            var stat = Owner.statSystem.Find(StatNames.Blind);
            if (stat == null)
            {
                return false;
            }

            if (stat.IsDefaultValue)
            {
                return false;
            }

            return RandomEx.GetFloatValue() <= stat.Value;
        }
        /// <summary>
        /// With IsDamageSelf the owner is healed instead of the target. The amount is the default
        /// damage, without crit or reduction steps. With neither self nor target it only logs an
        /// error.
        /// </summary>
        private void HealHealth(Vital vital)
        {
            if (DataHitmark.IsDamageSelf)
            {
                Owner.MyVital.HealHealth(_damageInfo.DefaultDamage);
            }
            else if (vital != null)
            {
                vital.HealHealth(_damageInfo.DefaultDamage);
            }
            else
            {
                Log.Error("{0}, 체력을 회복할 수 없습니다. 타겟이 설정되지 않았습니다.", HitmarkName.ToLogString());
            }
        }
        /// <summary>
        /// Follows the same self/target/log pattern as HealHealth, recharging the barrier by the
        /// default damage.
        /// </summary>
        private void RechargeBarrier(Vital vital)
        {
            if (DataHitmark.IsDamageSelf)
            {
                Owner.MyVital.ReChargeBarrier(_damageInfo.DefaultDamage);
            }
            else if (vital != null)
            {
                vital.ReChargeBarrier(_damageInfo.DefaultDamage);
            }
            else
            {
                Log.Error("{0}, 보호막을 충전할 수 없습니다. 타겟이 설정되지 않았습니다.", HitmarkName.ToLogString());
            }
        }
        /// <summary>
        /// Same self/target/log pattern; the barrier is broken outright, with no amount.
        /// </summary>
        private void BreakBarrier(Vital vital)
        {
            if (DataHitmark.IsDamageSelf)
            {
                Owner.MyVital.BreakBarrier();
            }
            else if (vital != null)
            {
                vital.BreakBarrier();
            }
            else
            {
                Log.Error("{0}, 보호막을 파괴할 수 없습니다. 타겟이 설정되지 않았습니다.", HitmarkName.ToLogString());
            }
        }
        /// <summary>
        /// Unlike the other helpers, the self branch does not exclude the target. With IsDamageSelf
        /// the owner's mana is spent, and a non-null target is burned as well. A target immune to
        /// this hitmark is skipped; otherwise it gets a negative floaty number and a drop object.
        /// </summary>
        private void BurnMana(Vital vital)
        {
            if (DataHitmark.IsDamageSelf)
            {
                Owner.MyVital.UseMana(_damageInfo.DefaultDamage);
            }

            if (vital != null)
            {
                if (!vital.Owner.buffSystem.IsImmuneHitmark(HitmarkTID))
                {
                    vital.UseMana(_damageInfo.DefaultDamage);
                    vital.mana.SpawnFloatyText(-_damageInfo.DefaultDamage);
                    ResourcesManager.SpawnDropObject("dropobject_burn_mana", vital.position, Owner);
                }
            }
            else
            {
                Log.Error("{0}, 마나를 연소시킬 수 없습니다. 타겟이 설정되지 않았습니다.", HitmarkName.ToLogString());
            }
        }
        /// <summary>
        /// Same self/target/log pattern, restoring mana by the default damage.
        /// </summary>
        private void RecoveryMana(Vital vital)
        {
            if (DataHitmark.IsDamageSelf)
            {
                Owner.MyVital.RecoveryMana(_damageInfo.DefaultDamage);
            }
            else if (vital != null)
            {
                vital.RecoveryMana(_damageInfo.DefaultDamage);
            }
            else
            {
                Log.Error("{0}, 마나를 회복할 수 없습니다. 타겟이 설정되지 않았습니다.", HitmarkName.ToLogString());
            }
        }
        /// <summary>
        /// Full damage pipeline for one target. It prepares the record, computes result, critical
        /// and reduction damage, then tries in order: blind, dodge, evasion, defence, revive and
        /// death defiance. Each of these except dodge ends the hit with false. Only a successful
        /// TryDamage applies the damage, runs OnAttack and returns true.
        /// </summary>
        protected bool TryAttackToTarget(Vital vital, float chargeValue)
        {
            if (vital == null)
            {
                return false;
            }

            // The target is registered before any check, so blinded, evaded or defended targets
            // still end up in TargetVitals.
            AddTarget(vital);

            _damageInfo.ClearString();
            _damageInfo.ResetDidAttack();
            _damageInfo.SetTarget(vital);
            _damageInfo.SetDamageIndex(DamageIndex);
            _damageInfo.SetChargeValue(chargeValue);

            // The record decides whether the base damage must be reloaded for each hit.
            if (_damageInfo.CheckLoadDefaultDamageOnAttack())
            {
                _damageInfo.LoadDefaultDamage();
            }

            _damageInfo.CalculateResultDamage();
            _damageInfo.CalculateCriticalDamage();
            _damageInfo.CalculateReductionDamage();
            _damageInfo.LogString();

            #region Blind


            // 암흑 스텟 계산
            if (TryBlind(vital.Owner))
            {
                // A blinded hit shows the miss text on the target, zeroes the result and returns
                // before any defensive check, so no effects or counters follow.
                string missStateText = StringGetter.GetStateName("Miss");
                if (vital.Owner.floatyTextManager != null)
                {
                    vital.Owner.floatyTextManager.SpawnFloatyStateText(missStateText);
                }

                //Reset All
                _damageInfo.ResetResultDamage();

                return false;
            }
            #endregion
            #region 회피 계산

            // 회피 계산
            if (vital.TryDodge())
            {
                // A dodge does not end the hit. It forces the result to 1 damage and the hit
                // continues through evasion, defence and the rest.
                _damageInfo.SetResultDamage(1);
            }

            // 회피 계산2
            if (vital.TryEvasion(_damageInfo))
            {
                // Evasion zeroes the result. When the evading character is the player, the damage
                // record is broadcast as a player evasion event.
                _damageInfo.ResetResultDamage();
                if (vital.Owner.Type == CharacterTypes.Player)
                {
                    GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_EVASION, _damageInfo);
                }

                return false;
            }
            #endregion
            #region 방어력 계산

            // 방어 계산
            if (vital.TryDefence(_damageInfo))
            {
                // The target handles a blocked hit itself. No damage effects, counters or mana
                // recovery happen on this path.
                vital.DoDefence(_damageInfo);

                return false;
            }
            #endregion
            #region  부활 처리
            // Revive and death defiance each take the hit in place of damage and also return
            // false.
            if (vital.TryRevive(_damageInfo))
            {
                vital.DoRevive();

                return false;
            }
            #endregion
            #region  불굴 처리
            if (vital.TryDeathDefiance(_damageInfo))
            {
                vital.DoDeathDefiance();

                return false;
            }
            #endregion

            // Only this path counts as a landed hit for ApplyWithAttackMethod's counters.
            if (vital.TryDamage(_damageInfo))
            {
                vital.DoDamage(_damageInfo);

                OnAttack(vital);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Post-hit effects. The order keeps passive charge and sounds ahead of target effects, and
        /// the effects that touch the target's state are applied only while it is still alive.
        /// </summary>
        protected virtual void OnAttack(Vital target)
        {
            ApplyPassive(target);

            if (target.Owner != null)
            {
                // Damage VFX are spawned at the target only when it has an owner character, and
                // they are not registered for cleanup.
                SpawnDamageVFX(target.position);
            }

            PlayFirstDamageSFX();
            PlayIntervalDamageSFX();
            // A damage sound that plays starts the throttle, so further damage sounds are muted
            // for DamageSFXWaitTime.
            if (PlayDamageSFX())
            {
                WaitForSpawnDamageSFX(DataHitmark.DamageSFXWaitTime);
            }

            SpawnDamageFXWithWeaponAndCore();

            // Skipped when this hit killed the target, so a dead character gets no knockback, buff
            // or stack.
            if (!target.CheckDied())
            {
                ApplyStopTargetFVOnAttack(target);
                ApplyDamageFV(target);
                ApplyDamageBuff(target);
                ApplyTargetStack(target);
            }

            ApplyAttackSuccessFV();
            RecoveryPlayerMana();

            // Snaps the target's owner to this entity's position after the hit.
            if (DataHitmark.UseCustomPos)
            {
                target.Owner.position = this.position;
            }
        }
        /// <summary>
        /// Grants mana to a player owner for landed normal attacks. Linked hitmarks and owners
        /// under an active AttackManaRecoveryLimitation stat get nothing.
        /// </summary>
        private void RecoveryPlayerMana()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.Type != CharacterTypes.Player)
            {
                return;
            }

            if (HitmarkEx.CheckLinked(DataHitmark))
            {
                return;
            }

            if (XAttackComparer.IsAttack(AttackMethod))
            {
                if (DataHitmark.ManaRecovery > 0)
                {
                    if (Owner.statSystem.ContainsKey(StatNames.AttackManaRecoveryLimitation) &&
                        !Owner.statSystem.Find(StatNames.AttackManaRecoveryLimitation).IsDefaultValue)
                    {
                        return;//마나 회복량 흡수 스텟이 적용되고 있다면.
                    }

                    float stat = Owner.statSystem.FindValue(StatNames.ManaRecovery);
                    int fixedManaRecovery = Owner.statSystem.FindValueToInt(StatNames.FixedManaRecovery);
                    // Example: ManaRecovery 5, FixedManaRecovery 2 and a ManaRecovery stat of 1.2
                    // give CeilToInt(8.4) = 9.
                    int manaRecoveryValue = Mathf.CeilToInt((DataHitmark.ManaRecovery + fixedManaRecovery) * stat);
                    Owner.MyVital.mana.Recovery(manaRecoveryValue);
                }
            }
        }
        /// <summary>
        /// Copies world position and rotation, not scale. Called from Update each frame.
        /// </summary>
        private void Follow()
        {
            if (UseFollow &&
                FollowTransform != null &&
                transform != null)
            {
                transform.position = FollowTransform.position;
                transform.rotation = FollowTransform.rotation;
            }
        }
        /// <summary>
        /// Parents under the target and zeroes the local position and sets unit local scale, so the
        /// object then moves with its parent.
        /// </summary>
        private void FollowOnce()
        {
            if (UseFollowOnce &&
                FollowOnceTransform != null)
            {
                transform.SetParent(FollowOnceTransform);
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// This method and the three after it apply a data-named buff to the owner. They do nothing
        /// without an owner or when the buff name is None.
        /// </summary>
        public void ApplyCommandBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (DataHitmark.CommandBuff == BuffNames.None)
            {
                return;
            }

            ApplyBuff(Owner, DataHitmark.CommandBuff);
        }
        public void ApplyAnimationBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (DataHitmark.AnimationBuff == BuffNames.None)
            {
                return;
            }

            ApplyBuff(Owner, DataHitmark.AnimationBuff);
        }
        protected void ApplyActivateBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (DataHitmark.ActivateBuff == BuffNames.None)
            {
                return;
            }

            ApplyBuff(Owner, DataHitmark.ActivateBuff);
        }
        protected void ApplyAttackBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (DataHitmark.AttackBuff == BuffNames.None)
            {
                return;
            }

            ApplyBuff(Owner, DataHitmark.AttackBuff);
        }
        /// <summary>
        /// The damage buff goes on the target's character, with Owner passed as caster.
        /// </summary>
        protected void ApplyDamageBuff(Vital targetVital)
        {
            if (targetVital == null)
            {
                return;
            }

            if (targetVital.Owner == null)
            {
                return;
            }

            if (DataHitmark.DamageBuff == BuffNames.None)
            {
                return;
            }

            ApplyBuff(targetVital.Owner, DataHitmark.DamageBuff, Owner);
        }
        /// <summary>
        /// Grade and level come from the damage record, so SetGrade and SetLevel must have updated
        /// it for buffs to use the new values.
        /// </summary>
        private void ApplyBuff(Character character, BuffNames buffName)
        {
            if (character == null)
            {
                return;
            }

            if (character.buffSystem == null)
            {
                return;
            }

            character.buffSystem.Insert(buffName, _damageInfo.GradeTID, _damageInfo.Level);
        }
        private void ApplyBuff(Character character, BuffNames buffName, Character caster)
        {
            if (character == null)
            {
                return;
            }

            if (character.buffSystem == null)
            {
                return;
            }

            character.buffSystem.Insert(buffName, _damageInfo.GradeTID, _damageInfo.Level, caster);
        }
        /// <summary>
        /// Removes the animation buff from the owner, if present.
        /// </summary>
        public void RemoveAnimationBuff()
        {
            if (DataHitmark == null)
            {
                return;
            }

            RemoveBuff(DataHitmark.AnimationBuff);
        }
        /// <summary>
        /// Removes the data's ReleaseBuff from the owner. Called first in Release.
        /// </summary>
        protected void ReleaseBuff()
        {
            if (DataHitmark == null)
            {
                return;
            }

            RemoveBuff(DataHitmark.ReleaseBuff);
        }
        /// <summary>
        /// Removes only from the owner, and only when that buff key is present.
        /// </summary>
        private void RemoveBuff(BuffNames buffName)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            if (buffName == BuffNames.None)
            {
                return;
            }

            if (Owner.buffSystem.ContainsKey(buffName))
            {
                Owner.buffSystem.Remove(buffName);
            }
        }
        /// <summary>
        /// A fresh cooldown bound to the current hitmark. Initialize then applies the owner's
        /// reduction stat to it.
        /// </summary>
        private void SetupCooldown()
        {
            cooldown = new XCooldown();
            cooldown.SetHitmark(HitmarkName);
        }
        /// <summary>
        /// Applies nothing until data, owner, stat system and a named cooldown all exist.
        /// </summary>
        public void ApplyCooldownReductionStat()
        {
            if (DataHitmark == null)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            if (Owner.statSystem == null)
            {
                return;
            }

            if (cooldown == null)
            {
                return;
            }

            if (cooldown.HitmarkName <= HitmarkNames.None)
            {
                return;
            }

            cooldown.ApplyCooldownReductionStat(Owner);
        }
        /// <summary>
        /// Swapping bars clears the new bar's displayed values. It does not restart a running
        /// timer.
        /// </summary>
        public void SetCooldownProgressBar(UI.UICooldownProgressBar progressBar)
        {
            cooldownBar = progressBar;
            ResetProgressValues();
        }
        /// <summary>
        /// These three adjust the cooldown object in place. ProcessCooldown re-reads Duration each
        /// tick, so a change shortens or lengthens a cooldown that is already running.
        /// </summary>
        public void SetCooldownReduction(float reduction)
        {
            if (cooldown != null)
            {
                cooldown.SetReduction(reduction);
            }
        }
        public void ReduceCooldown(float percent)
        {
            if (cooldown != null)
            {
                cooldown.ReduceDuration(percent);
            }
        }
        public void ReduceFixedCooldown(float fixedReduction)
        {
            if (cooldown != null)
            {
                cooldown.ReduceFixedDuration(fixedReduction);
            }
        }
        /// <summary>
        /// Starts only when the requested type matches the data's CooldownType or is All. It is
        /// also skipped when the cooldown says to ignore this owner or when the duration is not
        /// positive.
        /// </summary>
        public void StartCooldown(CooldownTypes cooldownType)
        {
            if (DataHitmark == null)
            {
                return;
            }

            if (DataHitmark.CooldownType != cooldownType &&
                cooldownType != CooldownTypes.All)
            {
                return;
            }

            if (cooldown == null)
            {
                return;
            }

            if (cooldown.CheckIgnore(Owner))
            {
                return;
            }

            if (cooldown.Duration <= 0f)
            {
                return;
            }

            StartCooldownTimer();
        }
        /// <summary>
        /// Refuses to start a second timer while one runs, so repeated starts do not stack or
        /// restart the countdown.
        /// </summary>
        private void StartCooldownTimer()
        {
            if (cooldown == null)
            {
                Log.Error("AttackEntity의 cooldown 클래스가 할당되지 않았습니다. {0}", HitmarkName.ToLogString());
                return;
            }

            if (cooldownCoroutine != null)
            {
                return;
            }

            cooldownCoroutine = StartXCoroutine(ProcessCooldown());
        }
        /// <summary>
        /// Stops the coroutine, resets the cooldown's values, clears the bar and hides its
        /// background. It can be called when no timer runs.
        /// </summary>
        public void StopCooldownTimer()
        {
            if (cooldown != null)
            {
                StopXCoroutine(ref cooldownCoroutine);
                cooldown.ResetValues();
            }

            ResetProgressValues();
            SetEnableCooldownBackgroundImage(false);
        }
        /// <summary>
        /// Marks the cooldown as running, then ticks on each fixed update until the elapsed time
        /// reaches the duration. At the end it resets the cooldown, fires the bar's completed event
        /// and clears the coroutine handle so the next cooldown can start.
        /// </summary>
        IEnumerator ProcessCooldown()
        {
            float elapsed = 0f;
            float remain = cooldown.Duration;
            cooldown.SetCooldowning(true);
            cooldown.ResetElapsedTime();

            var wait = new WaitForFixedUpdate();
            SetEnableCooldownBackgroundImage(true);
            // Duration is read again on every pass, so reductions made mid-cooldown take effect at
            // once.
            while (elapsed < cooldown.Duration)
            {
                yield return wait;

                // elapsed is whatever AddElapsedTime returns after each tick. Example: Duration 2
                // with elapsed 1.5 leaves 0.5 remaining.
                elapsed = cooldown.AddElapsedTime(Time.fixedDeltaTime);
                remain = cooldown.Duration - elapsed;
                SetProgressValues(remain);
            }

            SetEnableCooldownBackgroundImage(false);
            cooldown.ResetValues();

            if (cooldownBar != null)
            {
                cooldownBar.CallCompletedEvent();
            }

            ResetProgressValues();

            cooldownCoroutine = null;
        }
        /// <summary>
        /// The slider shows the remaining fraction. Example: 0.5 seconds left of 2 gives 0.25.
        /// </summary>
        public void SetProgressValues(float lastTime)
        {
            if (cooldownBar != null)
            {
                cooldownBar.SetSliderValue(lastTime / cooldown.Duration);
                cooldownBar.SetLastTimeText(lastTime);
            }
        }
        private void SetEnableCooldownBackgroundImage(bool value)
        {
            if (cooldownBar != null)
            {
                cooldownBar.SetEnableCooldownBackgroundImage(value);
            }
        }

        public UI.UICooldownProgressBar CooldownProgressBar
        {
            get
            {
                if (cooldownBar != null)
                {
                    return cooldownBar;
                }

                return null;
            }
        }
        public void ResetProgressValues()
        {
            if (cooldownBar != null)
            {
                cooldownBar.ResetLastTimeText();
                cooldownBar.ResetSliderValue();
            }
        }
        /// <summary>
        /// False when there is no cooldown object.
        /// </summary>
        public bool IsCooldown
        {
            get
            {
                if (cooldown != null)
                {
                    if (cooldown.IsCooldown == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Prefers the live cooldown's Duration, which includes reductions, and falls back to the
        /// data value, then to 0.
        /// </summary>
        public float CooldownTime
        {
            get
            {
                if (cooldown != null)
                {
                    return cooldown.Duration;
                }

                if (DataHitmark != null)
                {
                    return DataHitmark.CooldownTime;
                }

                return 0f;
            }
        }
        /// <summary>
        /// Overwrites Owner, Projectile and AttackableArea from the hierarchy, even when they were
        /// already set.
        /// </summary>
        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            Projectile = this.FindFirstParentCompnent<Projectile>();
            AttackableArea = GetComponentInChildren<MonsterAttackableArea>();
        }
        public override void AutoAddComponents()
        {
            AddAttackableArea();
        }
        public override void AutoSetting()
        {
            SetHitmarkNameString();
            SetParentType();
        }
        public override void AutoNaming()
        {
        }
        /// <summary>
        /// Keeps the previous string when the name is None.
        /// </summary>
        private void SetHitmarkNameString()
        {
            if (HitmarkName > HitmarkNames.None)
            {
                HitmarkNameString = HitmarkName.ToString();
            }
        }
        /// <summary>
        /// The first ancestor type found sets ParentType, checked in order Weapon, Passive, Buff,
        /// Projectile. Stack and Core are never assigned here, and a root object gets None.
        /// </summary>
        private void SetParentType()
        {
            if (transform != null)
            {
                if (transform.parent != null)
                {
                    if (this.FindFirstParentCompnent<WeaponEntity>() != null)
                    {
                        ParentType = ParentTypes.Weapon;
                    }
                    else if (this.FindFirstParentCompnent<PassiveEntity>() != null)
                    {
                        ParentType = ParentTypes.Passive;
                    }
                    else if (this.FindFirstParentCompnent<BuffEntity>() != null)
                    {
                        ParentType = ParentTypes.Buff;
                    }
                    else if (this.FindFirstParentCompnent<Projectile>() != null)
                    {
                        ParentType = ParentTypes.Projectile;
                    }
                    else
                    {
                        ParentType = ParentTypes.None;
                    }
                }
                else
                {
                    ParentType = ParentTypes.None;
                }
            }
        }
        /// <summary>
        /// Only runs when there is no area yet and the data asks for one.
        /// </summary>
        private void AddAttackableArea()
        {
            if (AttackableArea != null)
            {
                return;
            }

            if (DataHitmark == null)
            {
                return;
            }

            if (DataHitmark.AttackableAreaType == HitmarkAreaTypes.None)
            {
                return;
            }

            // Reuses a child named after the hitmark, or creates it. A found child without the
            // component leaves AttackableArea null, and the setup below is skipped.
            var find = transform.Find(HitmarkName.ToString());
            if (find == null)
            {
                var go = GameObjectEx.CreateGameObject(HitmarkName.ToString(), transform);
                AttackableArea = go.AddComponent<MonsterAttackableArea>();
            }
            else
            {
                AttackableArea = find.GetComponent<MonsterAttackableArea>();
            }

            if (AttackableArea != null)
            {
                if (Owner != null)
                {
                    // The area takes the owner's layer.
                    AttackableArea.gameObject.layer = Owner.gameObject.layer;
                }

                AttackableArea.HitmarkName = HitmarkName;
            }
        }
        /// <summary>
        /// Each force-velocity helper below builds a fresh mover from a data-named force velocity
        /// and hands it to a character. Here the owner is mover target and caster, and the
        /// projectile link is passed along.
        /// </summary>
        public void ApplyCommandFV()
        {
            if (DataHitmark.CommandFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            var fvMover = new ForceVelocityMover();
            fvMover.SetOwner(Owner);
            fvMover.SetCaster(Owner);
            fvMover.SetProjectile(Projectile);
            fvMover.SetUp(DataHitmark.CommandFV);
            Owner.SetForceVelocity(fvMover);
        }
        /// <summary>
        /// Unlike the command version, the mover also carries the attack buff.
        /// </summary>
        private void ApplyAttackEventFV()
        {
            if (DataHitmark.AttackEventFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            var fvMover = new ForceVelocityMover();

            fvMover.SetOwner(Owner);
            fvMover.SetCaster(Owner);
            fvMover.SetProjectile(Projectile);
            fvMover.SetUp(DataHitmark.AttackEventFV);
            fvMover.SetFVBuff(DataHitmark.AttackBuff);
            Owner.SetForceVelocity(fvMover);
        }
        /// <summary>
        /// Applied on Activate and removed by ReleaseActivateFV during Release.
        /// </summary>
        private void ApplyActivateFV()
        {
            if (DataHitmark.ActivateFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            var fvMover = new ForceVelocityMover();

            fvMover.SetOwner(Owner);
            fvMover.SetCaster(Owner);
            fvMover.SetProjectile(Projectile);
            fvMover.SetUp(DataHitmark.ActivateFV);
            fvMover.SetFVBuff(DataHitmark.AttackBuff);
            Owner.SetForceVelocity(fvMover);
        }
        /// <summary>
        /// Pushes the hit target away from this entity, with the target's owner as mover target and
        /// Owner as caster. The damage buff rides on the mover.
        /// </summary>
        private void ApplyDamageFV(Vital targetVital)
        {
            if (DataHitmark.DamageFV == ForceVelocityNames.None)
            {
                return;
            }

            if (targetVital == null)
            {
                return;
            }

            if (targetVital.Owner == null)
            {
                return;
            }

            if (DataHitmark.DamageFV == ForceVelocityNames.None)
            {
                return;
            }

            Vector3 direction = targetVital.position - position;
            // The vertical part is made non-negative, so knockback never points downward. Example:
            // a direction of (3, -2) becomes (3, 2).
            direction.y = Mathf.Abs(direction.y);

            var fvMover = new ForceVelocityMover();

            fvMover.SetOwner(targetVital.Owner);
            fvMover.SetDirection(direction);
            fvMover.SetCaster(Owner);
            fvMover.SetProjectile(Projectile);
            fvMover.SetUp(DataHitmark.DamageFV);
            fvMover.SetFVBuff(DataHitmark.DamageBuff);

            targetVital.Owner.SetForceVelocity(fvMover);
        }
        /// <summary>
        /// Applied to the owner after every landed hit. No projectile link is set on this mover.
        /// </summary>
        private void ApplyAttackSuccessFV()
        {
            if (DataHitmark.AttackSuccessFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            var fvMover = new ForceVelocityMover();

            fvMover.SetOwner(Owner);
            fvMover.SetCaster(Owner);
            fvMover.SetUp(DataHitmark.AttackSuccessFV);
            Owner.SetForceVelocity(fvMover);
        }
        /// <summary>
        /// When the data asks for it and the target's external force velocity came from its owner,
        /// that force velocity is cancelled and Owner shows a block text. The target's dash attack
        /// is stopped in either case.
        /// </summary>
        private void ApplyStopTargetFVOnAttack(Vital targetVital)
        {
            if (DataHitmark.StopTargetFVOnAttack == true)
            {
                if (targetVital != null &&
                    targetVital.Owner != null)
                {
                    if (targetVital.Owner.physicsController.CheckAppliedOwnerForceVelocity())
                    {
                        targetVital.Owner.physicsController.ResetForceVelocityExtern();
                        Owner.floatyTextManager.SpawnFloatyStateTextWithKey("State_Name_Block");
                    }
                    targetVital.Owner.attackSystem.StopDashAttack();
                }
            }
        }
        /// <summary>
        /// Resets by name only the force velocity this entity applied. Both release methods do
        /// nothing when the data names none.
        /// </summary>
        public void ReleaseActivateFV()
        {
            if (DataHitmark.ActivateFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            Owner.ResetForceVelocity(DataHitmark.ActivateFV);
        }
        public void ReleaseAttackEventFV()
        {
            if (DataHitmark.AttackEventFV == ForceVelocityNames.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            Owner.ResetForceVelocity(DataHitmark.AttackEventFV);
        }
        /// <summary>
        /// Player-owned entities listen for monster deaths, and all others listen for the player's
        /// death, so targets that died elsewhere drop out of TargetVitals. Unregister picks its
        /// branch by the same owner type.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (Owner == null)
            {
                return;
            }

            if (Owner.Type == CharacterTypes.Player)
            {
                // 플레이어가 죽인 몬스터 이벤트 받아둠.
                GlobalEvent<MonsterCharacter>.Register(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
            }
            else
            {
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
            }
        }
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (Owner == null)
            {
                return;
            }

            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<MonsterCharacter>.Unregister(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
            }
            else
            {
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
            }
        }
        /// <summary>
        /// Matches by SID and removes only the first match.
        /// </summary>
        protected void OnMonsterCharacterDied(MonsterCharacter target)
        {
            for (int i = 0; i < TargetVitals.Count; i++)
            {
                if (TargetVitals[i].SID == target.SID)
                {
                    TargetVitals.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Removes the player's vital if present.
        /// </summary>
        protected void OnPlayerCharacterDied()
        {
            if (CharacterManager.playerCharacter != null)
            {
                if (TargetVitals.Contains(CharacterManager.playerCharacter.MyVital))
                {
                    TargetVitals.Remove(CharacterManager.playerCharacter.MyVital);
                }
            }
        }
        /// <summary>
        /// Each cost is the data cost scaled by GetManaConsumptionRate and rounded to the nearest
        /// integer. With no data the cost is 0.
        /// </summary>
        public int GetCommandManaCost()
        {
            if (DataHitmark == null)
                return 0;

            return Mathf.RoundToInt(DataHitmark.CommandManaCost * GetManaConsumptionRate());
        }
        public int GetManaCost()
        {
            if (DataHitmark == null)
                return 0;

            return Mathf.RoundToInt(DataHitmark.ManaCost * GetManaConsumptionRate());
        }
        public int GetAttackManaCost()
        {
            if (DataHitmark == null)
                return 0;

            return Mathf.RoundToInt(DataHitmark.AttackManaCost * GetManaConsumptionRate());
        }
        /// <summary>
        /// Returns 1 minus the consumption stat for the attack's category. Sub-weapon is checked
        /// first, then charge, then skill, and stat values below 0 are clamped to 0. Example: a
        /// ManaCost of 20 with SkillManaConsumption 0.25 gives a rate of 0.75 and a cost of 15.
        /// Other categories pay full cost.
        /// </summary>
        private float GetManaConsumptionRate()
        {
            float value = 0f;
            if (XAttackComparer.IsSubWeapon(DataHitmark.AttackMethod))
            {
                if (Owner.statSystem.ContainsKey(StatNames.SubWeaponManaConsumption))
                {
                    value = Owner.statSystem.FindValue(StatNames.SubWeaponManaConsumption);
                    value = Mathf.Max(value, 0f);
                }
            }
            else if (XAttackComparer.IsCharge(DataHitmark.AttackMethod))
            {
                if (Owner.statSystem.ContainsKey(StatNames.ChargeManaConsumption))
                {
                    value = Owner.statSystem.FindValue(StatNames.ChargeManaConsumption);
                    value = Mathf.Max(value, 0f);
                }
            }
            else if (XAttackComparer.IsSkill(DataHitmark.AttackMethod))
            {
                if (Owner.statSystem.ContainsKey(StatNames.SkillManaConsumption))
                {
                    value = Owner.statSystem.FindValue(StatNames.SkillManaConsumption);
                    value = Mathf.Max(value, 0f);
                }
            }

            return 1f - value;
        }
        /// <summary>
        /// The Try methods only ask whether the owner's mana allows the cost.
        /// </summary>
        public bool TryCommandManaCost()
        {
            int value = GetCommandManaCost();
            return Owner.MyVital.mana.TryUse(value);
        }
        public bool TryManaCost()
        {
            int value = GetManaCost();
            return Owner.MyVital.mana.TryUse(value);
        }
        public bool TryManaCostWithFloatyText()
        {
            int value = GetManaCost();
            return Owner.MyVital.mana.TryUseWithFloatyText(value);
        }
        public bool TryAttackManaCost()
        {
            int value = GetAttackManaCost();
            return Owner.MyVital.mana.TryUse(value);
        }
        /// <summary>
        /// The Use methods spend the cost only after the matching Try succeeds, so a short mana
        /// pool spends nothing.
        /// </summary>
        public void UseCommandManaCost()
        {
            if (TryCommandManaCost())
            {
                Owner.MyVital.mana.Use(GetCommandManaCost());
            }
        }
        public void UseManaCost()
        {
            if (TryManaCost())
            {
                int value = GetManaCost();
                Owner.MyVital.mana.Use(value);
            }
        }
        public void UseAttackManaCost()
        {
            if (TryAttackManaCost())
            {
                Owner.MyVital.mana.Use(GetAttackManaCost());
            }
        }
        /// <summary>
        /// Tries the core-specific variant first. The plain clip plays only when no core clip
        /// played, and the method returns true only in that case.
        /// </summary>
        protected bool PlayActivateSFX()
        {
            return !string.IsNullOrEmpty(DataHitmark.ActivateSFX)
            && !SpawnCoreSFX(DataHitmark.ActivateSFX)
            && SpawnSFX(DataHitmark.ActivateSFX);
        }
        protected bool PlayAttackSFX()
        {
            return !string.IsNullOrEmpty(DataHitmark.AttackSFX)
            && !SpawnCoreSFX(DataHitmark.AttackSFX)
            && SpawnSFX(DataHitmark.AttackSFX);
        }
        /// <summary>
        /// Plays only on the first landed hit since the last reset, because DamageIndex is still 0.
        /// </summary>
        protected bool PlayFirstDamageSFX()
        {
            return (DamageIndex == 0 && !string.IsNullOrEmpty(DataHitmark.FirstDamageSFX) && SpawnSFX(DataHitmark.FirstDamageSFX));
        }
        protected bool PlayIntervalDamageSFX()
        {
            return IntervalDamageIndex == 0
            && !string.IsNullOrEmpty(DataHitmark.IntervalDamageSFX)
            && SpawnSFX(DataHitmark.IntervalDamageSFX);
        }
        /// <summary>
        /// Silent while the throttle flag is set.
        /// </summary>
        protected bool PlayDamageSFX()
        {
            return !_isWaitForSpawnDamageSFX
            && !string.IsNullOrEmpty(DataHitmark.DamageSFX)
            && SpawnSFX(DataHitmark.DamageSFX);
        }
        /// <summary>
        /// Loads the clip by name and plays it once at this object's position. A missing clip is
        /// logged and gives false.
        /// </summary>
        protected bool SpawnSFX(string sfxName)
        {
            if (!string.IsNullOrEmpty(sfxName))
            {
                var clip = ResourcesManager.LoadClip(sfxName);
                if (clip != null)
                {
                    Audio.AudioManager.PlaySFXOneShot(clip, position);
                    return true;
                }
                else
                {
                    Log.Error("효과음을 생성할 수 없습니다. Hitmark:{0}, SFX:{1}", HitmarkName.ToLogString(), sfxName.ToSelectString());
                }
            }
            return false;
        }
        /// <summary>
        /// Requires a core type. It tries the exact name, then the name followed by an underscore
        /// and the lowercase core type name.
        /// </summary>
        protected bool SpawnCoreSFX(string sfxName)
        {
            var coreType = GetOwnerCoreType();
            if (coreType != CoreTypes.None)
            {
                var clip = ResourcesManager.LoadClip(sfxName);
                if (clip == null)
                {
                    clip = ResourcesManager.LoadClip(string.Format("{0}_{1}", sfxName, coreType.ToString().ToLower()));
                }
                if (clip != null)
                {
                    Audio.AudioManager.PlaySFXOneShot(clip, position);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Zero or negative waits and an already-running timer are ignored, so the window is not
        /// extended by later hits.
        /// </summary>
        public void WaitForSpawnDamageSFX(float waitTime)
        {
            if (waitTime <= 0f)
                return;

            if (_coroutineWaitForSpawnDamageSFX != null)
                return;

            _isWaitForSpawnDamageSFX = true;
            _coroutineWaitForSpawnDamageSFX = CoroutineNextTimer(waitTime, ResetWaitingSpawnDamageSFX);
        }
        /// <summary>
        /// Clearing the handle lets WaitForSpawnDamageSFX start a new window.
        /// </summary>
        private void ResetWaitingSpawnDamageSFX()
        {
            _isWaitForSpawnDamageSFX = false;
            _coroutineWaitForSpawnDamageSFX = null;
        }
        public Vital TargetVital
        {
            get
            {
                if (TargetVitals.Count > 0)
                {
                    return TargetVitals[0];
                }

                return null;
            }
        }
        /// <summary>
        /// False until valid data is loaded. Otherwise it tests the vital's layer against the
        /// data's DamageLayer mask.
        /// </summary>
        public bool CheckTargetLayer(Vital vital)
        {
            if (DataHitmark == null)
            {
                return false;
            }

            if (DataHitmark.Name <= HitmarkNames.None)
            {
                return false;
            }

            if (GameLayer.Mask.IsInMask(vital.gameObject.layer, (int)DataHitmark.DamageLayer))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Dead or null vitals are ignored, and so is every target while no valid data is loaded.
        /// With RegisterTargets the list gathers unique targets; without it each new target
        /// replaces the whole list.
        /// </summary>
        public virtual void AddTarget(Vital vital)
        {
            if (vital == null)
            {
                return;
            }

            if (vital.CheckDied())
            {
                return;
            }

            if (DataHitmark != null && DataHitmark.Name > HitmarkNames.None)
            {
                if (DataHitmark.RegisterTargets)
                {
                    if (!TargetVitals.Contains(vital))
                    {
                        TargetVitals.Add(vital);
                    }
                }
                else
                {
                    TargetVitals.Clear();
                    TargetVitals.Add(vital);
                }
            }
        }
        /// <summary>
        /// Removing a target that is not in the list has no effect.
        /// </summary>
        public virtual void RemoveTarget(Vital vital)
        {
            if (vital == null)
            {
                return;
            }

            if (TargetVitals.Contains(vital))
            {
                TargetVitals.Remove(vital);
            }
        }
        public void ClearTargets()
        {
            TargetVitals.Clear();
        }
        /// <summary>
        /// Fallback chain. It prefers the target at DamageIndex, then the first target, then the
        /// owner itself for self-damage, then the owner's own target. Dead entries found on the way
        /// are removed. Example: with three targets and DamageIndex 1, a dead second target is
        /// removed and the first target is returned if it is alive.
        /// </summary>
        public Vital GetTargetWithDamageIndex()
        {
            if (TargetVitals.Count > DamageIndex)
            {
                if (!TargetVitals[DamageIndex].CheckDied())
                {
                    return TargetVitals[DamageIndex];
                }

                RemoveTarget(TargetVitals[DamageIndex]);
            }

            if (TargetVital != null)
            {
                if (!TargetVital.CheckDied())
                {
                    return TargetVital;
                }

                RemoveTarget(TargetVital);
            }

            if (DataHitmark.IsDamageSelf)
            {
                return Owner.MyVital;
            }

            if (Owner.TargetVital != null &&
                !Owner.TargetVital.CheckDied())
            {
                return Owner.TargetVital;
            }

            return null;
        }
        /// <summary>
        /// Activate and attack VFX get the enhance and level animator parameters and are registered
        /// so that Release despawns them.
        /// </summary>
        protected void SpawnActivateVFX(Vector3 targetPosition)
        {
            if (!string.IsNullOrEmpty(DataHitmark.ActivateVFX))
            {
                var fx = SpawnVFX(DataHitmark.ActivateVFX, DataHitmark.ActivateVFXSpawnPoint, targetPosition);
                if (fx != null)
                {
                    SetEnhanceVFX(fx);
                    SetVFXLevel(fx);
                    RegisterVFX(fx);
                }
            }
        }
        protected void SpawnAttackVFX(Vector3 targetPosition)
        {
            if (!string.IsNullOrEmpty(DataHitmark.AttackVFX))
            {
                var fx = SpawnVFX(DataHitmark.AttackVFX, DataHitmark.AttackVFXSpawnPoint, targetPosition);
                if (fx != null)
                {
                    SetEnhanceVFX(fx);
                    SetVFXLevel(fx);
                    RegisterVFX(fx);
                }
            }
        }
        /// <summary>
        /// Damage VFX are spawned without those parameters and are not registered.
        /// </summary>
        protected void SpawnDamageVFX(Vector3 targetPosition)
        {
            if (!string.IsNullOrEmpty(DataHitmark.DamageVFX))
            {
                SpawnVFX(DataHitmark.DamageVFX, DataHitmark.DamageVFXSpawnPoint, targetPosition);
            }
        }
        /// <summary>
        /// Places an effect by spawn point, facing the owner's direction (right is false without an
        /// owner). An empty converted prefab name or an unknown spawn point returns null.
        /// </summary>
        protected XVisualEffect SpawnVFX(string vfxName, VFXSpawnPoints FXSpawnPoint, Vector3 targetPosition)
        {
            string prefabName = ConvertPrefabName(vfxName);
            if (string.IsNullOrEmpty(prefabName))
            {
                return null;
            }

            XVisualEffect result = null;
            bool isFacingRight = Owner != null ? Owner.FacingRight : false;

            switch (FXSpawnPoint)
            {
                case VFXSpawnPoints.AttackerPoint:
                    result = ResourcesManager.SpawnVFX(prefabName, position, isFacingRight);
                    break;

                case VFXSpawnPoints.AttackerParent:
                    if (transform != null)
                    {
                        result = ResourcesManager.SpawnVFX(prefabName, transform, isFacingRight);
                    }

                    break;

                case VFXSpawnPoints.Between:
                    {
                        // Midpoint between this object and the target. Example: position (4, 0)
                        // and target (0, 2) give halfWay (4, -2) and a spawn at (2, 1). The z
                        // value becomes 0 through the Vector2 math.
                        Vector2 halfWay = position - targetPosition;
                        targetPosition = (Vector2)position - (halfWay * 0.5f);
                        result = ResourcesManager.SpawnVFX(prefabName, targetPosition, isFacingRight);
                    }
                    break;

                // Effects with UseRotate are turned to point from this object toward the target.
                // HitPoint behaves the same way.
                case VFXSpawnPoints.TargetPoint:
                    result = ResourcesManager.SpawnVFX(prefabName, targetPosition, isFacingRight);
                    if (result != null && result.UseRotate)
                    {
                        Vector3 targetDirection = VectorEx.Normalize(targetPosition - position);
                        result.Rotate(targetDirection);
                    }

                    break;

                case VFXSpawnPoints.HitPoint:
                    result = ResourcesManager.SpawnVFX(prefabName, targetPosition, isFacingRight);
                    if (result != null && result.UseRotate)
                    {
                        Vector3 targetDirection = VectorEx.Normalize(targetPosition - position);
                        result.Rotate(targetDirection);
                    }

                    break;
                // Parents the effect to the first registered target, so the effect fails and is
                // logged when TargetVitals is empty.
                case VFXSpawnPoints.TargetParent:
                    if (TargetVital != null && TargetVital.transform != null)
                    {
                        result = ResourcesManager.SpawnVFX(prefabName, TargetVital.transform, isFacingRight);
                        if (result != null && result.UseRotate)
                        {
                            Vector3 targetDirection = VectorEx.Normalize(TargetVital.position - position);
                            result.Rotate(targetDirection);
                        }
                    }
                    else
                    {
                        Log.Error("타겟을 부모로 삼는 VFX에 타겟이 설정되지 않았습니다. {0}", prefabName);
                    }

                    break;
                // Casts downward from this object against a fixed layer mask. With nothing hit
                // within the distance no effect spawns and null is returned.
                case VFXSpawnPoints.GroundPoint:
                    RaycastHit2D hit = Physics2D.Raycast(position, Vector2.down, DISTANCE_CHECK_TO_GROUND_POINT, 256);
                    if (hit.collider != null)
                    {
                        targetPosition = hit.point;
                        result = ResourcesManager.SpawnVFX(prefabName, targetPosition, isFacingRight);
                    }

                    break;
                default:
                    Log.Error("FXSpawnPoint이 설정되지 않았습니다. {0}", prefabName);
                    break;
            }

            return result;
        }
        /// <summary>
        /// Avatar owners get an _avatar suffix, and other owners with a core type get the lowercase
        /// core suffix. If no prefab exists under the suffixed name, the plain name is used.
        /// </summary>
        private string ConvertPrefabName(string prefabName)
        {
            string result = prefabName;
            if (Owner != null)
            {
                if (Owner.Type == CharacterTypes.Avatar)
                {
                    result = string.Format("{0}_avatar", prefabName);
                }
                else
                {
                    var coreType = GetOwnerCoreType();
                    if (coreType != CoreTypes.None)
                    {
                        result = string.Format("{0}_{1}", prefabName, coreType.ToString().ToLower());
                    }
                }
            }

            if (!Data.AssetManager.ContainsPrefab(result))
            {
                return prefabName;
            }

            return result;
        }
        /// <summary>
        /// Adds weapon-specific hit effects through the owner's FX controller. Normal attacks pick
        /// the power or regular variant, and skills use the skill variant. Weapons other than these
        /// three add nothing.
        /// </summary>
        protected void SpawnDamageFXWithWeaponAndCore()
        {
            switch (_damageInfo.Weapon)
            {
                case WeaponNames.Chainsaw:
                    if (XAttackComparer.IsAttack(_damageInfo.AttackMethod))
                    {
                        if (_damageInfo.IsPowerAttack)
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.ChainsawPowerDamage);
                        }
                        else
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.ChainsawAttackDamage);
                        }
                    }

                    if (XAttackComparer.IsSkill(_damageInfo.AttackMethod))
                    {
                        SpawnFXWithWeaponAndCore(CharacterFXTypes.ChainsawSkillDamage);
                    }

                    break;

                case WeaponNames.Axe:
                    if (XAttackComparer.IsAttack(_damageInfo.AttackMethod))
                    {
                        if (_damageInfo.IsPowerAttack)
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.AxePowerDamage);
                        }
                        else
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.AxeAttackDamage);
                        }
                    }

                    if (XAttackComparer.IsSkill(_damageInfo.AttackMethod))
                    {
                        SpawnFXWithWeaponAndCore(CharacterFXTypes.AxeSkillDamage);
                    }

                    break;

                case WeaponNames.Gun:
                    if (XAttackComparer.IsAttack(_damageInfo.AttackMethod))
                    {
                        if (_damageInfo.IsPowerAttack)
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.GunPowerDamage);
                        }
                        else
                        {
                            SpawnFXWithWeaponAndCore(CharacterFXTypes.GunFireDamage);
                        }
                    }
                    if (XAttackComparer.IsSkill(_damageInfo.AttackMethod))
                    {
                        SpawnFXWithWeaponAndCore(CharacterFXTypes.GunSkillDamage);
                    }

                    break;
            }
        }
        protected void SpawnFXWithWeaponAndCore(CharacterFXTypes fxType)
        {
            if (Owner != null &&
                Owner.FXController != null)
            {
                Owner.FXController.SpawnWeaponCoreFX(fxType);
            }
        }
        /// <summary>
        /// Passes Level to the effect's animator.
        /// </summary>
        protected void SetVFXLevel(XVisualEffect autoDespawn)
        {
            if (autoDespawn != null)
            {
                autoDespawn.SetAnimatorLevelParameter(Level);
            }
        }
        /// <summary>
        /// Passes the rounded EnhanceSkill stat to the effect's animator, only while that stat is
        /// not at its default.
        /// </summary>
        protected void SetEnhanceVFX(XVisualEffect autoDespawn)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.statSystem == null)
            {
                return;
            }

            var stat = Owner.statSystem.Find(StatNames.EnhanceSkill);
            if (stat == null)
            {
                return;
            }

            if (stat.IsDefaultValue)
            {
                return;
            }

            autoDespawn.SetAnimatorEnhanceParameter(Mathf.RoundToInt(stat.Value));
        }
        /// <summary>
        /// Only effects flagged UseRegister are tracked.
        /// </summary>
        protected void RegisterVFX(XVisualEffect effect)
        {
            if (effect != null)
            {
                if (effect.UseRegister)
                {
                    VFXs.Add(effect);
                }
            }
        }
        /// <summary>
        /// Force-despawns each tracked effect and empties the list.
        /// </summary>
        protected void ClearRegisteredVFX()
        {
            for (int i = 0; i < VFXs.Count; ++i)
            {
                VFXs[i].ForceDespawn();
            }

            VFXs.Clear();
        }

        /// <summary>
        /// Set by SetParentType from the hierarchy. InitializeDamageInfo gives Weapon entities a
        /// fresh damage record.
        /// </summary>
        public enum ParentTypes
        {
            None = 0,
            Weapon,
            Projectile,
            Buff,
            Passive,
            Stack,
            Core,
        }
    }
}
