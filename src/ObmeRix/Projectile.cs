/*
 * Runs one pooled projectile from spawn to despawn. The setter calls store the owner, grade,
 * level, charge rate, damage index and motion type, and Initialize then pushes these values into
 * the four child attack entities. One Set...Motion call fixes the starting direction or position.
 * FixedUpdate advances the chosen motion on each physics step and then checks lifetime and
 * distance traveled, while trigger contacts are split into terrain and vitals. Those outcomes go
 * through ApplyResult, and Destroy and Despawn return the object to the pool. The _isDespawned
 * flag gates all of this and makes despawn work run only once.
 */
using System.Collections.Generic;
using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// 발사체
    /// 
    /// AttackProjectileEntity가 풀에서 생성하고, 모션(Set~Motion)에 따라 움직입니다.
    /// 자식 공격 독립체(Attack)가 실제 피해를 줍니다. 대상에 닿으면 공격하고 관통 수를 세며,
    /// 관통 수를 넘거나 지형에 닿거나 유지 시간이 끝나면 정해진 결과(ProjectileResults)를 적용합니다.
    /// (사라짐, 폭발 공격, 연쇄 발사체, 돌아오는 발사체 등)
    /// </summary>
    public class Projectile : XBehaviour, IPoolable
    {
        public ProjectileNames Name;
        public ProjectileTypes ProjectileType = ProjectileTypes.Attack;
        public Character Owner;

        [Header("== Attack ==")]
        public AttackEntity Attack;                 // 대상에 닿거나 생성될 때 공격하는 히트마크
        public AttackEntity Another;                // 연쇄 발사체를 발사하는 히트마크
        public AttackEntity ReturnAttack;           // 돌아오는 발사체를 발사하는 히트마크
        public AttackEntity DestroyAttack;          // 사라질 때 공격하는 히트마크 (폭발 등)

        [Header("== Move ==")]
        public float Speed = 10f;                   // 이동 속도
        public float Duration = 3f;                 // 유지 시간 (0 이하: 제한 없음)
        public float MaxDistance;                   // 최대 이동 거리 (0: 제한 없음, Raycast 모션의 거리)
        public float DelayTime;                     // 생성 후 멈춰 있는 시간
        public float Gravity = GameDefine.DEFAULT_PHYSICS_DEFAULT_GRAVITY;  // 포물선(Physics) 모션의 중력
        public float PhysicsAngle = 45f;            // 포물선(Physics) 모션의 발사 각도

        [Header("== Homing ==")]
        public float HomingAngularSpeed = 360f;     // 유도 회전 속도 (도/초)
        public float HomingTime = 0.5f;             // HomingLinear: 유도하는 시간
        public ProjectileHomingDirections HomingDirection = ProjectileHomingDirections.None;   // 유도 시작 방향
        public float HomingStartAngle = 45f;        // 유도 시작 방향의 각도
        public float DetectRadius = 5f;             // Detect~ 모션: 대상을 찾는 거리
        public float ReturnDistance = 0.5f;         // ReturnToOwner: 소유자에게 도착한 것으로 보는 거리

        [Header("== Collision ==")]
        public LayerMask GroundLayer;
        public int MaxThroughCount;                 // 관통 가능 횟수 (음수: 무한)
        public ProjectileResults TargetResult = ProjectileResults.Destroy;      // 관통 수를 넘었을 때
        public ProjectileResults GroundResult = ProjectileResults.Destroy;      // 지형에 닿았을 때
        public ProjectileResults DurationResult = ProjectileResults.Destroy;    // 유지 시간(이동 거리)이 끝났을 때

        [Header("== FX ==")]
        public string SpawnFX;
        public string DestroyFX;

        public Collider2D ProjectileCollider;
        /// <summary>
        /// When this is left empty in the inspector, OnInit fills it with every SpriteRenderer
        /// under the projectile. RefreshCoreMaterial recolors each one.
        /// </summary>
        public SpriteRenderer[] Renderers;

        /// <summary>
        /// Selects the branch in UpdateMotion and CheckSpawnConditions. It stays at its default
        /// until SetMotionType is called, and UpdateMotion does not move the projectile for types
        /// it has no case for.
        /// </summary>
        private ProjectileMotionTypes _motionType;
        /// <summary>
        /// A unit vector in the XY plane. SetDirection only replaces it for a non-zero input, so a
        /// zero direction keeps the previous heading, which starts as right.
        /// </summary>
        private Vector3 _direction = Vector3.right;
        /// <summary>
        /// The per-second displacement used by UpdateMotion. It is normally _direction times Speed.
        /// For Physics motion it is set once and then only bent by gravity.
        /// </summary>
        private Vector3 _velocity;
        private Vital _homingTarget;
        private XChainProjectile _chainProjectile;

        /// <summary>
        /// The chain depth of this projectile. SpawnAnother hands on this value plus one, and
        /// compares it against the chain's ChainCount.
        /// </summary>
        private int _anotherCount;
        private float _chargeRate;
        private int _grade = 1;
        private int _level = 1;
        private int _damageIndex;

        private int _throughCount;
        private float _moveDistance;
        private float _elapsedTime;
        /// <summary>
        /// The remaining freeze time in seconds. While it is positive, FixedUpdate counts it down
        /// instead of moving the projectile, but _elapsedTime still grows.
        /// </summary>
        private float _delayTime;
        private bool _facingRightAtLaunch = true;
        private bool _isMoving;
        /// <summary>
        /// Starts as true, so FixedUpdate and trigger callbacks do nothing until OnSpawn or
        /// Initialize clears it. OnDespawned sets it again, which turns every later Destroy,
        /// Despawn and ForceApplyReturn call into a no-op.
        /// </summary>
        private bool _isDespawned = true;
        /// <summary>
        /// Enables target searching for the Detect motions. DetectLinearToTarget clears it after
        /// its one turn, and the ActivateDetector and DeactivateDetector results switch it on and
        /// off.
        /// </summary>
        private bool _useDetect = true;
        /// <summary>
        /// Makes the lifetime or distance result apply only once per spawn. This matters for
        /// results that do not destroy the projectile, such as StopMove or Attack, which would
        /// otherwise repeat on every later step.
        /// </summary>
        private bool _isDurationResultApplied;

        /// <summary>
        /// Holds the vitals this projectile has already hit during this spawn. A vital that
        /// re-enters the trigger is ignored and does not count as another pass-through.
        /// </summary>
        private readonly List<Vital> _hitTargets = new List<Vital>();
        private readonly List<UnityAction<Projectile>> _despawnEvents = new List<UnityAction<Projectile>>();

        /// <summary>
        /// This counter is static, so PingPong starting directions alternate across all projectiles
        /// rather than per projectile.
        /// </summary>
        private static int _pingPongCount;

        /// <summary>
        /// The ray length used when MaxDistance is not positive, and the depth FindGroundPosition
        /// searches below a point.
        /// </summary>
        private const float DEFAULT_RAYCAST_DISTANCE = 100f;

        #region Properties

        /// <summary>
        /// 지금까지 관통한 대상의 수
        /// </summary>
        public int ThroughCount
        {
            get { return _throughCount; }
        }

        /// <summary>
        /// 생성된 뒤 이동한 거리
        /// </summary>
        public float MoveDistance
        {
            get { return _moveDistance; }
        }

        public bool FacingRightAtLaunch
        {
            get { return _facingRightAtLaunch; }
        }

        /// <summary>
        /// 발사체가 공격하는 히트마크
        /// </summary>
        public HitmarkNames AttackHitmark
        {
            get
            {
                if (Attack != null)
                {
                    return Attack.HitmarkName;
                }
                return HitmarkNames.None;
            }
        }

        public float ColliderHeight
        {
            get
            {
                if (ProjectileCollider != null)
                {
                    return ProjectileCollider.bounds.size.y;
                }
                return 0f;
            }
        }

        #endregion Properties

        #region Unity

        protected override void OnInit()
        {
            base.OnInit();

            if (ProjectileCollider == null)
            {
                ProjectileCollider = GetComponent<Collider2D>();
            }

            if (Renderers == null || Renderers.Length == 0)
            {
                Renderers = GetComponentsInChildren<SpriteRenderer>();
            }

            // An empty mask (value 0) would never match terrain, so it falls back to the shared
            // collision mask.
            if (GroundLayer.value == 0)
            {
                GroundLayer = GameLayer.Mask.Collision;
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            if (ProjectileManager.Instance != null)
            {
                ProjectileManager.Instance.Remove(this);
            }
        }

        /// <summary>
        /// Steps happen in this order: lifetime, delay or motion, a despawn recheck, then the end
        /// checks. Elapsed time includes the delay. For example, with Duration 3 and DelayTime 1,
        /// the projectile moves for about 2 seconds before DurationResult applies.
        /// </summary>
        private void FixedUpdate()
        {
            if (_isDespawned)
            {
                return;
            }

            float deltaTime = Time.fixedDeltaTime;
            _elapsedTime += deltaTime;

            if (_delayTime > 0f)
            {
                _delayTime -= deltaTime;
            }
            else if (_isMoving)
            {
                UpdateMotion(deltaTime);
            }

            // UpdateMotion can despawn the projectile during ReturnToOwner. The end checks must
            // not run on an object that is already back in the pool.
            if (_isDespawned)
            {
                return;
            }

            if (_isDurationResultApplied)
            {
                return;
            }

            if (Duration > 0f && _elapsedTime >= Duration)
            {
                _isDurationResultApplied = true;
                ApplyResult(DurationResult);
                return;
            }

            // Raycast is excluded because SetRaycastMotion adds the whole jump to _moveDistance.
            // When the ray hits nothing, that jump equals MaxDistance, so this check would fire on
            // the first step.
            if (MaxDistance > 0f && _moveDistance >= MaxDistance && _motionType != ProjectileMotionTypes.Raycast)
            {
                _isDurationResultApplied = true;
                ApplyResult(DurationResult);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (_isDespawned || collision == null)
            {
                return;
            }

            // Terrain is tested first, so a ground collider is never looked up as a vital. A
            // GroundResult that does not destroy the projectile applies again for each ground
            // collider entered.
            if (CheckGround(collision))
            {
                ApplyResult(GroundResult);
                return;
            }

            if (VitalManager.Instance == null)
            {
                return;
            }

            Vital vital = VitalManager.Instance.Find(collision);
            if (vital != null)
            {
                HitTarget(vital);
            }
        }

        #endregion Unity

        #region Pool

        /// <summary>
        /// Clears all per-flight state so a reused pooled instance keeps nothing from its previous
        /// use. The motion type, the chain-depth and grade setters, and the facing are left alone
        /// and must be set again by whoever launches it.
        /// </summary>
        public void OnSpawn()
        {
            _isDespawned = false;
            _throughCount = 0;
            _moveDistance = 0f;
            _elapsedTime = 0f;
            _delayTime = 0f;
            _isMoving = false;
            _useDetect = true;
            _isDurationResultApplied = false;
            _homingTarget = null;
            _chainProjectile = null;
            _velocity = Vector3.zero;
            _hitTargets.Clear();

            // The collider is re-enabled because a DeactivateTrigger result from the previous use
            // could have left it off.
            SetColliderEnabled(true);

            if (ProjectileManager.Instance != null)
            {
                ProjectileManager.Instance.Add(this);
            }
        }

        /// <summary>
        /// Both this pool callback and Despawn reach OnDespawned. Whichever runs first does the
        /// cleanup, and the other returns at the _isDespawned guard.
        /// </summary>
        public void OnDespawn()
        {
            OnDespawned();
        }

        #endregion Pool

        #region Setup

        public void SetOwner(Character owner)
        {
            Owner = owner;
        }

        public void SetAnotherCount(int anotherCount)
        {
            _anotherCount = anotherCount;
        }

        public void SetChargeRate(float chargeRate01)
        {
            _chargeRate = chargeRate01;
        }

        public void SetGrade(int grade)
        {
            _grade = grade;
        }

        public void SetLevel(int level)
        {
            _level = level;
        }

        public void SetMotionType(ProjectileMotionTypes motionType)
        {
            _motionType = motionType;
        }

        public void SetChainProjectileInfo(XChainProjectile chainProjectile)
        {
            _chainProjectile = chainProjectile;
        }

        /// <summary>
        /// The index is applied to Attack and DestroyAttack right away. It is also stored so that
        /// InitializeAttackEntity can apply it to all four entities again.
        /// </summary>
        public void SetDamageIndex(int damageIndex)
        {
            _damageIndex = damageIndex;

            if (Attack != null)
            {
                Attack.SetDamageIndex(damageIndex);
            }
            if (DestroyAttack != null)
            {
                DestroyAttack.SetDamageIndex(damageIndex);
            }
        }

        /// <summary>
        /// 발사체를 초기화하고, 자식 공격 독립체에 소유자, 등급, 레벨을 적용합니다.
        /// </summary>
        public void Initialize()
        {
            // Lets a projectile that was not brought in through the pool spawn callback still
            // start from clean state. Only the counters are reset again here; the delay, moving
            // flag and collider are left as they are.
            if (_isDespawned)
            {
                OnSpawn();
            }

            _throughCount = 0;
            _moveDistance = 0f;
            _elapsedTime = 0f;
            _isDurationResultApplied = false;
            _hitTargets.Clear();

            // Each child entity receives the values stored by the setters. Those setters therefore
            // need to run before Initialize, or the entities get the previous or default values.
            InitializeAttackEntity(Attack);
            InitializeAttackEntity(Another);
            InitializeAttackEntity(ReturnAttack);
            InitializeAttackEntity(DestroyAttack);
        }

        private void InitializeAttackEntity(AttackEntity attackEntity)
        {
            if (attackEntity == null)
            {
                return;
            }

            attackEntity.ParentType = AttackEntity.ParentTypes.Projectile;
            attackEntity.SetProjectile(this);
            attackEntity.SetOwner(Owner);
            attackEntity.SetGrade(_grade);
            attackEntity.SetLevel(_level);
            attackEntity.SetChargeRate(_chargeRate);
            attackEntity.SetAnotherCount(_anotherCount);
            attackEntity.Initialize();
            // The damage index is written after the entity's own Initialize call, so the stored
            // index is the last value the entity receives.
            attackEntity.SetDamageIndex(_damageIndex);
        }

        public void SetSpawnWorldPosition(Vector3 spawnPosition)
        {
            position = spawnPosition;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        /// <summary>
        /// 발사 방향(좌우)을 정하고 그 방향을 바라보게 합니다.
        /// </summary>
        public void SetFacingRightAtLaunch(bool facingRight)
        {
            _facingRightAtLaunch = facingRight;

            Vector3 scale = localScale;
            // Using Abs keeps the scale magnitude, and only the sign reflects facing. Calling this
            // twice with the same facing does not flip the sprite back.
            scale.x = facingRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
            localScale = scale;
        }

        /// <summary>
        /// 유도, 대상 위치 모션의 대상. 공격 독립체의 대상으로도 설정합니다.
        /// </summary>
        public void SetHomingTarget(Vital target)
        {
            _homingTarget = target;

            // Besides steering, the target is added to the Attack entity's targets, so both the
            // OnTheTarget motions and the homing motions register it there.
            if (target != null && Attack != null)
            {
                Attack.AddTarget(target);
            }
        }

        /// <summary>
        /// 코어로 강화된 공격이면 발사체의 발광 색을 코어 색으로 바꿉니다.
        /// </summary>
        public void RefreshCoreMaterial()
        {
            // The color stays clear unless the owner is a PlayerCharacter with a core type. This
            // resets the emission of a reused pooled instance that previously glowed.
            CoreTypes coreType = CoreTypes.None;
            if (Attack != null && Owner is PlayerCharacter && GameApp.data != null)
            {
                coreType = Attack.GetOwnerCoreType();
            }

            Color color = Color.clear;
            if (coreType != CoreTypes.None)
            {
                ColorData colorData = JsonDataManager.FindColorDataClone(coreType.ToEmissionColorName());
                if (colorData != null)
                {
                    // The intensity scales the color itself, so values above 1 produce a brighter
                    // emission than the base color alone.
                    color = colorData.Color * colorData.Intensity;
                }
            }

            if (Renderers == null)
            {
                return;
            }

            for (int i = 0; i < Renderers.Length; i++)
            {
                if (Renderers[i] != null && Renderers[i].material != null)
                {
                    // Reading Unity's Renderer.material gives each renderer its own material
                    // instance, so the color change does not spread to other objects that share
                    // the asset.
                    Renderers[i].material.SetColor("_EmissionColor", color);
                }
            }
        }

        /// <summary>
        /// 생성되면 안 되는 경우: 소유자가 죽었거나(사망 중 공격 불가), 지형 안에서 생성된 경우
        /// </summary>
        public bool CheckSpawnConditions()
        {
            // A dead owner blocks the spawn unless the attack's hitmark data explicitly allows
            // attacking while dead. A missing Attack or missing hitmark data counts as not
            // allowed.
            if (Owner != null && Owner.MyVital != null && Owner.MyVital.CheckDied())
            {
                if (Attack == null || Attack.DataHitmark == null || Attack.DataHitmark.CanAttackWhileDead == false)
                {
                    return false;
                }
            }

            switch (_motionType)
            {
                case ProjectileMotionTypes.None:
                    return false;
                // These motions move the projectile onto the ground or along a ray before it does
                // anything. Where they were spawned does not matter, so the overlap test is
                // skipped.
                case ProjectileMotionTypes.OnTheGround:
                case ProjectileMotionTypes.OnTheTargetGround:
                case ProjectileMotionTypes.Raycast:
                    return true;
            }

            // For the other motions, spawning inside solid terrain is refused. A collider tagged
            // Through counts as open space, matching CheckGround.
            Collider2D ground = Physics2D.OverlapPoint(position, GroundLayer);
            if (ground != null && GameTag.CompareTag(ground, GameTags.Through) == false)
            {
                return false;
            }
            return true;
        }

        #endregion Setup

        #region Motion

        /// <summary>
        /// 방향으로 일정한 속도로 이동
        /// </summary>
        public void SetLinearMotion(Vector3 direction)
        {
            SetDirection(direction);
            _isMoving = true;
        }

        /// <summary>
        /// 발사 시점의 대상 방향으로 일정한 속도로 이동
        /// </summary>
        public void SetLinearToTargetMotion(Vector3 direction)
        {
            SetDirection(direction);
            _isMoving = true;
        }

        /// <summary>
        /// 상하좌우 중 정해진 방향으로 일정한 속도로 이동
        /// </summary>
        public void SetLinearCardinalToTargetMotion(Vector3 direction)
        {
            // Keeps only the dominant axis, and a tie goes horizontal. For example, (3, -4)
            // becomes (0, -1). A zero vector becomes (1, 0), because Unity's Mathf.Sign returns 1
            // for 0.
            if (Mathf.Abs(direction.x) >= Mathf.Abs(direction.y))
            {
                direction = new Vector3(Mathf.Sign(direction.x), 0f);
            }
            else
            {
                direction = new Vector3(0f, Mathf.Sign(direction.y));
            }

            SetDirection(direction);
            _isMoving = true;
        }

        /// <summary>
        /// 앞으로 이동하다가 대상을 찾으면 그 방향으로 한 번 방향을 바꿉니다.
        /// </summary>
        public void SetDetectLinearToTargetMotion()
        {
            SetDirection(_facingRightAtLaunch.ToVector3());
            _isMoving = true;
        }

        /// <summary>
        /// 발사 각도로 던져져 중력을 받는 포물선 이동
        /// </summary>
        public void SetPhysicsMotion(bool facingRight)
        {
            // Splits Speed along the launch angle. With Speed 10 and 45 degrees, the velocity is
            // about (7.07, 7.07), and x is negated when facing left. After this, only
            // UpdateMotion's gravity changes it.
            float radian = PhysicsAngle * Mathf.Deg2Rad;
            float x = Mathf.Cos(radian) * Speed;
            float y = Mathf.Sin(radian) * Speed;

            _velocity = new Vector3(facingRight ? x : -x, y);
            _direction = VectorEx.Normalize(_velocity);
            _isMoving = true;
        }

        /// <summary>
        /// 대상을 향해 방향을 돌리며 이동
        /// </summary>
        public void SetHomingMotion()
        {
            SetDirection(GetHomingStartDirection());
            _isMoving = true;
        }

        /// <summary>
        /// 정해진 시간 동안 유도한 뒤 직선으로 이동
        /// </summary>
        public void SetHomingLinearMotion()
        {
            SetDirection(GetHomingStartDirection());
            _isMoving = true;
        }

        /// <summary>
        /// 가까운 대상을 찾아 유도하며 이동
        /// </summary>
        public void SetDetectHomingMotion()
        {
            SetDirection(GetHomingStartDirection());
            _isMoving = true;
        }

        /// <summary>
        /// 방향으로 광선을 쏴서 지형에 닿는 곳(또는 최대 거리)으로 바로 이동합니다.
        /// </summary>
        public void SetRaycastMotion(Vector3 direction)
        {
            if (direction.IsZero())
            {
                direction = _facingRightAtLaunch.ToVector3();
            }
            SetDirection(direction);

            // Without a ground hit, the projectile jumps the full distance. A hit shortens the
            // jump to the hit distance, so it lands on the terrain surface. The projectile does
            // not move again afterward.
            float distance = MaxDistance > 0f ? MaxDistance : DEFAULT_RAYCAST_DISTANCE;
            Vector3 start = position;
            RaycastHit2D hit = Physics2D.Raycast(start, _direction, distance, GroundLayer);
            if (hit.collider != null)
            {
                distance = hit.distance;
            }

            position = start + _direction * distance;
            _moveDistance += distance;
            _isMoving = false;
        }

        /// <summary>
        /// 생성된 자리에 머무름
        /// </summary>
        public void SetOnTheSpotMotion()
        {
            _isMoving = false;
        }

        /// <summary>
        /// 생성된 자리 아래의 바닥에 머무름
        /// </summary>
        public void SetOnTheGroundMotion()
        {
            // The projectile snaps straight down onto the terrain below. If no terrain lies within
            // the default ray distance, it stays where it is.
            position = FindGroundPosition(position);
            _isMoving = false;
        }

        /// <summary>
        /// 대상의 위치에 머무름
        /// </summary>
        public void SetOnTheTargetMotion()
        {
            if (_homingTarget != null)
            {
                position = _homingTarget.position;
            }
            _isMoving = false;
        }

        /// <summary>
        /// 대상 아래의 바닥에 머무름
        /// </summary>
        public void SetOnTheTargetGroundMotion()
        {
            // Without a target, this falls back to the projectile's own position, which behaves
            // like OnTheGround.
            Vector3 targetPosition = (_homingTarget != null) ? _homingTarget.position : position;
            position = FindGroundPosition(targetPosition);
            _isMoving = false;
        }

        /// <summary>
        /// 소유자에게 돌아가고, 도착하면 사라집니다.
        /// </summary>
        public void SetReturnToOwner()
        {
            // The initial heading is set here. UpdateReturnToOwner re-aims the projectile on every
            // step, so a moving owner is still reached.
            if (Owner != null)
            {
                Vector3 direction = Owner.position - position;
                if (!direction.IsZero())
                {
                    SetDirection(direction);
                }
            }
            _isMoving = true;
        }

        /// <summary>
        /// 생성 후 DelayTime 동안 움직이지 않습니다.
        /// </summary>
        public void StopMoveInDelayTime()
        {
            // This copies the inspector value into the countdown. It must run after OnSpawn or
            // Initialize, because OnSpawn resets the countdown to zero.
            _delayTime = DelayTime;
        }

        private void SetDirection(Vector3 direction)
        {
            if (direction.IsZero())
            {
                return;
            }
            // The z component is dropped so movement stays in the 2D plane. Velocity is rebuilt at
            // full Speed on every call, so any call replaces the speed set up for Physics motion.
            _direction = VectorEx.Normalize(new Vector3(direction.x, direction.y));
            _velocity = _direction * Speed;
        }

        private Vector3 GetHomingStartDirection()
        {
            Vector3 forward = _facingRightAtLaunch.ToVector3();
            float angle;
            switch (HomingDirection)
            {
                case ProjectileHomingDirections.Up:
                    angle = HomingStartAngle;
                    break;
                case ProjectileHomingDirections.Down:
                    angle = -HomingStartAngle;
                    break;
                case ProjectileHomingDirections.Random:
                    angle = RandomEx.Range(-HomingStartAngle, HomingStartAngle);
                    break;
                case ProjectileHomingDirections.PingPong:
                    // Even counts give the positive angle and odd counts the negative one.
                    // Successive spawns therefore fan out up, down, up, and so on.
                    angle = (_pingPongCount++ % 2 == 0) ? HomingStartAngle : -HomingStartAngle;
                    break;
                default:
                    // None and other values aim straight at the target when there is one.
                    // Otherwise, they use the launch-facing direction.
                    if (_homingTarget != null)
                    {
                        Vector3 toTarget = _homingTarget.position - position;
                        if (!toTarget.IsZero())
                        {
                            return toTarget;
                        }
                    }
                    return forward;
            }

            // The angle is mirrored for a left launch so that Up still tilts upward. For example,
            // a forward of (-1, 0) rotated by -45 gives about (-0.71, 0.71).
            if (_facingRightAtLaunch == false)
            {
                angle = -angle;
            }
            return Rotate(forward, angle);
        }

        private Vector3 FindGroundPosition(Vector3 from)
        {
            RaycastHit2D hit = Physics2D.Raycast(from, Vector2.down, DEFAULT_RAYCAST_DISTANCE, GroundLayer);
            if (hit.collider != null)
            {
                // The point is lifted by half the collider height so the collider rests on the
                // surface instead of being centered in it. The original z is kept.
                return new Vector3(hit.point.x, hit.point.y + ColliderHeight * 0.5f, from.z);
            }
            return from;
        }

        private void UpdateMotion(float deltaTime)
        {
            switch (_motionType)
            {
                // These motions keep a fixed velocity, so they only fall through to the shared
                // position step.
                case ProjectileMotionTypes.Linear:
                case ProjectileMotionTypes.LinearToTarget:
                case ProjectileMotionTypes.LinearCardinalToTarget:
                    break;

                case ProjectileMotionTypes.DetectLinearToTarget:
                    if (_useDetect)
                    {
                        Vital detected = DetectTarget();
                        if (detected != null)
                        {
                            SetHomingTarget(detected);
                            // Turns only once. Clearing _useDetect stops later searches, so the
                            // projectile then flies straight unless ActivateDetector re-enables
                            // detection.
                            SetDirection(detected.position - position);
                            _useDetect = false;
                        }
                    }
                    break;

                case ProjectileMotionTypes.Physics:
                    _velocity.y += Gravity * deltaTime;
                    break;

                case ProjectileMotionTypes.Homing:
                    TurnToTarget(deltaTime);
                    break;

                case ProjectileMotionTypes.HomingLinear:
                    if (_elapsedTime <= HomingTime)
                    {
                        TurnToTarget(deltaTime);
                    }
                    break;

                case ProjectileMotionTypes.DetectHoming:
                    // A new target is searched for only when there is no current target or it has
                    // died. A live target is never swapped for a closer one.
                    if (_useDetect && (_homingTarget == null || _homingTarget.CheckDied()))
                    {
                        Vital detected = DetectTarget();
                        if (detected != null)
                        {
                            SetHomingTarget(detected);
                        }
                    }
                    TurnToTarget(deltaTime);
                    break;

                case ProjectileMotionTypes.ReturnToOwner:
                    // A true result means the projectile was despawned, so the position step below
                    // must be skipped.
                    if (UpdateReturnToOwner())
                    {
                        return;
                    }
                    break;

                // Any motion type without a case here, including None and Raycast, does not move
                // the projectile per step.
                default:
                    return;
            }

            Vector3 step = _velocity * deltaTime;
            position += step;
            // This accumulates path length rather than straight-line displacement, so curved
            // homing paths reach MaxDistance sooner than their span suggests.
            _moveDistance += step.magnitude;
        }

        /// <summary>
        /// 대상 쪽으로 초당 HomingAngularSpeed 만큼 방향을 돌립니다.
        /// </summary>
        private void TurnToTarget(float deltaTime)
        {
            if (_homingTarget == null || _homingTarget.CheckDied())
            {
                return;
            }

            Vector3 toTarget = _homingTarget.position - position;
            if (toTarget.IsZero())
            {
                return;
            }

            float current = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
            float target = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
            // The difference is wrapped into the range -180 to 180 to take the short way round.
            // For example, turning from 170 to -170 gives -340, which wraps to 20. With 360
            // degrees per second and a 0.02 step, the turn is clamped to 7.2 degrees.
            float delta = target - current;
            while (delta > 180f)
            {
                delta -= 360f;
            }
            while (delta < -180f)
            {
                delta += 360f;
            }

            float maxDelta = HomingAngularSpeed * deltaTime;
            delta = Mathf.Clamp(delta, -maxDelta, maxDelta);

            SetDirection(Rotate(_direction, delta));
        }

        /// <summary>
        /// 소유자를 향해 이동하고, 도착하면 사라집니다. 사라졌으면 true
        /// </summary>
        private bool UpdateReturnToOwner()
        {
            // A missing or dead owner ends the return trip. The projectile disappears without
            // DestroyFX or any ProjectileResults.
            if (Owner == null || Owner.MyVital == null || Owner.MyVital.CheckDied())
            {
                Despawn();
                return true;
            }

            Vector3 toOwner = Owner.position - position;
            if (toOwner.magnitude <= ReturnDistance)
            {
                Despawn();
                return true;
            }

            SetDirection(toOwner);
            return false;
        }

        private Vital DetectTarget()
        {
            if (VitalManager.Instance == null || Attack == null)
            {
                return null;
            }

            // Searches only layers the Attack can damage. It picks the nearest living vital that
            // the shared chain has not already hit, so chained shots jump to new targets.
            Vital[] vitals = VitalManager.Instance.FindInArea(position, DetectRadius, Attack.DamageLayer);
            if (vitals == null)
            {
                return null;
            }

            Vital nearest = null;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < vitals.Length; i++)
            {
                if (vitals[i] == null || vitals[i].CheckDied())
                {
                    continue;
                }
                if (_chainProjectile != null && _chainProjectile.ContainsTarget(vitals[i]))
                {
                    continue;
                }

                float distance = Vector3.Distance(position, vitals[i].position);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = vitals[i];
                }
            }
            return nearest;
        }

        private static Vector3 Rotate(Vector3 vector, float degree)
        {
            float radian = degree * Mathf.Deg2Rad;
            float cos = Mathf.Cos(radian);
            float sin = Mathf.Sin(radian);
            // This is a standard counterclockwise 2D rotation by the given number of degrees, and
            // the z component is dropped.
            return new Vector3(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
        }

        #endregion Motion

        #region Attack

        /// <summary>
        /// 생성되면서 시작하는 공격. 지속/충돌 공격은 유지되는 동안 공격하고,
        /// 움직이지 않는 발사체(대상 위치, 바닥, 제자리, 광선)는 생성된 자리를 바로 공격합니다.
        /// </summary>
        public void StartAttackOnSpawn()
        {
            if (Attack == null || Attack.DataHitmark == null)
            {
                return;
            }

            // Non-Single hit types start immediately and keep attacking while the projectile
            // lasts. A Single attack starts here only when the projectile is not moving. A moving
            // Single projectile attacks on contact through HitTarget instead.
            if (Attack.DataHitmark.HitType != AttackHitTypes.Single || _isMoving == false)
            {
                Attack.Activate();
            }
        }

        /// <summary>
        /// 대상에 닿았을 때: 공격하고 관통 수를 셉니다.
        /// </summary>
        private void HitTarget(Vital vital)
        {
            if (vital.CheckDied())
            {
                return;
            }
            // Vitals belonging to the same owner are skipped, and the Attack's layer filter is
            // also checked. Neither of these counts as a pass-through.
            if (Owner != null && vital.Owner == Owner)
            {
                return;
            }
            if (Attack != null && Attack.CheckTargetLayer(vital) == false)
            {
                return;
            }
            if (_hitTargets.Contains(vital))
            {
                return;
            }

            _hitTargets.Add(vital);

            if (_chainProjectile != null)
            {
                // Registering the vital on the shared chain lets later chained projectiles skip it
                // in DetectTarget.
                _chainProjectile.AddTarget(vital);
            }

            if (Attack != null && Attack.DataHitmark != null && Attack.DataHitmark.HitType == AttackHitTypes.Single)
            {
                Attack.AddTarget(vital);
                Attack.Execute();
            }

            ++_throughCount;

            // The result triggers once the count goes past the limit. With 0, the first hit
            // triggers it, and with 2, the third hit does. A negative value never triggers it.
            if (MaxThroughCount >= 0 && _throughCount > MaxThroughCount)
            {
                ApplyResult(TargetResult);
            }
        }

        private bool CheckGround(Collider2D collision)
        {
            if (GameLayer.Mask.IsInMask(collision.gameObject.layer, GroundLayer.value) == false)
            {
                return false;
            }

            // 통과 발판은 지형으로 보지 않는다
            if (GameTag.CompareTag(collision, GameTags.Through))
            {
                return false;
            }
            return true;
        }

        private void ApplyResult(ProjectileResults result)
        {
            switch (result)
            {
                case ProjectileResults.Destroy:
                    Destroy();
                    break;
                // The extra attack runs before Destroy, because Destroy leads to OnDespawned
                // releasing the attack entities. ForceApplyReturn also returns early once the
                // projectile has despawned.
                case ProjectileResults.DestroyWithAttack:
                    ExecuteDestroyAttack();
                    Destroy();
                    break;
                case ProjectileResults.DestroyWithAnother:
                    SpawnAnother();
                    Destroy();
                    break;
                case ProjectileResults.DestroyWithReturn:
                    ForceApplyReturn();
                    Destroy();
                    break;
                case ProjectileResults.DestroyWithAllAttack:
                    ExecuteDestroyAttack();
                    SpawnAnother();
                    Destroy();
                    break;
                case ProjectileResults.StopMove:
                    _isMoving = false;
                    break;
                case ProjectileResults.Attack:
                    if (Attack != null)
                    {
                        Attack.Execute();
                    }
                    break;
                case ProjectileResults.ActivateDetector:
                    _useDetect = true;
                    break;
                case ProjectileResults.DeactivateDetector:
                    _useDetect = false;
                    break;
                case ProjectileResults.ActivateTrigger:
                    SetColliderEnabled(true);
                    break;
                case ProjectileResults.DeactivateTrigger:
                    SetColliderEnabled(false);
                    break;
                default:
                    // None, Immunity: 아무 일도 일어나지 않음
                    break;
            }
        }

        private void ExecuteDestroyAttack()
        {
            if (DestroyAttack != null)
            {
                DestroyAttack.Activate();
            }
        }

        /// <summary>
        /// 연쇄 발사체를 발사합니다. 연쇄 횟수(ChainCount)를 넘으면 발사하지 않습니다.
        /// </summary>
        private void SpawnAnother()
        {
            if (Another == null)
            {
                return;
            }

            if (_chainProjectile != null)
            {
                // For example, with ChainCount 3, a projectile already at depth 3 launches
                // nothing. Depths 0 to 2 each launch one more.
                if (_anotherCount >= _chainProjectile.ChainCount)
                {
                    return;
                }

                // The chained shot goes through Execute with the shared chain info. Without a
                // chain, Activate is used and there is no depth limit here.
                Another.SetAnotherCount(_anotherCount + 1);
                Another.SetAttackEntityChainProjectileInfo(_chainProjectile);
                Another.Execute();
                return;
            }

            Another.SetAnotherCount(_anotherCount + 1);
            Another.Activate();
        }

        /// <summary>
        /// 돌아오는 발사체를 발사합니다.
        /// </summary>
        public void ForceApplyReturn()
        {
            if (_isDespawned)
            {
                return;
            }

            if (ReturnAttack != null)
            {
                ReturnAttack.Activate();
            }
        }

        private void SetColliderEnabled(bool enabled)
        {
            if (ProjectileCollider != null)
            {
                ProjectileCollider.enabled = enabled;
            }
        }

        #endregion Attack

        #region Despawn

        public void RegisterDespawnEvent(UnityAction<Projectile> action)
        {
            // Null and duplicate registrations are ignored, so each action fires at most once per
            // despawn.
            if (action != null && !_despawnEvents.Contains(action))
            {
                _despawnEvents.Add(action);
            }
        }

        public void UnregisterDespawnEvent(UnityAction<Projectile> action)
        {
            _despawnEvents.Remove(action);
        }

        /// <summary>
        /// 사라지는 효과를 보이고 사라집니다.
        /// </summary>
        public void Destroy()
        {
            if (_isDespawned)
            {
                return;
            }

            if (!string.IsNullOrEmpty(DestroyFX))
            {
                // The effect spawns at the current position before the object is returned to the
                // pool.
                ResourcesManager.SpawnVFX(DestroyFX, position, _facingRightAtLaunch);
            }

            Despawn();
        }

        /// <summary>
        /// 바로 사라집니다. (풀로 돌아감)
        /// </summary>
        public void Despawn()
        {
            if (_isDespawned)
            {
                return;
            }

            // Cleanup runs before the object goes back to the pool, so listeners and the manager
            // see it leave while its state is still intact.
            OnDespawned();
            ResourcesManager.Despawn(gameObject);
        }

        public void SpawnSpawnFX(bool facingRight)
        {
            if (!string.IsNullOrEmpty(SpawnFX))
            {
                ResourcesManager.SpawnVFX(SpawnFX, position, facingRight);
            }
        }

        private void OnDespawned()
        {
            if (_isDespawned)
            {
                return;
            }

            _isDespawned = true;
            _isMoving = false;

            // The attack entities are released before the despawn callbacks run. Any Attack or
            // Destroy result afterward therefore acts on released entities.
            if (Attack != null)
            {
                Attack.Release();
            }
            if (DestroyAttack != null)
            {
                DestroyAttack.Release();
            }

            if (ProjectileManager.Instance != null)
            {
                ProjectileManager.Instance.Remove(this);
            }

            // 콜백 안에서 등록이 해제될 수 있으므로 복사본으로 호출합니다.
            UnityAction<Projectile>[] despawnEvents = _despawnEvents.ToArray();
            // The list is cleared before the callbacks are invoked, so registrations do not carry
            // over into the next pooled use. A callback that registers again is kept for that next
            // despawn.
            _despawnEvents.Clear();
            for (int i = 0; i < despawnEvents.Length; i++)
            {
                despawnEvents[i].Invoke(this);
            }
        }

        #endregion Despawn
    }
}
