/*
 * Turns one hitmark's attack into spawned projectile objects, driven by a projectile data record
 * fetched through JsonDataManager. Initialize loads that record, adds stat- and level-based extra
 * volleys and per-volley counts, and sizes the chain-projectile list. Activate and Execute then
 * run Apply, which resolves targets, picks a motion type, derives a direction, and launches in
 * single, continuous or buckshot fashion. Every spawned projectile passes through SpawnProjectile
 * and then OnSpawnProjectile, which read shared fields such as _facingRightAtLaunch,
 * _directionToTarget and the reserved position group. Global stat events recompute the extra
 * counts for a matching hitmark.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using static UnityEngine.ParticleSystem;
using Object = UnityEngine.Object;

namespace ObmeRix
{
    /// <summary>
    /// Keeps per-activation state in fields rather than passing it along, so the Apply steps must
    /// run in their listed order: targets before motion, motion before direction, and direction
    /// before launch.
    /// </summary>
    public class AttackProjectileEntity : AttackEntity
    {
        // 추가 횟수 (Times)
        public int additionalTimes;

        // 추가 발사 개수 (CountAtTime)
        public int additionalCountAtTime;

        #region Properties

        /// <summary>
        /// Clone of the projectile record for DataHitmark.ProjectileName; set only by
        /// LoadProjectileData, and most launch, target and spawn code reads it without a null
        /// check, so Initialize must have loaded it first.
        /// </summary>
        private ProjectileData _projectileData;

        /// <summary>
        /// Spawn positions computed for the current volley by SetSpawnPositions;
        /// SpawnedProjectileSetPosition reads them by index and falls back to GetSpawnPosition when
        /// the list is too short.
        /// </summary>
        public List<Vector3> m_reservedPositions = new List<Vector3>();
        /// <summary>
        /// Optional set of position groups found among the children by AutoGetComponents; when
        /// present, it supplies m_reservedPositionGroup at launch or per volley.
        /// </summary>
        public PositionGroups m_reservedPositionGroups;
        /// <summary>
        /// Group currently supplying reserved points, scales and cardinal direction; it is replaced
        /// when the groups collection picks on launch or on fire, otherwise it stays as assigned.
        /// </summary>
        public PositionGroup m_reservedPositionGroup;

        /// <summary>
        /// Motion resolved for the current Apply by UpdateMotion; it decides which direction and
        /// spawn checks apply and which motion each projectile receives.
        /// </summary>
        private ProjectileMotionTypes _motionType;
        /// <summary>
        /// Scratch direction shared by the direction updaters, the cardinal-direction step and the
        /// angle step; each projectile's motion reads whatever was written last.
        /// </summary>
        private Vector2 _directionToTarget;
        /// <summary>
        /// Left/right facing used to mirror offsets, angles and detection; taken from the owner at
        /// launch and possibly overwritten per projectile by UpdateFacingRightOnSpawn.
        /// </summary>
        private bool _facingRightAtLaunch;
        #endregion Properties

        #region Events
        /// <summary>
        /// Adds listeners for the two projectile stat events on top of the base registrations, so
        /// stat changes reach the extra-count fields while the entity is registered.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<HitmarkNames>.Register(GlobalEventType.PROJECTILE_STAT_TIMES_UPDATE, OnProjectileTimesStatUpdated);
            GlobalEvent<HitmarkNames>.Register(GlobalEventType.PROJECTILE_STAT_COUNT_AT_TIME_UPDATE, OnProjectileCoutAtTimeStatUpdated);
        }

        /// <summary>
        /// Removes exactly the listeners added in RegisterGlobalEvent, using the same handler
        /// references so the unregister matches.
        /// </summary>
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<HitmarkNames>.Unregister(GlobalEventType.PROJECTILE_STAT_TIMES_UPDATE, OnProjectileTimesStatUpdated);
            GlobalEvent<HitmarkNames>.Unregister(GlobalEventType.PROJECTILE_STAT_COUNT_AT_TIME_UPDATE, OnProjectileCoutAtTimeStatUpdated);
        }

        /// <summary>
        /// The event is broadcast for any hitmark; comparing names keeps other entities' stat
        /// updates from recomputing this one.
        /// </summary>
        private void OnProjectileTimesStatUpdated(HitmarkNames hitmarkName)
        {
            if (HitmarkName == hitmarkName)
            {
                SetAddtionalTimes();
            }
        }

        /// <summary>
        /// Same hitmark filter as the times handler, applied to the per-volley count.
        /// </summary>
        private void OnProjectileCoutAtTimeStatUpdated(HitmarkNames hitmarkName)
        {
            if (HitmarkName == hitmarkName)
            {
                SetAddtionalCountAtTime();
            }
        }

        /// <summary>
        /// Recomputes additionalTimes from zero each call, so repeated calls never accumulate:
        /// skill stat, then grade-level bonuses, then a stat tied to the specific projectile.
        /// </summary>
        private void SetAddtionalTimes()
        {
            // Reset first; with no Owner the value stays 0 and only the data's base Times is used.
            additionalTimes = 0;
            if (Owner != null)
            {
                // With no hitmark data the skill bonus is skipped, but the level and projectile
                // bonuses below still apply.
                if ((DataHitmark != null) && (DataHitmark.AttackMethod.IsSkill()))
                {
                    // 스탯 : 스킬 발사체 발사 횟수 증가
                    additionalTimes += Owner.statSystem.FindValueToInt(StatNames.AdditionalSkillProjectileTimes);
                }

                if (_projectileData != null)   // 예외방지
                {
                    // Entry i counts once Level reaches i + 1; for example Level 2 with AddTimes
                    // {1, 2, 4} adds 1 + 2 = 3.
                    for (int i = 0; i < _projectileData.AddTimes.Length; i++)
                    {
                        // 그레이드 레벨에 따른 추가 발사 횟수
                        if (Level >= i + 1)
                        {
                            additionalTimes += _projectileData.AddTimes[i];
                        }
                    }

                    // Only the projectiles listed here get an extra stat; any other name adds
                    // nothing beyond the level bonus.
                    switch (_projectileData.Name)
                    {
                        case ProjectileNames.Proj_ChainRake:
                            {
                                // 스탯 : 체인 레이크 발사 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.ChainRakeTimes);
                            }
                            break;

                        case ProjectileNames.Proj_ElectricWeapon_C_Thunder:
                            {
                                // 스탯 : 전기 무기 번개 발사체 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.ElectricWeaponThunderTimes);
                            }
                            break;

                        case ProjectileNames.Proj_ElectricThunder:
                            {
                                // 스탯 : 전기 번개 발사체 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.ElectricThunderTimes);
                            }
                            break;

                        // All six chain-lighting, cannon and discharge-dash projectiles share one
                        // stat, so raising it raises each of them.
                        case ProjectileNames.Proj_ElectricChainLighting:
                        case ProjectileNames.Proj_ElectricChainLightingAnother:
                        case ProjectileNames.Proj_ElectronicCannon:
                        case ProjectileNames.Proj_ElectronicCannonHoming:
                        case ProjectileNames.Proj_DischargeDash:
                        case ProjectileNames.Proj_ElectricDischargeDashAnother:
                            {
                                // 스탯 : 전자 연쇄 번개 발사체 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.ElectricChainLightingTimes);
                            }
                            break;

                        case ProjectileNames.Proj_ElectricBullet:
                            {
                                // 스탯 : 전기 총알 발사체 발사 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.ElectricBulletTimes);
                            }
                            break;
                        case ProjectileNames.Proj_IgnitionFlameCannon:
                            {
                                // 스탯 : 점화 화염포 발사 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.IgnitionFlameCannonTimes);
                            }
                            break;
                        case ProjectileNames.Proj_ColdBomb:
                            {
                                // 스탯 : 냉기 폭탄 발사 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.FrozenColdBombTimes);
                            }
                            break;
                        case ProjectileNames.Proj_IgnitionGuidedFlameMissileSkill:
                            {
                                // 스탯 : 점화 유도화염 미사일 스킬 발사 횟수 증가
                                additionalTimes += Owner.statSystem.FindValueToInt(StatNames.IgnitionGuidedFlameMissileSkillTimes);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Public entry so other code can force the recompute outside the stat events.
        /// </summary>
        public void ExternSetAddtionalTimes()
        {
            SetAddtionalTimes();
        }

        /// <summary>
        /// Recomputes additionalCountAtTime from zero. Unlike the times version, a missing
        /// DataHitmark logs an error and leaves the value at 0 without applying the level or
        /// projectile bonuses.
        /// </summary>
        private void SetAddtionalCountAtTime()
        {
            additionalCountAtTime = 0;
            if (Owner != null)
            {
                if (DataHitmark == null)
                {
                    Log.Error("추가 산탄 개수를 가져올 수 없습니다. 히트마크 데이터가 설정되지 않았습니다. {0}, {1}",
                        HitmarkName.ToLogString(),
                        this.GetHierarchyPath());
                    return;
                }

                if (DataHitmark.AttackMethod.IsSkill())
                {
                    // 스탯 : 스킬 추가 산탄 개수 
                    additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.AdditionalSkillProjectileCountAtTime);
                }

                if (_projectileData != null)
                {
                    // Same level rule as AddTimes: entry i applies once Level >= i + 1, so Level 0
                    // adds nothing.
                    for (int i = 0; i < _projectileData.AddCountAtTime.Length; i++)
                    {
                        // 그레이드 레벨에 따른 추가 산탄 개수
                        if (Level >= i + 1)
                        {
                            additionalCountAtTime += _projectileData.AddCountAtTime[i];
                        }
                    }

                    // Only these five projectiles have a dedicated per-volley stat; Proj_ChainRake
                    // and Proj_DischargeDash appear in both the times and count switches.
                    switch (_projectileData.Name)
                    {
                        case ProjectileNames.Proj_ChainRake:
                            {
                                // 스탯 : 체인 레이크 추가 산탄 개수
                                additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.ChainRakeCountAtTime);
                            }
                            break;

                        case ProjectileNames.Proj_SpinBlade:
                            {
                                // 스탯 : 회전 칼날 추가 산탄 개수
                                additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.SpinBladeCountAtTime);
                            }
                            break;

                        case ProjectileNames.Proj_GrapplingHook:
                            {
                                // 스탯 : 그래플링 훅 추가 산탄 개수
                                additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.GrapplingHookCountAtTime);
                            }
                            break;
                        case ProjectileNames.Proj_ElectricCombo:
                            {
                                // 스탯 : 전기 콤보 추가 산탄 개수
                                additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.ElectricComboCountAtTime);
                            }
                            break;
                        case ProjectileNames.Proj_DischargeDash:
                            {
                                // 스탯 : 전기방전 대쉬 추가 발사 개수
                                additionalCountAtTime += Owner.statSystem.FindValueToInt(StatNames.ElectricDischargeDashCountAtTime);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Public counterpart to ExternSetAddtionalTimes for the per-volley count.
        /// </summary>
        public void ExternSetAddtionalCountAtTime()
        {
            SetAddtionalCountAtTime();
        }


        #endregion Events

        /// <summary>
        /// Shortcut to the data's spawn offset mode; it dereferences _projectileData directly, so
        /// it is read only after data is loaded.
        /// </summary>
        private ProjectileSpawnOffsets SpawnOffset
        {
            get
            {
                return _projectileData.SpawnOffset;
            }
        }

        #region IPlacableInEditor
        public override void AutoSetting()
        {
        }

        /// <summary>
        /// Fills the position groups from children only when not already assigned, so a reference
        /// set in the editor is kept.
        /// </summary>
        public override void AutoGetComponents()
        {
            if (m_reservedPositionGroups == null)
            {
                m_reservedPositionGroups = GetComponentInChildren<PositionGroups>();
            }
        }

        #endregion IPlacableInEditor

        #region Initialize

        /// <summary>
        /// Loads data and derives the extra counts before sizing chain projectiles, because
        /// ResizeChainProjectiles multiplies base plus extra values.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Without hitmark data there is no projectile name to look up, so _projectileData
            // keeps whatever value it already had.
            if (DataHitmark != null)
            {
                LoadProjectileData();
            }

            if (_projectileData != null)
            {
                SetAddtionalTimes();
                SetAddtionalCountAtTime();
                // Chain entries are rebuilt only here, so their count reflects the extras at
                // initialization time.
                ResizeChainProjectiles();   // 발사체 초기화시 스탯 변경을 적용해주고 연결된 발사체를 초기화해준다.
            }
            else
            {
                // Error message depends on which of the two records is missing.
                if (DataHitmark != null)
                {
                    Log.Error("ProjectileData가 설정되지 않았다. {0}, {1}", HitmarkName.ToLogString(), DataHitmark.ProjectileName.ToLogString());
                }
                else
                {
                    Log.Error("HitmarkData와 ProjectileData가 설정되지 않았다. {0}", HitmarkName.ToLogString());
                }
            }
        }

        /// <summary>
        /// Requires DataHitmark to be non-null. A ProjectileNames.None name skips the lookup, and
        /// the error below is logged whenever _projectileData is still null afterwards.
        /// </summary>
        protected void LoadProjectileData()
        {
            if (DataHitmark.ProjectileName != ProjectileNames.None)
            {
                _projectileData = JsonDataManager.FindProjectileDataClone(DataHitmark.ProjectileName);
            }

            if (_projectileData == null)
            {
                Log.Error("발사체 데이터를 가져오지 못했습니다. {0}, Projectile:{1}",
                    DataHitmark.Name.ToLogString(),
                    DataHitmark.ProjectileName.ToLogString());
            }
        }

        #endregion Initialize

        #region Apply

        /// <summary>
        /// Base activation runs first, then chain info is reset before Apply so the launch starts
        /// from fresh chain state.
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            ResetChainProjectileInfo();
            Apply();
        }

        /// <summary>
        /// Returns false and spawns nothing when the hitmark has no projectile, when no motion
        /// resolves, or when a motion that needs a direction ends up with a zero vector; otherwise
        /// it launches and returns true.
        /// </summary>
        public override bool Apply()
        {
            if (CheckCorrectProjectile() == false)
            {
                return false;
            }

            base.Apply();

            // Chain entries are refreshed before targeting because MultipleTarget detection for
            // another-chain projectiles reads ChainProjectiles[0].
            UpdateChainProjectiles();
            // Facing must be known before detection, since the detect offset and the
            // forward/backward filter are mirrored by it.
            UpdateFacingRightAtLaunch();

            if (_projectileData.DetectType != DetectTypes.None)
            {
                // Clears old targets before detection so the new ranking fully replaces them.
                ClearTargets();
                SetTargetWithDetect();
            }
            else
            {
                SetTargetWithoutDetect();
            }

            // Motion depends on whether detection found a target, so it can only be resolved after
            // targeting.
            UpdateMotion();

            if (CheckMotionResult() == false)
            {
                return false;
            }

            // Only Raycast, LinearToTarget and ReturnToOwner compute a direction here; the other
            // motions keep the current _directionToTarget.
            UpdateDirectionWithMotion();

            if (CheckDirectionResult() == false)
            {
                return false;
            }

            // Shuffle and group pick happen just before launch so each Apply can use a different
            // layout.
            ShuffleReservedPositionGroup();
            LaunchProjectile();
            OnApply();

            return true;
        }

        /// <summary>
        /// Execute and Apply are the same path.
        /// </summary>
        public override bool Execute()
        {
            return Apply();
        }

        #endregion Apply

        /// <summary>
        /// After base release, projectiles flagged as linked to the owner are despawned along with
        /// this entity.
        /// </summary>
        public override void Release()
        {
            base.Release();

            DespawnRegisteredProjectile();
        }

        /// <summary>
        /// Called after each spawned projectile; refills the owner's ammo for this attack type only
        /// when the ammo system reports that a reload is allowed.
        /// </summary>
        private void Reload()
        {
            if (Owner != null)
            {
                if (Owner.ammoSystem != null)
                {
                    CharacterAttackTypes attackType = GetAttackType();
                    if (Owner.ammoSystem.TryReload(attackType))
                    {
                        Owner.ammoSystem.Reload(attackType);
                    }
                }
            }
        }

        #region Apply Validation

        /// <summary>
        /// Checks only the hitmark record and its projectile name, not whether _projectileData was
        /// loaded.
        /// </summary>
        private bool CheckCorrectProjectile()
        {
            if (DataHitmark == null)
            {
                Log.Error("히트마크 데이터를 불러올 수 없습니다. {0}", HitmarkName.ToLogString());
                return false;
            }

            if (DataHitmark.ProjectileName == ProjectileNames.None)
            {
                Log.Error("히트마크 데이터에 발사체가 설정되어있지 않습니다. {0}", HitmarkName.ToLogString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The listed motions either aim on their own or need no direction, so they pass; any other
        /// motion, including Raycast and LinearToTarget, fails when the direction is still zero.
        /// </summary>
        private bool CheckDirectionResult()
        {
            switch (_motionType)
            {
                case ProjectileMotionTypes.Linear:
                case ProjectileMotionTypes.LinearCardinalToTarget:
                case ProjectileMotionTypes.DetectLinearToTarget:
                case ProjectileMotionTypes.Physics:
                case ProjectileMotionTypes.Homing:
                case ProjectileMotionTypes.HomingLinear:
                case ProjectileMotionTypes.DetectHoming:
                case ProjectileMotionTypes.OnTheSpot:
                case ProjectileMotionTypes.OnTheGround:
                case ProjectileMotionTypes.OnTheTarget:
                case ProjectileMotionTypes.OnTheTargetGround:
                case ProjectileMotionTypes.ReturnToOwner:
                    break;
                default:
                    // A zero vector here means the direction step found no usable target, for
                    // example every target outside the detect angle.
                    if (VectorEx.IsZero(_directionToTarget))
                    {
                        Log.Error("발사체 방향이 설정되지 않았습니다. {0}", _projectileData.Name.ToLogString());
                        return false;
                    }
                    break;
            }

            return true;
        }

        #endregion Apply Validation

        #region ChainProjectile

        /// <summary>
        /// One chain entry per projectile the launch can produce; for example Times 2 + 1 extra and
        /// CountAtTime 3 + 0 gives 3 * 3 = 9 entries. Another-chain data gets exactly 1, and data
        /// that is neither gets none.
        /// </summary>
        protected void ResizeChainProjectiles()
        {
            ChainProjectiles.Clear();

            int totalCount = 0;
            if (_projectileData.IsFirstChain)
            {
                int times = _projectileData.Times + additionalTimes;
                int countAtTime = _projectileData.CountAtTime + additionalCountAtTime;
                totalCount = times * countAtTime;
            }
            else if (_projectileData.IsAnotherChain)
            {
                totalCount = 1;     // 연쇄 발동은 최대 1로 고정.
            }

            // 생성된 발사체 개수만큼 연결 발사체를 준비해줌
            for (int i = 0; i < totalCount; i++)
            {
                // Entry index matches the spawn index later passed to AddChainProjectileInfo,
                // which links projectile i to entry i.
                var chainProjectile = new XChainProjectile();
                chainProjectile.SetIndex(i);        // 연결된 발사체의 인덱스
                chainProjectile.SetOwner(Owner);
                chainProjectile.SetAttackEntity(this);
                ChainProjectiles.Add(chainProjectile);
            }
        }

        /// <summary>
        /// Only first-chain data re-initializes its entries on each Apply with the register target
        /// type and chain count; another-chain entries are left as built.
        /// </summary>
        private void UpdateChainProjectiles()
        {
            if (_projectileData == null)
            {
                return;
            }

            if (!_projectileData.IsFirstChain)
            {
                return;
            }

            for (int i = 0; i < ChainProjectiles.Count; i++)
            {
                ChainProjectiles[i].SetOwner(Owner);
                ChainProjectiles[i].SetAttackEntity(this);
                ChainProjectiles[i].Initialize(_projectileData.RegisterTargetType, _projectileData.ChainCount);
            }
        }

        /// <summary>
        /// Links a projectile to its chain entry both ways; when the index is past the list end,
        /// for example data with no chain, the projectile stays unlinked.
        /// </summary>
        private void AddChainProjectileInfo(Projectile projectile, int index)
        {
            if (ChainProjectiles.Count > 0 && ChainProjectiles.Count > index)
            {
                ChainProjectiles[index].AddProjectile(projectile);
                projectile.SetChainProjectileInfo(ChainProjectiles[index]);
            }
        }

        #endregion ChainProjectile

        /// <summary>
        /// Level drives the AddTimes and AddCountAtTime arrays, so both extras are recomputed after
        /// the base level changes.
        /// </summary>
        public override void SetLevel(int level)
        {
            base.SetLevel(level);
            SetAddtionalTimes();
            SetAddtionalCountAtTime();
        }

        #region Target

        /// <summary>
        /// Builds the ranked candidate list, then copies candidates into the targets according to
        /// HomingTarget; with no candidates the targets stay empty, which later makes UpdateMotion
        /// choose MotionType2.
        /// </summary>
        private void SetTargetWithDetect()
        {
            _targetCandidates.Clear();
            SetTargetCandidatesInArea();
            if (_targetCandidates.Count == 0)
            {
                return;
            }

            TargetSelections targetSelection = _projectileData.HomingTarget;
            switch (targetSelection)
            {
                case TargetSelections.SingleTarget:
                    {
                        // 하나만 지정
                        AddTarget(_targetCandidates[0]);
                    }
                    break;
                case TargetSelections.MultipleTarget:
                    {
                        // 연쇄 발동이 아닌 경우에만, 우선순위에 따라 다수 지정 
                        for (int i = 0; i < _targetCandidates.Count; i++)
                        {
                            // Another-chain projectiles skip targets the first chain entry already
                            // holds; for other data the first test is true and the chain list is
                            // never indexed.
                            if (!_projectileData.IsAnotherChain || !ChainProjectiles[0].ContainsTarget(_targetCandidates[i]))
                            {
                                AddTarget(_targetCandidates[i]);
                            }
                        }
                    }

                    break;
                case TargetSelections.PriorityMultipleTarget:
                    {
                        // 연쇄 발동에 상관없이, 우선순이에 따라 다수 지정
                        for (int i = 0; i < _targetCandidates.Count; i++)
                        {
                            AddTarget(_targetCandidates[i]);
                        }
                    }
                    break;
                // Any other selection leaves the targets empty and only logs.
                default:
                    Log.Error("Homing Target Type is {0}. Failed to set target vital. {1}", _projectileData.HomingTarget, _projectileData.Name.ToLogString());
                    break;
            }
        }

        /// <summary>
        /// Without detection the target comes from the owner: the owner's own vital when returning
        /// to the owner, otherwise the owner's current target, otherwise this entity's own
        /// TargetVital. With no Owner nothing is added.
        /// </summary>
        private void SetTargetWithoutDetect()
        {
            if (Owner != null)
            {
                if (_projectileData.MotionType == ProjectileMotionTypes.ReturnToOwner)
                {
                    AddTarget(Owner.MyVital);
                }
                else if (Owner.TargetVital != null)
                {
                    // 타겟 탐지 없음. 사용자의 타겟을 사용함.
                    AddTarget(Owner.TargetVital);
                }
                else
                {
                    // 타겟 지정이 불가능하면 수동 타겟이 있는지 확인 후 사용
                    if (TargetVital != null)
                    {
                        AddTarget(TargetVital);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers characters in the configured area, keeps those on the required side, drops the
        /// attacker when asked, then ranks them. An area type that is neither Box nor Circle yields
        /// no candidates.
        /// </summary>
        private void SetTargetCandidatesInArea()
        {
            Vector3 detectPosition = CalculateDetectPosition();

            // 타겟 탐지
            Character[] detectedCharacters = null;
            if (_projectileData.DetectAreaType == DetectAreaTypes.Box)
            {
                detectedCharacters = GetDetectCharactersInBox(detectPosition);
            }
            else if (_projectileData.DetectAreaType == DetectAreaTypes.Circle)
            {
                detectedCharacters = GetDetectCharactersInCircle(detectPosition);
            }

            RemoveUnfaceTargetInTargetCandidates(detectedCharacters);
            RemoveSelfInTargetCandidates();
            SortTargetCandidates(detectPosition);
        }

        /// <summary>
        /// The horizontal offset is mirrored for left facing; for example offset (3, 0.5) facing
        /// left gives position + (-3, 0.5). A zero offset uses the entity position.
        /// </summary>
        private Vector3 CalculateDetectPosition()
        {
            if (_projectileData.DetectAreaOffset.IsZero() == false)
            {
                if (_facingRightAtLaunch)
                {
                    return position + new Vector3(_projectileData.DetectAreaOffset.x, _projectileData.DetectAreaOffset.y);
                }
                else
                {
                    return position + new Vector3(-_projectileData.DetectAreaOffset.x, _projectileData.DetectAreaOffset.y);
                }
            }
            else
            {
                return position;
            }
        }

        /// <summary>
        /// Missing settings are only logged; the lookup still runs with whatever values the data
        /// holds.
        /// </summary>
        private Character[] GetDetectCharactersInBox(Vector3 detectPosition)
        {
            if (string.IsNullOrEmpty(_projectileData.DetectCharacter_))
            {
                Log.Error("{0}의 Detect Character가 설정되어있지 않다.", _projectileData.Name.ToLogString());
            }

            if (_projectileData.DetectBoxSize.IsZero())
            {
                Log.Error("{0}의 탐지 영역 크기가 0이다.", _projectileData.Name.ToLogString());
            }

            return CharacterManager.Instance.FindInArea(detectPosition, _projectileData.DetectBoxSize, _projectileData.DetectCharacter);
        }

        /// <summary>
        /// Circle detection searches the ring between DetectMinDistance and DetectDistance around
        /// the detect position.
        /// </summary>
        private Character[] GetDetectCharactersInCircle(Vector3 detectPosition)
        {
            if (string.IsNullOrEmpty(_projectileData.DetectCharacter_))
            {
                Log.Error("{0}의 Detect Character가 설정되어있지 않다.", _projectileData.Name.ToLogString());
            }

            if (Mathf.Approximately(0f, _projectileData.DetectDistance))
            {
                Log.Error("{0}의 탐지 영역 반지름이 0이다.", _projectileData.Name.ToLogString());
            }

            return CharacterManager.Instance.FindInArea(detectPosition, _projectileData.DetectMinDistance, _projectileData.DetectDistance, _projectileData.DetectCharacter);
        }

        /// <summary>
        /// Despite the name, this is where candidates are first added: Forward keeps characters on
        /// the facing side, Backward keeps the others, and any other detect type keeps all of them.
        /// </summary>
        private void RemoveUnfaceTargetInTargetCandidates(Character[] detectedCharacters)
        {
            if (detectedCharacters == null)
            {
                return;
            }

            for (int i = 0; i < detectedCharacters.Length; i++)
            {
                if (_projectileData.DetectType == DetectTypes.Forward)
                {
                    if (CheckDetectFace(detectedCharacters[i].MyVital.position.x))
                    {
                        _targetCandidates.Add(detectedCharacters[i].MyVital);
                    }
                }
                else if (_projectileData.DetectType == DetectTypes.Backward)
                {
                    if (!CheckDetectFace(detectedCharacters[i].MyVital.position.x))
                    {
                        _targetCandidates.Add(detectedCharacters[i].MyVital);
                    }
                }
                else
                {
                    _targetCandidates.Add(detectedCharacters[i].MyVital);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list without the attacker. Characters are matched by Owner.Name, so any
        /// candidate whose owner shares the attacker's name is dropped, as is any candidate with no
        /// owner.
        /// </summary>
        private void RemoveSelfInTargetCandidates()
        {
            if (!_projectileData.IgnoreDetectSelf)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            // 공격자 제외하기
            List<Vital> candidates = CollectionGenericEx<Vital>.Clone(_targetCandidates);
            _targetCandidates.Clear();
            for (int i = 0; i < candidates.Count; i++)
            {
                if (candidates[i].Owner == null)
                {
                    continue;
                }

                if (candidates[i].Owner.Name == Owner.Name)
                {
                    continue;
                }

                _targetCandidates.Add(candidates[i]);
            }
        }

        /// <summary>
        /// Priorities other than the three listed leave candidates in the order the area search
        /// returned them.
        /// </summary>
        private void SortTargetCandidates(Vector3 detectPosition)
        {
            switch (_projectileData.DetectPriority)
            {
                case DetectPriorityTypes.Distance:
                    {
                        _targetCandidates.SortByDistance(detectPosition);
                    }
                    break;
                case DetectPriorityTypes.CharacterType:
                    {
                        _targetCandidates.SortMonsterByCharacterType();
                    }
                    break;
                case DetectPriorityTypes.RemainingVital:
                    {
                        _targetCandidates.SortMonsterByRemainingHealth();
                    }
                    break;
            }
        }

        /// <summary>
        /// Compares x only against the owner, not the entity. Example: facing right, owner x 5,
        /// target x 3 gives false. A target at exactly the owner's x counts as faced either way,
        /// and with no Owner every target counts as faced.
        /// </summary>
        private bool CheckDetectFace(float targetPositionX)
        {
            if (Owner == null)
            {
                return true;
            }

            if (_facingRightAtLaunch && Owner.position.x > targetPositionX)
            {
                return false;
            }

            if (!_facingRightAtLaunch && Owner.position.x < targetPositionX)
            {
                return false;
            }

            return true;
        }

        #endregion Target

        #region Motion 

        /// <summary>
        /// With detection enabled, MotionType is the motion used when a target was found and
        /// MotionType2 is the fallback without one; without detection MotionType is always used.
        /// </summary>
        private void UpdateMotion()
        {
            if (_projectileData.DetectType != DetectTypes.None)
            {
                if (TargetVital != null)
                {
                    _motionType = _projectileData.MotionType;
                }
                else
                {
                    _motionType = _projectileData.MotionType2;
                }
            }
            else
            {
                _motionType = _projectileData.MotionType;
            }
        }

        /// <summary>
        /// ProjectileMotionTypes.None, which a data record may hold as its fallback, cancels the
        /// launch.
        /// </summary>
        private bool CheckMotionResult()
        {
            switch (_motionType)
            {
                case ProjectileMotionTypes.None:
                    return false;
            }

            return true;
        }

        #endregion Motion

        #region Direction

        /// <summary>
        /// Motions not listed here keep the direction already in _directionToTarget.
        /// </summary>
        private void UpdateDirectionWithMotion()
        {

            switch (_motionType)
            {
                case ProjectileMotionTypes.Raycast:
                    UpdateDirectionWithRaycastMotion();
                    break;
                case ProjectileMotionTypes.LinearToTarget:
                    UpdateDirectionWithLinearToTargetMotion();
                    break;
                case ProjectileMotionTypes.ReturnToOwner:
                    UpdateDirectionWithReturnToOwnerMotion();
                    break;
            }
        }

        /// <summary>
        /// Starts from zero so a target outside the allowed cone leaves no direction and Apply then
        /// fails in CheckDirectionResult.
        /// </summary>
        private void UpdateDirectionWithRaycastMotion()
        {
            SetDirectionToTarget(Vector3.zero);
            if (TargetVital == null)
            {
                return;
            }

            Vector3 target = TargetVital.position;
            float degree = 0f;
            // A detect angle of 0 means no cone restriction: aim straight at the target.
            if (Mathf.Approximately(0f, _projectileData.DetectAngle))
            {
                SetDirectionToTarget(target - position);
                return;
            }

            degree = AngleEx.ToAngle(position, target);
            // Facing right, the target passes when its angle from this position is within
            // DetectAngle of 0 degrees; for example -20 with DetectAngle 30 passes.
            if (_facingRightAtLaunch)
            {
                if (Mathf.Abs(degree) < _projectileData.DetectAngle)
                {
                    SetDirectionToTarget(target - position);
                    return;
                }
            }
            else
            {
                // Negative angles are moved into the 0..360 range so the left-facing cone can be
                // measured around 180; for example -170 becomes 190, which is 10 away from 180.
                if (degree < 0f)
                {
                    degree += 360f;
                }

                if (Mathf.Abs(180 - degree) < _projectileData.DetectAngle)
                {
                    SetDirectionToTarget(target - position);
                    return;
                }
            }
        }

        /// <summary>
        /// Takes the first target in TargetVitals order that lies inside the cone. A target outside
        /// it falls back to a plain right or left direction only when MotionType2 is Linear;
        /// otherwise the loop tries the next target.
        /// </summary>
        private void UpdateDirectionWithLinearToTargetMotion()
        {
            SetDirectionToTarget(Vector3.zero);
            Vector3 target;
            float degree = 0f;
            for (int i = 0; i < TargetVitals.Count; i++)
            {
                target = TargetVitals[i].position;
                if (_projectileData.DetectAngle.IsZero())
                {
                    SetDirectionToTarget(target - position);
                    break;
                }

                degree = AngleEx.ToAngle(position, target);
                if (_facingRightAtLaunch)
                {
                    if (Mathf.Abs(degree) < _projectileData.DetectAngle)
                    {
                        SetDirectionToTarget(target - position);
                        break;
                    }
                    else
                    {
                        if (_projectileData.MotionType2 == ProjectileMotionTypes.Linear)
                        {
                            SetDirectionToTarget(Vector3.right);
                            break;
                        }
                    }
                }
                else
                {
                    if (degree < 0f)
                    {
                        degree += 360f;
                    }

                    if (Mathf.Abs(180 - degree) < _projectileData.DetectAngle)
                    {
                        SetDirectionToTarget(target - position);
                        return;
                    }
                    else
                    {
                        if (_projectileData.MotionType2 == ProjectileMotionTypes.Linear)
                        {
                            SetDirectionToTarget(Vector3.left);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aims from the entity toward the owner's current position; with no Owner the previous
        /// direction is kept.
        /// </summary>
        private void UpdateDirectionWithReturnToOwnerMotion()
        {
            if (Owner != null)
            {
                SetDirectionToTarget(Owner.position - position);
            }
        }

        #endregion Direction

        #region Launch Pattern

        /// <summary>
        /// Log text is restarted per launch, so the facing line written during Apply is discarded
        /// and facing is resolved and logged again here. A launch type other than the three listed
        /// spawns nothing.
        /// </summary>
        private void LaunchProjectile()
        {
            _stringBuilder.Clear();
            _stringBuilder.AppendLine(string.Format("#발사체를 생성합니다. Hitmark:{0}, Projectile:{1}",
                HitmarkName.ToLogString(),
                _projectileData.Name.ToLogString()));

            UpdateFacingRightAtLaunch();
            if (_projectileData.LaunchType == ProjectileLaunchTypes.Single)
            {
                SpawnSingleProjectile();
            }
            else if (_projectileData.LaunchType == ProjectileLaunchTypes.Continuous)
            {
                StartSpawnContinuousProjectiles();
            }
            else if (_projectileData.LaunchType == ProjectileLaunchTypes.BuckShot)
            {
                SpawnBuckshotProjectile();
            }
        }

        /// <summary>
        /// 사용자의 방향 값을 적용한다.
        /// 이 정보를 사용해서 발사체의 방향 값을 수정하거나 확인한다.
        /// </summary>
        private void UpdateFacingRightAtLaunch()
        {
            if (Owner != null)
            {
                // 발사체를 사용하는 대상의 좌우 방향을 따름
                _facingRightAtLaunch = Owner.FacingRight;
                _stringBuilder.AppendLine(string.Format("발사 시작시 발사체의 좌우방향을 설정합니다. 사용자의 방향을 따릅니다. Owner: {0}, FacingRightAtLaunch: {1}",
                    Owner.Name.ToLogString(),
                    _facingRightAtLaunch.ToBoolString()));
            }
            else
            {
                _facingRightAtLaunch = (lossyScale.x > 0);
                _stringBuilder.AppendLine(string.Format("발사 시작시 발사체의 좌우방향을 설정합니다. 발사체의 방향을 따릅니다. FacingRightAtLaunch: {0}",
                    _facingRightAtLaunch.ToBoolString()));
            }
        }

        /// <summary>
        /// Per-projectile facing override. A group using reserved scale takes the sign of the scale
        /// x at this index; otherwise another-chain data copies the facing of the first projectile
        /// in the first chain entry. The result persists for later projectiles in the same launch.
        /// </summary>
        private void UpdateFacingRightOnSpawn(int index)
        {
            if (m_reservedPositionGroup != null && m_reservedPositionGroup.UseReservedScale)
            {
                // 포지션 그룹에 설정된 방향 값이 있다면 사용함.
                _facingRightAtLaunch = m_reservedPositionGroup.GetScale(index).x > 0f;
                _stringBuilder.Append("발사체 생성시 발사체의 좌우방향을 설정합니다. 포지션 그룹에 설정된 스케일값을 가져옵니다.");
                _stringBuilder.AppendFormat(" FacingRightAtLaunch: {0}, Index: {1}", _facingRightAtLaunch.ToBoolString(), index.ToSelectString());
                _stringBuilder.AppendLine();
            }
            else
            {
                // 연결 발사체가 유지 중이라면 그 발사체의 좌우방향을 따라간다.
                if (_projectileData.IsAnotherChain)
                {
                    if (ChainProjectiles.Count > 0)
                    {
                        if (ChainProjectiles[0].Projectiles.Count > 0)
                        {
                            _facingRightAtLaunch = ChainProjectiles[0].Projectiles[0].FacingRightAtLaunch;
                            Projectile projectile = ChainProjectiles[0].Projectiles[0];
                            _stringBuilder.AppendLine(string.Format("발사체 생성시 발사체의 좌우방향을 설정합니다. 연결된 발사체의 방향을 따릅니다."));
                            _stringBuilder.AppendFormat(" Chain Projectile: {0}", projectile.Name.ToLogString());
                            _stringBuilder.AppendFormat(",  FacingRightAtLaunch: {0}", _facingRightAtLaunch.ToBoolString());
                            _stringBuilder.AppendLine();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When groups exist, all are shuffled and, in pick-on-launch mode, the first picked group
        /// becomes current; the current group is then shuffled either way.
        /// </summary>
        private void ShuffleReservedPositionGroup()
        {
            if (m_reservedPositionGroups != null)
            {
                m_reservedPositionGroups.ShuffleAll();

                if (m_reservedPositionGroups.UsePickOnLaunch)
                {
                    m_reservedPositionGroup = m_reservedPositionGroups.GetPickedGroup(0);
                }
            }

            if (m_reservedPositionGroup != null)
            {
                m_reservedPositionGroup.Shuffle();
            }
        }

        #endregion Launch Pattern

        #region Spawn Pattern

        /// <summary>
        /// Uses index 0 and a total of 1 for all checks; spawn positions are computed after the
        /// spawn and before OnSpawnProjectile reads them.
        /// </summary>
        private void SpawnSingleProjectile()
        {
            if (!TrySpawnProjectile(0, 1))
            {
                return;
            }

            UpdateFacingRightOnSpawn(0);
            Projectile projectile = SpawnProjectile(0);
            if (projectile != null)
            {
                SetSpawnPositions(1);
                OnSpawnProjectile(projectile, 0, 0, 1);
            }
        }

        /// <summary>
        /// Runs through StartXCoroutine so volleys are spread over time by the data's Interval.
        /// </summary>
        private void StartSpawnContinuousProjectiles()
        {
            StartXCoroutine(ProcessSpawnProjectiles(_projectileData.Interval));
        }

        /// <summary>
        /// Fires totalTimes volleys of totalCountAtTimes projectiles with a running index across
        /// volleys. Example: Times 3 + 1 and CountAtTime 2 gives 4 volleys, totalCount 8 and
        /// indices 0 to 7, with a wait after every volley including the last.
        /// </summary>
        private IEnumerator ProcessSpawnProjectiles(float interval)
        {
            // One WaitForSeconds is created and reused for all volleys.
            var wait = new WaitForSeconds(interval);
            int totalTimes = _projectileData.Times + additionalTimes;       // 전체 발사횟수
            int totalCountAtTimes = _projectileData.CountAtTime + additionalCountAtTime;        // 전체 산탄 개수
            int totalCount = totalTimes * totalCountAtTimes;
            int totalIndex = 0;

            _stringBuilder.AppendLine(string.Format("기본 연사수:{0}, 추가 연사수:{1}  총 연사수:{2}",
                _projectileData.Times, additionalTimes, totalTimes));
            _stringBuilder.AppendLine(string.Format("기본 산탄수:{0}, 추가 산탄수:{1}  총 산탄수:{2}",
                _projectileData.CountAtTime, additionalCountAtTime, totalCountAtTimes));
            for (int i = 0; i < totalTimes; i++)
            {
                // 봄위치가 그룹에 의해 결정되는 경우
                if (m_reservedPositionGroups != null)
                {
                    // In pick-on-fire mode each volley gets its own group and fresh positions;
                    // otherwise the positions from earlier launches stay in m_reservedPositions.
                    if (m_reservedPositionGroups.UsePickOnFire)
                    {
                        m_reservedPositionGroup = m_reservedPositionGroups.GetPickedGroup(i);
                        m_reservedPositionGroup.Shuffle();

                        // 한번에 생성되는 그룹위치 계산
                        SetSpawnPositions(totalCountAtTimes);
                    }
                }

                for (int j = 0; j < totalCountAtTimes; j++)
                {
                    // When the check fails the slot is skipped but the index still advances, so
                    // later projectiles keep their position, target and chain slots.
                    if (TrySpawnProjectile(totalIndex, totalCount))
                    {
                        Projectile projectile = SpawnProjectile(totalIndex);
                        if (projectile == null)
                        {
                            continue;
                        }
                        UpdateFacingRightOnSpawn(totalIndex);
                        OnSpawnProjectile(projectile, totalIndex, i, totalCountAtTimes);
                        // The projectile is fully set up first; when its own spawn conditions fail
                        // it is despawned straight away.
                        if (!projectile.CheckSpawnConditions())
                        {
                            projectile.Despawn();
                        }
                    }

                    totalIndex++;
                }

                yield return wait;

                // Death is checked after each wait, so the remaining volleys stop once the owner
                // dies, whatever CanAttackWhileDead says.
                if (TryDespawnWhenOwnerDied())
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Fires all pellets at once with indices 0 to count-1; a count of exactly 1 goes through
        /// the single path instead.
        /// </summary>
        private void SpawnBuckshotProjectile()
        {
            int totalCountAtTimes = _projectileData.CountAtTime + additionalCountAtTime;        // 전체 산탄 개수
            if (totalCountAtTimes == 1)
            {
                SpawnSingleProjectile();
                return;
            }

            _stringBuilder.AppendLine(string.Format("기본 산탄수:{0}, 추가 산탄수:{1}  총 산탄수:{2}",
                _projectileData.CountAtTime, additionalCountAtTime, totalCountAtTimes));

            if (m_reservedPositionGroup != null)
            {
                // Rewinds the group cursor so the positions for this shot start from the group's
                // first point.
                m_reservedPositionGroup.ResetCurrentIndex();
            }
            SetSpawnPositions(totalCountAtTimes);
            for (int i = 0; i < totalCountAtTimes; i++)
            {
                if (TrySpawnProjectile(i, totalCountAtTimes))
                {
                    Projectile projectile = SpawnProjectile(i);
                    UpdateFacingRightOnSpawn(i);
                    OnSpawnProjectile(projectile, i, 0, totalCountAtTimes);
                }
            }
        }

        /// <summary>
        /// Setup order matters: facing and position first, then homing target, then the cardinal
        /// and angle steps that write _directionToTarget, and finally the motion that reads it. A
        /// null projectile is ignored.
        /// </summary>
        private void OnSpawnProjectile(Projectile projectile, int index, int times, int totalCountAtTimes)
        {
            if (projectile == null)
            {
                return;
            }

            projectile.SetFacingRightAtLaunch(_facingRightAtLaunch);
            projectile.SetRotation(transform.rotation);
            SpawnedProjectileSetPosition(projectile, index, totalCountAtTimes);
            SpawnedProjectileSetHomingTarget(projectile, index);
            SpawnedProjectileSetDirectionIfLinearCarinalToTarget();
            SpawnedProjectileDirectionSetAngle(projectile, index, totalCountAtTimes);
            SpawnedProjectileSetMotion(projectile, index);
            projectile.SpawnSpawnFX(_facingRightAtLaunch);
            projectile.StartAttackOnSpawn();

            GlobalEvent<Projectile>.Send(GlobalEventType.PROJECTILE_SPAWNED, projectile);
        }

        #endregion Spawn Pattern

        #region Spawn

        /// <summary>
        /// Gatekeeper for one projectile: needs a prefab name, a living owner unless the hitmark
        /// allows dead attacks, a non-zero direction for motions not in the exempt list, a target
        /// for this index under MultipleTarget, and ammo when the hitmark uses it.
        /// </summary>
        public bool TrySpawnProjectile(int index, int totalCount)
        {
            if (string.IsNullOrEmpty(_projectileData.PrefabName))
            {
                return false;
            }

            if (Owner != null)
            {
                // 소유자가 사망하고 사망상태에서 공격을 허용하지 않으면 스폰 되지 않는다.
                if (Owner.MyVital != null)
                {
                    if (Owner.MyVital.CheckDied() && !DataHitmark.CanAttackWhileDead)
                    {
                        return false;
                    }
                }
            }

            switch (_motionType)
            {
                case ProjectileMotionTypes.Linear:
                case ProjectileMotionTypes.LinearCardinalToTarget:
                case ProjectileMotionTypes.DetectLinearToTarget:
                case ProjectileMotionTypes.Physics:
                case ProjectileMotionTypes.Homing:
                case ProjectileMotionTypes.HomingLinear:
                case ProjectileMotionTypes.DetectHoming:
                case ProjectileMotionTypes.OnTheSpot:
                case ProjectileMotionTypes.OnTheGround:
                case ProjectileMotionTypes.OnTheTarget:
                case ProjectileMotionTypes.OnTheTargetGround:
                case ProjectileMotionTypes.ReturnToOwner:
                    break;
                default:
                    // The direction is per index, so under MultipleTarget each projectile checks
                    // its own target rather than the shared field.
                    if (GetDirectionToTarget(index).IsZero())
                    {
                        return false;
                    }
                    break;
            }

            if (_projectileData.HomingTarget == TargetSelections.MultipleTarget)
            {
                // With fewer targets than projectiles, MultipleTarget skips the extra slots; for
                // example 2 targets and 5 projectiles spawn only indices 0 and 1.
                if (TargetVitals.Count <= index)
                {
                    return false;
                }
            }

            // 탄약을 소모하는 공격인 경우, 충전 후 발사 가능하면 발사한다.
            if (Owner != null && Owner.ammoSystem != null)
            {
                // Ammo is spent here, before the prefab is spawned, so a later spawn failure still
                // uses up the round.
                if (DataHitmark.UseAmmo)
                {
                    CharacterAttackTypes attackType = GetAttackType();
                    if (Owner.ammoSystem.TryUseFireWithAmmo(attackType))
                    {
                        Owner.ammoSystem.UseAmmo(attackType);
                        Owner.ammoSystem.SetCountUCAmmo(attackType);
                    }
                    else
                    {
                        // 사격 실패
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the prefab at the entity position and copies attack state onto it. Chain info is
        /// attached before projectile.Initialize, while the damage index is set after it; trace and
        /// owner-link registration and an ammo reload attempt follow.
        /// </summary>
        public Projectile SpawnProjectile(int index)
        {
            Projectile projectile = ResourcesManager.SpawnPrefab<Projectile>(GetCoreProjectileName(), position);
            if (projectile == null)
            {
                return null;
            }

            SpawnAttackVFX(position);
            PlayAttackSFX();

            projectile.Name = DataHitmark.ProjectileName;
            projectile.SetOwner(Owner);
            projectile.SetAnotherCount(_anotherCount);
            projectile.SetChargeRate(ChargeRate);
            projectile.SetGrade(Grade);
            projectile.SetLevel(Level);
            projectile.SetMotionType(_motionType);
            projectile.RefreshCoreMaterial();

            AddChainProjectileInfo(projectile, index);
            projectile.Initialize();
            projectile.SetDamageIndex(DamageIndex);

            RegisterProjectileInTrace(projectile);
            RegisterSpawnedProjectile(projectile);

            Reload();
            return projectile;
        }

        /// <summary>
        /// Picks the prefab variant. BlockEnchantCore wins, then an explicit DamageCore; any linked
        /// gear, stack or trait keeps the plain prefab; a player owner uses the core for its attack
        /// method; every other owner gets the plain prefab.
        /// </summary>
        private string GetCoreProjectileName()
        {
            if (DataHitmark.BlockEnchantCore)
            {
                return _projectileData.PrefabName;
            }

            if (DataHitmark.DamageCore != CoreTypes.None)
            {
                return _projectileData.GetPrefabNameWithCoreType(DataHitmark.DamageCore);
            }

            if (DataHitmark.LinkedGear != GearNames.None)
            {
                return _projectileData.PrefabName;
            }
            if (DataHitmark.LinkedStack != StackNames.None)
            {
                return _projectileData.PrefabName;
            }
            if (DataHitmark.LinkedTrait != TraitNames.None)
            {
                return _projectileData.PrefabName;
            }

            if (Owner is PlayerCharacter)
            {
                CoreTypes coreType;
                // Weapon attacks look up the core under CoreAttackMethods.Weapon instead of the
                // specific attack method.
                if (AttackMethod.IsWeaponAttack())
                {
                    // 무기 공격은 각각의 무기 속성을 따르지 않고, 소유중인 Weapon 속성을 따른다.
                    coreType = GameApp.data.core.FindCoreType(CoreAttackMethods.Weapon);
                    return _projectileData.GetPrefabNameWithCoreType(coreType);
                }
                else
                {
                    coreType = GameApp.data.core.FindCoreType(AttackMethod);
                    return _projectileData.GetPrefabNameWithCoreType(coreType);
                }
            }
            return _projectileData.PrefabName;
        }

        /// <summary>
        /// Only reports whether the owner's vital is dead; the caller ends the coroutine, and
        /// nothing is despawned here.
        /// </summary>
        private bool TryDespawnWhenOwnerDied()
        {
            if (Owner != null && Owner.MyVital != null && Owner.MyVital.CheckDied())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parent mode attaches the projectile to this entity. Otherwise it picks a reserved or
        /// computed point, then applies group rules: group-local points are offsets from the
        /// entity, with x mirrored for left facing, for example (2, 1) becomes position + (-2, 1).
        /// </summary>
        private void SpawnedProjectileSetPosition(Projectile projectile, int index, int totalCountAtTimes)
        {
            if (_projectileData.SpawnOffset == ProjectileSpawnOffsets.Parent)
            {
                SetProjectileParent(projectile);
            }
            else
            {
                Vector3 spawnPosition = position;

                // 연속해서 발사하는 IndexInCountAtTime 속성 처리
                int positionIndex = index;
                if (m_reservedPositionGroup != null)
                {
                    if (m_reservedPositionGroup.UseIndexInCountAtTime)
                    {
                        // Wraps the running index into the current volley; for example index 5
                        // with 3 per volley uses position 2.
                        positionIndex = index % totalCountAtTimes;
                    }
                }

                if (m_reservedPositions.Count > positionIndex)
                {
                    spawnPosition = m_reservedPositions[positionIndex];
                }
                else
                {
                    spawnPosition = GetSpawnPosition(projectile, positionIndex);
                }

                if (m_reservedPositionGroup == null)
                {
                    // 포지션 그룹이 없다면 설정된 그대로 세팅
                    projectile.SetSpawnWorldPosition(spawnPosition);
                    return;
                }
                else
                {
                    // 포지션 그룹의 로컬 포지션 여부에 따라 좌우 방향을 다시 세팅해준다.
                    if (m_reservedPositionGroup.UseLocalPosition)
                    {
                        if (_facingRightAtLaunch)
                        {
                            projectile.SetSpawnWorldPosition(position + spawnPosition);
                        }
                        else
                        {
                            projectile.SetSpawnWorldPosition(position + new Vector3(-spawnPosition.x, spawnPosition.y));
                        }
                    }
                    else
                    {
                        projectile.SetSpawnWorldPosition(spawnPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Keyed on the data's MotionType rather than the resolved _motionType. Target-seeking
        /// motions receive a target by selection mode and otherwise have it cleared to null; other
        /// motions return without touching the homing target.
        /// </summary>
        private void SpawnedProjectileSetHomingTarget(Projectile projectile, int index)
        {
            switch (_projectileData.MotionType)
            {
                case ProjectileMotionTypes.LinearToTarget:
                case ProjectileMotionTypes.LinearCardinalToTarget:
                case ProjectileMotionTypes.DetectLinearToTarget:
                case ProjectileMotionTypes.Homing:
                case ProjectileMotionTypes.HomingLinear:
                case ProjectileMotionTypes.DetectHoming:
                case ProjectileMotionTypes.OnTheTarget:
                case ProjectileMotionTypes.OnTheTargetGround:
                    {
                        switch (_projectileData.HomingTarget)
                        {
                            case TargetSelections.SingleTarget:
                                {
                                    if (TargetVital != null)
                                    {
                                        projectile.SetHomingTarget(TargetVital);
                                        return;
                                    }
                                }
                                break;
                            case TargetSelections.MultipleTarget:
                                {
                                    if (TargetVitals.Count > 0 && TargetVitals.Count > index)
                                    {
                                        projectile.SetHomingTarget(TargetVitals[index]);
                                        return;
                                    }
                                }
                                break;
                            case TargetSelections.PriorityMultipleTarget:
                                {
                                    if (TargetVitals.Count > 0)
                                    {
                                        // Wraps around the ranked targets; for example 5
                                        // projectiles and 2 targets give index 4 the target at
                                        // position 0.
                                        Vital target = TargetVitals[index % TargetVitals.Count];
                                        projectile.SetHomingTarget(target);
                                        return;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    return;
            }

            projectile.SetHomingTarget(null);
        }

        /// <summary>
        /// Applies only to Linear motion and writes the direction into _directionToTarget.
        /// SpawnedProjectileSetMotion then uses it only when GetDirectionToTarget finds no target
        /// for the current selection mode.
        /// </summary>
        private void SpawnedProjectileDirectionSetAngle(Projectile projectile, int spawnIndex, int countAtTime)
        {
            if (projectile == null)
            {
                return;
            }

            if (_motionType != ProjectileMotionTypes.Linear)
            {
                return;
            }

            float additionalAngle = 0f;
            AngleApplications angleApplication = _projectileData.AngleApplication;
            switch (angleApplication)
            {
                case AngleApplications.Add:       // 열린 각도
                    // Opens a fan from the base angle; with AngleInterval 15, projectile 2 is
                    // turned by 30 degrees.
                    additionalAngle = _projectileData.AngleInterval * spawnIndex;
                    if (!_facingRightAtLaunch)
                    {
                        additionalAngle *= -1f;     // 반대일 때는 이게 없으면 음수임
                    }
                    break;

                case AngleApplications.Scatter:    // 총구의 확산 범위 (타원 각도)
                    // Subtracts one volley so the second volley of a continuous launch reuses the
                    // first volley's spread.
                    if (spawnIndex >= countAtTime)
                    {
                        spawnIndex -= countAtTime;
                    }

                    // Centers the spread on the base angle; with AngleInterval 10 and 3 per volley
                    // the offsets are -10, 0 and +10.
                    additionalAngle = _projectileData.AngleInterval * (spawnIndex - ((countAtTime - 1) * 0.5f));
                    if (!_facingRightAtLaunch)
                    {
                        additionalAngle *= -1f;     // 반대일 때는 이게 없으면 음수임
                    }
                    break;

                case AngleApplications.ScatterMax:    // 총구의 확산 범위 (x각도) (일정한 수치를 지정한 각도만큼 퍼트림)
                    if (spawnIndex >= countAtTime)
                    {
                        spawnIndex -= countAtTime;
                    }

                    // Splits MaxAngle evenly per projectile; MaxAngle 60 with 3 per volley gives
                    // steps of 20, so the offsets are -20, 0 and +20.
                    additionalAngle = (_projectileData.MaxAngle / countAtTime) * (spawnIndex - ((countAtTime - 1) * 0.5f));
                    if (!_facingRightAtLaunch)
                    {
                        additionalAngle *= -1f;     // 반대일 때는 이게 없으면 음수임
                    }
                    break;
                case AngleApplications.Random:
                    // Random offset within half of MaxAngle on each side; MaxAngle 40 gives a
                    // range of -20 to 20.
                    float maxAngle = Mathf.Abs(_projectileData.MaxAngle * 0.5f);
                    additionalAngle = RandomEx.Range(-maxAngle, maxAngle);
                    if (!_facingRightAtLaunch)
                    {
                        additionalAngle *= -1f;     // 반대일 때는 이게 없으면 음수임
                    }
                    break;
            }

            if (_facingRightAtLaunch)
            {
                SetDirectionToTarget(AngleEx.ToVector3(_projectileData.Angle + additionalAngle));
            }
            else
            {
                // Left facing mirrors the base angle about SymmetryAngle; for example
                // SymmetryAngle 180 and Angle 30 give a base of 150 before the negated offset is
                // added.
                SetDirectionToTarget(AngleEx.ToVector3(_projectileData.SymmetryAngle - _projectileData.Angle + additionalAngle));
            }
        }

        /// <summary>
        /// A normalized vector toward the target for this index under the data's selection mode;
        /// without a matching target it returns the shared _directionToTarget.
        /// </summary>
        private Vector3 GetDirectionToTarget(int index)
        {
            Vector3 direction;
            if (_projectileData.HomingTarget == TargetSelections.SingleTarget)
            {
                if (TargetVitals.Count > 0)
                {
                    // 진행 방향을 타겟팅
                    direction = TargetVitals[0].position - position;
                    direction.Normalize();
                    return direction;
                }
            }
            else if (_projectileData.HomingTarget == TargetSelections.MultipleTarget)
            {
                if (TargetVitals.Count > index)
                {
                    // 진행 방향을 타겟팅
                    direction = TargetVitals[index].position - position;
                    direction.Normalize();
                    return direction;
                }
            }
            else if (_projectileData.HomingTarget == TargetSelections.PriorityMultipleTarget)
            {
                if (TargetVitals.Count > 0)
                {
                    // 진행 방향을 타겟팅
                    direction = TargetVitals[index % TargetVitals.Count].position - position;
                    direction.Normalize();
                    return direction;
                }
            }

            return _directionToTarget;
        }

        private void SetDirectionToTarget(Vector3 direction)
        {
            _directionToTarget = direction;
        }

        /// <summary>
        /// Hands the resolved motion to the projectile. Linear and LinearToTarget fall back to the
        /// facing vector when the direction is zero, and Homing and HomingLinear use a linear
        /// motion when there is no TargetVital.
        /// </summary>
        private void SpawnedProjectileSetMotion(Projectile projectile, int index)
        {
            if (projectile == null)
            {
                return;
            }

            Vector3 direction = GetDirectionToTarget(index);
            switch (_motionType)
            {
                case ProjectileMotionTypes.Linear:
                    {
                        if (direction.IsZero())
                        {
                            direction = _facingRightAtLaunch.ToVector3();
                        }

                        projectile.SetLinearMotion(direction);
                    }
                    break;

                case ProjectileMotionTypes.LinearToTarget:
                    {
                        if (direction.IsZero())
                        {
                            direction = _facingRightAtLaunch.ToVector3();
                        }

                        projectile.SetLinearToTargetMotion(direction);
                    }
                    break;

                case ProjectileMotionTypes.Homing:
                    {
                        if (TargetVital != null)
                        {
                            projectile.SetHomingMotion();
                        }
                        else
                        {
                            projectile.SetLinearMotion(direction);
                        }
                    }
                    break;

                case ProjectileMotionTypes.LinearCardinalToTarget:
                    {
                        projectile.SetLinearCardinalToTargetMotion(direction);
                    }
                    break;

                case ProjectileMotionTypes.DetectLinearToTarget:
                    {
                        projectile.SetDetectLinearToTargetMotion();
                    }
                    break;

                case ProjectileMotionTypes.Physics:
                    {
                        projectile.SetPhysicsMotion(_facingRightAtLaunch);
                    }
                    break;

                case ProjectileMotionTypes.HomingLinear:
                    {
                        if (TargetVital != null)
                        {
                            projectile.SetHomingLinearMotion();
                        }
                        else
                        {
                            projectile.SetLinearMotion(direction);
                        }
                    }
                    break;

                case ProjectileMotionTypes.DetectHoming:
                    {
                        projectile.SetDetectHomingMotion();
                    }
                    break;

                case ProjectileMotionTypes.Raycast:
                    {
                        projectile.SetRaycastMotion(direction);
                    }
                    break;

                case ProjectileMotionTypes.OnTheSpot:
                    {
                        projectile.SetOnTheSpotMotion();
                    }
                    break;

                case ProjectileMotionTypes.OnTheGround:
                    {
                        projectile.SetOnTheGroundMotion();
                    }
                    break;

                case ProjectileMotionTypes.OnTheTarget:
                    {
                        projectile.SetOnTheTargetMotion();
                    }
                    break;

                case ProjectileMotionTypes.OnTheTargetGround:
                    {
                        projectile.SetOnTheTargetGroundMotion();
                    }
                    break;

                case ProjectileMotionTypes.ReturnToOwner:
                    {
                        projectile.SetReturnToOwner();
                    }
                    break;

                default:
                    Log.Error("발사체의 모션을 설정할 수 없습니다. {0}, {1}", projectile.Name.ToLogString(), _motionType);
                    break;
            }

            // Called after every motion case, including the error default.
            projectile.StopMoveInDelayTime();
        }

        /// <summary>
        /// Cardinal motion aims along the current group's Direction; without a group only an error
        /// is logged and the previous direction stays.
        /// </summary>
        private void SpawnedProjectileSetDirectionIfLinearCarinalToTarget()
        {
            if (_motionType != ProjectileMotionTypes.LinearCardinalToTarget)
            {
                return;
            }

            if (m_reservedPositionGroup == null)
            {
                Log.Error("발사체의 지정된 포지션 그룹이 없다. {0}, {1}",
                    HitmarkName.ToLogString(),
                    _projectileData.Name.ToLogString());
                return;
            }

            if (m_reservedPositionGroup.Direction == Directions.Up)
            {
                SetDirectionToTarget(Vector3.up);
            }
            else if (m_reservedPositionGroup.Direction == Directions.Down)
            {
                SetDirectionToTarget(Vector3.down);
            }
            else if (m_reservedPositionGroup.Direction == Directions.Left)
            {
                SetDirectionToTarget(Vector3.left);
            }
            else if (m_reservedPositionGroup.Direction == Directions.Right)
            {
                SetDirectionToTarget(Vector3.right);
            }

            _stringBuilder.AppendLine(string.Format("포지션 그룹에 설정된 방향으로 발사체의 방향을 설정합니다. Direction: {0}({1})",
                m_reservedPositionGroup.Direction, _directionToTarget));
        }

        /// <summary>
        /// Rebuilds the reserved list from empty for one volley of countAtTime projectiles; offset
        /// modes other than the four listed add nothing, so the spawn falls back to
        /// GetSpawnPosition.
        /// </summary>
        private void SetSpawnPositions(int countAtTime)
        {
            m_reservedPositions.Clear();
            for (int i = 0; i < countAtTime; i++)
            {
                if (SpawnOffset == ProjectileSpawnOffsets.IntervalPoints)
                {
                    SetSpawnPositionWithIntervalPoints(countAtTime);
                }
                else if (SpawnOffset == ProjectileSpawnOffsets.Reserved)
                {
                    SetSpawnPositionReserved(i);
                }
                else if (SpawnOffset == ProjectileSpawnOffsets.ReservedCircular)
                {
                    SetSpawnPositionReservedCircular(i);
                }
                else if (SpawnOffset == ProjectileSpawnOffsets.ReservedRandom)
                {
                    SetSpawnPositionReservedRandom();
                }
            }
        }

        /// <summary>
        /// Lays points out horizontally from the entity, using a negative interval when facing
        /// left; a non-positive PointsInterval adds only the entity position.
        /// </summary>
        private void SetSpawnPositionWithIntervalPoints(int count)
        {
            if (_projectileData.PointsInterval > 0f)
            {
                float interval = _projectileData.PointsInterval;
                Vector3[] reservedPositions;
                if (!_facingRightAtLaunch)
                {
                    reservedPositions = AlignmentEx.GetHorizontalPositions(position, _projectileData.PointAlignments, -interval, count);
                }
                else
                {
                    reservedPositions = AlignmentEx.GetHorizontalPositions(position, _projectileData.PointAlignments, interval, count);
                }
                m_reservedPositions.AddRange(reservedPositions);
            }
            else
            {
                m_reservedPositions.Add(position);
            }
        }

        private void SetSpawnPositionReserved(int index)
        {
            if (m_reservedPositionGroup != null)
            {
                m_reservedPositions.Add(m_reservedPositionGroup.FindPositionAt(index));
            }
        }

        private void SetSpawnPositionReservedCircular(int index)
        {
            if (m_reservedPositionGroup != null)
            {
                m_reservedPositions.Add(m_reservedPositionGroup.GetPoint(index));
            }
        }

        private void SetSpawnPositionReservedRandom()
        {
            if (m_reservedPositionGroup != null)
            {
                m_reservedPositions.Add(m_reservedPositionGroup.PickPosition());
            }
        }

        /// <summary>
        /// Parents the projectile with a zeroed local position and rotation so it follows this
        /// entity; when no transform is present it is only placed at the current position.
        /// </summary>
        private void SetProjectileParent(Projectile projectile)
        {
            if (transform != null)
            {
                projectile.transform.SetParent(transform);
                projectile.transform.localPosition = Vector3.zero;
                projectile.transform.localRotation = Quaternion.identity;
            }
            else
            {
                projectile.position = position;
            }
        }

        /// <summary>
        /// Position used when no reserved point exists for the index; mode Point and unlisted modes
        /// use the entity position.
        /// </summary>
        private Vector3 GetSpawnPosition(Projectile projectile, int index)
        {
            switch (SpawnOffset)
            {
                case ProjectileSpawnOffsets.Point:
                    return position;

                case ProjectileSpawnOffsets.IntervalPoints:
                    {
                        if (_projectileData.PointsInterval > 0f)
                        {
                            Vector3 direction = _facingRightAtLaunch ? Vector3.right : Vector3.left;
                            _stringBuilder.AppendLine(string.Format("생성위치를 설정합니다. Direction:{0}, PointsInterval:{1}, index:{2}",
                                direction, _projectileData.PointsInterval, index));
                            // Steps along the facing direction; index 2 with PointsInterval 0.5
                            // facing left gives position + (-1, 0, 0).
                            return position + (direction * _projectileData.PointsInterval * index);
                        }
                        return position;
                    }
                case ProjectileSpawnOffsets.Box:
                    {
                        return GetSpawnPositionWithRandomOffset();
                    }

                case ProjectileSpawnOffsets.Reserved:
                    {
                        return FindReservedPositionAt(index);
                    }

                case ProjectileSpawnOffsets.ReservedCircular:
                    {
                        return FindReservedCurrentPosition(index);
                    }

                case ProjectileSpawnOffsets.ReservedRandom:
                    {
                        return FindReservedPickPosition();
                    }

                case ProjectileSpawnOffsets.Raycast:
                    {
                        return GetSpawnPositionWithRaycast(projectile);
                    }
            }
            return position;
        }

        private Vector3 GetSpawnPositionWithRandomOffset()
        {
            // Uniform offset inside a box of plus or minus BoxWidth by plus or minus BoxHeight
            // around the entity.
            float posX = RandomEx.Range(-_projectileData.BoxWidth, _projectileData.BoxWidth);
            float posY = RandomEx.Range(-_projectileData.BoxHeight, _projectileData.BoxHeight);
            return position + new Vector3(posX, posY);
        }

        /// <summary>
        /// Group-backed lookups below return the entity position when no group is set.
        /// </summary>
        private Vector3 FindReservedPositionAt(int index)
        {
            if (m_reservedPositionGroup != null)
            {
                return m_reservedPositionGroup.FindPositionAt(index);
            }
            else
            {
                return position;
            }
        }

        private Vector3 FindReservedCurrentPosition(int index)
        {
            if (m_reservedPositionGroup != null)
            {
                return m_reservedPositionGroup.GetPoint(index);
            }
            else
            {
                return position;
            }
        }

        private Vector3 FindReservedPickPosition()
        {
            if (m_reservedPositionGroup != null)
            {
                return m_reservedPositionGroup.PickPosition();
            }
            else
            {
                return position;
            }
        }

        /// <summary>
        /// Casts from the entity along the configured direction on the collision layers. On a hit
        /// it backs off from the hit point by the collider height plus 0.2; on a miss it uses the
        /// ray's end, shifted down by that amount. Example: casting down and hitting at y -3 with
        /// ColliderHeight 0.5 gives y -2.3.
        /// </summary>
        private Vector3 GetSpawnPositionWithRaycast(Projectile projectile)
        {
            Vector3 direction = GetRaycastDirection(_projectileData.RaycastDirection);
            float distance = _projectileData.RaycastDistance;
            int layerMask = GameLayer.Mask.ConcatMask(_projectileData.CollisionLayer);
            RaycastHit2D raycastResult = Physics2D.Raycast(position, direction, distance, layerMask);
            float offset = projectile.ColliderHeight + 0.2f;
            if (raycastResult.collider != null)
            {
                return raycastResult.point + (Vector2)(-direction * offset);
            }
            else
            {
                return position + (direction * distance) + (Vector3.down * offset);
            }
        }

        /// <summary>
        /// Direction values other than the four cardinal ones give a zero vector.
        /// </summary>
        private Vector3 GetRaycastDirection(Directions direction)
        {
            switch (direction)
            {
                case Directions.Up:
                    return Vector3.up;
                case Directions.Down:
                    return Vector3.down;
                case Directions.Left:
                    return Vector3.left;
                case Directions.Right:
                    return Vector3.right;
            }
            return Vector3.zero;
        }

        #region Process

        /// <summary>
        /// Only projectiles of owner-linked data are tracked; each one also calls
        /// UnregisterSpawnedProjectile on despawn, so the list drops projectiles that end on their
        /// own. The Contains check stops a projectile being added or subscribed twice.
        /// </summary>
        private void RegisterSpawnedProjectile(Projectile projectile)
        {
            if (_projectileData == null)
            {
                return;
            }

            if (_projectileData.IsLinkedToOwner)
            {
                if (!_spawnedProjectiles.Contains(projectile))
                {
                    _spawnedProjectiles.Add(projectile);
                    projectile.RegisterDespawnEvent(UnregisterSpawnedProjectile);
                }
            }
        }

        /// <summary>
        /// Removes the projectile and its despawn callback, so a later despawn of the same
        /// projectile does not call this again.
        /// </summary>
        private void UnregisterSpawnedProjectile(Projectile projectile)
        {
            if (_projectileData == null)
            {
                return;
            }

            if (_projectileData.IsLinkedToOwner)
            {
                if (_spawnedProjectiles.Contains(projectile))
                {
                    _spawnedProjectiles.Remove(projectile);
                    projectile.UnregisterDespawnEvent(UnregisterSpawnedProjectile);
                }
            }
        }

        /// <summary>
        /// Used by Release to despawn every projectile still tracked for owner-linked data.
        /// </summary>
        private void DespawnRegisteredProjectile()
        {
            if (_projectileData == null)
            {
                return;
            }

            if (_projectileData.IsLinkedToOwner)
            {
                for (int i = 0; i < _spawnedProjectiles.Count; i++)
                {
                    _spawnedProjectiles[i].Despawn();
                }
            }
        }

        /// <summary>
        /// Only ForceReturn data is reported to the owner's trace system, keyed by the hitmark's
        /// attack method; a missing owner, trace system or data skips it.
        /// </summary>
        private void RegisterProjectileInTrace(Projectile projectile)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.projectileTraceSystem == null)
            {
                return;
            }

            if (_projectileData == null)
            {
                return;
            }

            if (_projectileData.ForceReturn)
            {
                Owner.projectileTraceSystem.RegisterProjectile(projectile, DataHitmark.AttackMethod);
            }
        }

        #endregion Process

        #endregion Spawn

        /// <summary>
        /// Projectiles spawned by this entity that must despawn with it; maintained by the register
        /// and unregister handlers above.
        /// </summary>
        private List<Projectile> _spawnedProjectiles = new List<Projectile>();

        /// <summary>
        /// Detection scratch list, cleared and refilled on each detecting Apply, ordered by
        /// priority before targets are copied from it.
        /// </summary>
        private List<Vital> _targetCandidates = new List<Vital>();

        // LogString
        private StringBuilder _stringBuilder = new StringBuilder();
    }
}
