/*
 * Runs a pooled 2D game actor: it holds references to the many subsystem components under its
 * object, starts them, and routes damage, death, facing and forced movement between them. OnInit
 * resolves the interface-typed systems and fills in missing anchor points. OnStart loads and
 * applies the character data, randomly stretches a non-player's collider, and then calls OnSpawn,
 * which resets the state flags, registers vital listeners and managers, and initializes each
 * system present. Damage and death arrive through listeners on MyVital and every part vital.
 * Despawn and ForceDespawn remove the character from its manager and hand the object to
 * ResourcesManager, while OnDespawn resets the visuals and flags. The Auto methods collect
 * existing components, add missing ones and keep Name and CharacterNameString in step.
 */
using Lean.Pool;
using Newtonsoft.Json;
using NodeCanvas.BehaviourTrees;
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// Implements Lean Pool's IPoolable, so OnSpawn and OnDespawn below also act as pool callbacks.
    /// Almost every subsystem field may be null, which is why each use is guarded by a null check.
    /// </summary>
    public class Character : XBehaviour, IPoolable
    {
        /// <summary>
        /// The identity used to look up data. TID is derived from it, and OnValidate overwrites it
        /// whenever CharacterNameString converts to something other than None.
        /// </summary>
        public CharacterNames Name = CharacterNames.None;
        /// <summary>
        /// The text form of Name. AutoSetting fills it from Name only when it is empty and Name is
        /// not None.
        /// </summary>
        public string CharacterNameString = string.Empty;

        /// <summary>
        /// Stays None until LoadCharacterData has produced valid data. ResizeMonsterColldier relies
        /// on this value to skip players, so with invalid data a player would be treated as a
        /// non-player.
        /// </summary>
        public virtual CharacterTypes Type
        {
            get
            {
                if (IsValidData == true)
                {
                    return DataCharacter.Type;
                }
                return CharacterTypes.None;
            }
        }

        public virtual int Level { get; set; }

        /// <summary>
        /// Converts the Name enum with BitConvert.Enum32ToInt. LoadCharacterData uses the result as
        /// the lookup key.
        /// </summary>
        public virtual int TID
        {
            get { return BitConvert.Enum32ToInt(Name); }
        }

        /// <summary>
        /// Falls back to default(SID) when no main vital is assigned.
        /// </summary>
        public virtual SID SID
        {
            get
            {
                if (MyVital != null)
                {
                    return MyVital.SID;
                }
                return default(SID);
            }
        }

        /// <summary>
        /// Each of the three writers sets exactly one of these three flags true: ResetValues sets
        /// IsSpawned, OnDie sets IsDied and OnDespawn sets IsDespawned.
        /// </summary>
        public bool IsSpawned = false;
        public bool IsDespawned = false;

        public bool IsDied = false;

        /// <summary>
        /// Replaced on every LoadCharacterData call with whatever FindCharacterDataClone returns
        /// for TID.
        /// </summary>
        public ObmeRix.Data.CharacterData DataCharacter;

        /// <summary>
        /// Data counts as valid only when it exists and its Name is non-zero, so a lookup that
        /// returns an entry with a zero name is treated the same as a failed lookup.
        /// </summary>
        public bool IsValidData
        {
            get
            {
                if (DataCharacter == null)
                {
                    return false;
                }
                return DataCharacter.Name != 0;
            }
        }


        /// <summary>
        /// Without a buff system nothing can be blocked, so this returns false.
        /// </summary>
        public bool IsBlockedState(int buffedState)
        {
            if (buffSystem == null) return false;
            return buffSystem.IsBlocked(buffedState);
        }

        /// <summary>
        /// Same rule as IsBlockedState, but it takes a force velocity id rather than a state.
        /// </summary>
        public bool IsBlockedFV(int buffedFV)
        {
            if (buffSystem == null) return false;
            return buffSystem.IsBlockedFV(buffedFV);
        }

        /// <summary>
        /// Recomputed from the sign of the world (lossy) scale on every read and cached, so the
        /// last known value is returned if transform is unavailable. An x scale of exactly 0 counts
        /// as facing left.
        /// </summary>
        public bool FacingRight
        {
            get
            {
                if (transform != null)
                {
                    _facingRight = (lossyScale.x > 0.0f);
                }
                return _facingRight;
            }
        }

        private bool _facingRight = false;
        /// <summary>
        /// Recorded in OnDie from the attacker's facing, or from this character's own facing when
        /// there is no attacker.
        /// </summary>
        private bool _facingRightOfDieFX = false;

        /// <summary>
        /// Measures the vertical gap between the pivot and the bottom of the box collider's bounds,
        /// taken as an absolute value. For example, a position y of 2.0 and bounds.min.y of 1.4
        /// give 0.6. Without a collider it returns 0.
        /// </summary>
        public float DistanceFromGround
        {
            get
            {
                if (boxCollider2D != null)
                {
                    return Mathf.Abs((position.y - boxCollider2D.bounds.min.y));
                }
                return 0.0f;
            }
        }

        /// <summary>
        /// A positive interval selects the overload that takes an interval. An interval of zero or
        /// less falls back to the overload that takes only the duration.
        /// </summary>
        public void BlinkRenderer(float duration, float interval)
        {
            if (characterRenderer == null) return;

            if (0 < interval)
            {
                characterRenderer.Blink(duration, interval);
            }
            else
            {
                characterRenderer.Blink(duration);
            }
        }

        /// <summary>
        /// Re-enables only the renderer. The animator, trails and VFX that DisableRenderer turns
        /// off are not restored here.
        /// </summary>
        public void EnableRenderer()
        {
            if (characterRenderer != null)
            {
                characterRenderer.SetEnabled(true);
            }
        }

        /// <summary>
        /// Hides the renderer, disables animation, deactivates every trail and clears VFX. ClearVFX
        /// reads MyVital.barrier, so MyVital must be assigned when this runs.
        /// </summary>
        public void DisableRenderer()
        {
            if (characterRenderer != null)
            {
                characterRenderer.SetEnabled(false);
            }

            if (characterAnimator != null)
            {
                characterAnimator.AnimationDisable();
            }

            if (trailController != null)
            {
                trailController.DeactivateTrailAll();
            }

            ClearVFX();
        }

        /// <summary>
        /// Empty hooks for subclasses. SetOwner takes the owning character.
        /// </summary>
        public virtual void SetPlayerAsOwner()
        {
        }

        public virtual void SetOwner(Character character)
        {
        }

        /// <summary>
        /// Compares by reference against the root box collider only, so the colliders of part
        /// vitals never match.
        /// </summary>
        public bool CompareCollider(Collider2D collider)
        {
            return boxCollider2D == collider;
        }

        /// <summary>
        /// Holds the vitals flagged IsParts, filled by AutoGetComponents. Each one is registered
        /// with VitalManager on spawn and forwards damage and death to this character.
        /// </summary>
        public List<Vital> PartsVital = new List<Vital>();

        /// <summary>
        /// The single non-part vital. If several non-part vitals exist under the object,
        /// AutoGetComponents keeps the last one found.
        /// </summary>
        public Vital MyVital;

        /// <summary>
        /// Anchor transforms for attached UI and effects. SetupPoint points every null anchor
        /// except DronePoint at the root transform, so DronePoint alone can remain null at runtime.
        /// </summary>
        public Transform HUDPoint;
        public Transform StatePoint;
        public Transform DronePoint;
        public Transform InteractionPoint;
        public Transform TalkInteractionPoint;
        public Transform WarningPoint;
        public Transform ImmunePoint;

        /// <summary>
        /// Filled by AutoGetComponents. The collider, collision and physics controllers come from
        /// the root object, and most other systems come from children.
        /// </summary>
        public BoxCollider2D boxCollider2D;
        public CollisionController collisionController;
        public PhysicsController physicsController;

        public CharacterAnimator characterAnimator;
        public CharacterRenderer characterRenderer;
        public CharacterFXController FXController;
        public CharacterTrailController trailController;

        public CommandSystem commandSystem;
        public PassiveSystem passiveSystem;
        public BuffSystem buffSystem;
        public StatSystem statSystem;
        public StackSystem stackSystem;
        public AbilitySystem abilitySystem;
        public WeaponSystem weaponSystem;
        public AttackSystem attackSystem;
        public AmmoSystem ammoSystem;
        public DefenceSystem defenceSystem;
        public CharacterDifficultySystem difficultySystem;
        public CharacterFloatyTextManager floatyTextManager;
        public CharacterRiskTrait riskTrait;

        /// <summary>
        /// blinkSystem, detectSystem and chargeSystem are typed as interfaces and are looked up
        /// again in OnInit. That lookup overrides whatever AutoGetComponents stored in blinkSystem.
        /// </summary>
        public IBlinkSystem blinkSystem;
        public CoreSystem coreSystem;
        public PlayerDetector playerDetector;
        public ProjectileTraceSystem projectileTraceSystem;
        public DroneSystem droneSystem;
        public GearSystem gearSystem;
        public TraitSystem traitSystem;
        public IChargeSystem chargeSystem;
        public SkillSystem skillSystem;
        public CookingSystem cookingSystem;
        public DiceSystem diceSystem;

        public BehaviourTreeOwner behaviourTree;

        public IDetectSystem detectSystem;
        public MonsterPatrolSystem monsterPatrolSystem;
        public MonsterFlashSystem monsterFlashSystem;
        public PathController pathController;
        public ChaseSystem chaseSystem;

        public DropObjectSpawner dropObjectSpawner;

        public CountdownSystem countdownSystem;
        public PatternSystem patternSystem;

        /// <summary>
        /// Returns the attack system to its first attack order, then passes WeaponAttackOrder.min
        /// to the animator so the animator parameter matches the system. Nothing happens when there
        /// is no attack system.
        /// </summary>
        public void ResetAttackOrder()
        {
            if (attackSystem != null)
            {
                attackSystem.SetFirstAttackOrder();
                if (characterAnimator != null)
                {
                    characterAnimator.UpdateAnimatorAttackOrderParameter(attackSystem.WeaponAttackOrder.min);
                }
            }
        }

        /// <summary>
        /// The skill counterpart of ResetAttackOrder: it resets to the first skill order and passes
        /// SkillAttackOrder.min to the animator.
        /// </summary>
        public void ResetSkillOrder()
        {
            if (attackSystem != null)
            {
                attackSystem.SetFirstSkillOrder();
                if (characterAnimator != null)
                {
                    characterAnimator.UpdateAnimatorSkillOrderParameter(attackSystem.SkillAttackOrder.min);
                }
            }
        }

        public virtual void OnSpawnAnimation()
        {
        }

        /// <summary>
        /// Called first in OnSpawn, before any system is initialized. It marks the character as
        /// spawned and clears the leftover ammo, ability, stat and detect state from a previous
        /// life in the pool.
        /// </summary>
        protected virtual void ResetValues()
        {
            IsSpawned = true;
            IsDespawned = false;
            IsDied = false;

            if (ammoSystem != null)
            {
                ammoSystem.ClearUCAmmo();
            }
            if (abilitySystem != null)
            {
                abilitySystem.ResetValues();
            }
            if (statSystem != null)
            {
                statSystem.ResetValues();
            }
            if (detectSystem != null)
            {
                detectSystem.ResetValues();
            }
        }

        /// <summary>
        /// Adds the same random upward size to the box collider and the main vital's collider so
        /// the two stay the same height. For example, a roll of 0.12 turns a collider size of (1,
        /// 2) into (1, 2.12). It runs from OnStart rather than from OnSpawn.
        /// </summary>
        protected void ResizeMonsterColldier()
        {
            if (Type == CharacterTypes.Player)
            {
                return;
            }

            Vector2 sizeAdd = Vector2.up * RandomEx.Range(0.00f, 0.2f);
            if (boxCollider2D != null)
            {
                boxCollider2D.size += sizeAdd;
            }
            if (MyVital != null)
            {
                MyVital.AddColliderSize(sizeAdd);
            }
        }

        /// <summary>
        /// Removes the character from CharacterManager and detaches the vital listeners before
        /// passing the game object, together with Time.deltaTime, to ResourcesManager.Despawn.
        /// </summary>
        public virtual void Despawn()
        {
            CharacterManager.Instance.Remove(this);
            UnregisterVitalEventListener();
            ResourcesManager.Despawn(gameObject, Time.deltaTime);
        }

        /// <summary>
        /// Stops everything OnDie stops: commands, buffs, passives, stacks, every attack kind,
        /// pathing and ammo. The difference is that it calls physicsController.OnSpawn instead of
        /// OnDie. It then repeats Despawn's steps directly rather than calling the virtual Despawn,
        /// so subclass overrides of Despawn do not run here.
        /// </summary>
        public void ForceDespawn()
        {
            if (commandSystem != null)
            {
                commandSystem.ForceResetCommand();
            }
            if (physicsController != null)
            {
                physicsController.OnSpawn();
            }
            if (buffSystem != null)
            {
                buffSystem.Clear();
            }
            if (passiveSystem != null)
            {
                passiveSystem.Clear();
            }
            if (stackSystem != null)
            {
                stackSystem.Clear();
            }
            if (attackSystem != null)
            {
                attackSystem.StopNormalAttack();
                attackSystem.StopSkillAttackAll();
                attackSystem.StopDashAttack();
                attackSystem.StopDiveAttack();
                attackSystem.StopForceJumpAttack();
            }
            if (pathController != null)
            {
                pathController.StopMove();
            }
            if (ammoSystem != null)
            {
                ammoSystem.ClearUCAmmo();
            }

            CharacterManager.Instance.Remove(this);
            UnregisterVitalEventListener();

            ResourcesManager.Despawn(gameObject, Time.deltaTime);
        }

        /// <summary>
        /// Pool callback. It resets the flags and target, returns the animator, renderer, physics
        /// and ammo to their despawned state, and then invokes the despawn callback. VFX are
        /// cleared and MyVital is removed from VitalManager only after the callback runs.
        /// </summary>
        public virtual void OnDespawn()
        {
            IsSpawned = false;
            IsDespawned = true;
            IsDied = false;

            ResetTargetVital();

            if (characterAnimator != null)
            {
                characterAnimator.AnimatorDespawn();
            }
            if (characterRenderer != null)
            {
                characterRenderer.DespawnRenderer();
            }
            if (physicsController != null)
            {
                physicsController.OnDespawn();
            }
            if (ammoSystem != null)
            {
                ammoSystem.OnDespawn();
            }

            if (_onDespawnCallback != null)
            {
                _onDespawnCallback.Invoke(this);
            }

            ClearVFX();
            VitalManager.Instance.Remove(MyVital);
        }

        /// <summary>
        /// Runs on each OnSpawn. It adds the character to CharacterManager, and the main vital and
        /// each part vital to VitalManager.
        /// </summary>
        protected void RegisterInManager()
        {
            CharacterManager.Instance.Add(this);

            if (MyVital != null)
            {
                VitalManager.Instance.Add(MyVital);
            }

            if (PartsVital != null && 0 < PartsVital.Count)
            {
                for (int i = 0; i < PartsVital.Count; i++)
                {
                    VitalManager.Instance.Add(PartsVital[i]);
                }
            }
        }

        /// <summary>
        /// Subscribes OnDamage and OnDie on the main vital and on every part vital. A hit on any
        /// part therefore plays the same feedback, and a die event from any part runs the full
        /// OnDie.
        /// </summary>
        protected void RegisterVitalEventListener()
        {
            if (MyVital != null)
            {
                MyVital.AddDamageListener(OnDamage);
                MyVital.AddDieListener(OnDie);
            }
            if (PartsVital != null)
            {
                for (int i = 0; i < PartsVital.Count; i++)
                {
                    PartsVital[i].AddDamageListener(OnDamage);
                    PartsVital[i].AddDieListener(OnDie);
                }
            }
        }

        /// <summary>
        /// Called from OnDie and from both despawn paths. After it runs, the vitals stop reporting
        /// to this character until the next OnSpawn subscribes again.
        /// </summary>
        protected void UnregisterVitalEventListener()
        {
            if (MyVital != null)
            {
                MyVital.RemoveAllDamageListeners();
                MyVital.RemoveAllDieListeners();
            }
            if (PartsVital != null)
            {
                for (int i = 0; i < PartsVital.Count; i++)
                {
                    PartsVital[i].RemoveAllDamageListeners();
                    PartsVital[i].RemoveAllDieListeners();
                }
            }
        }

        /// <summary>
        /// Runtime fallback that runs from OnInit. Every anchor except DronePoint that is still
        /// unassigned is set to the root transform, so code that uses these anchors gets a valid
        /// transform rather than null.
        /// </summary>
        private void SetupPoint()
        {
            if (HUDPoint == null)
            {
                HUDPoint = transform;
            }
            if (StatePoint == null)
            {
                StatePoint = transform;
            }
            if (InteractionPoint == null)
            {
                InteractionPoint = transform;
            }
            if (TalkInteractionPoint == null)
            {
                TalkInteractionPoint = transform;
            }
            if (WarningPoint == null)
            {
                WarningPoint = transform;
            }
            if (ImmunePoint == null)
            {
                ImmunePoint = transform;
            }
        }

        /// <summary>
        /// Written only through SetTargetVital and ResetTargetVital, or through serialization.
        /// </summary>
        [SerializeField]
        protected Vital targetVital;

        public LayerMask TargetLayer;

        public virtual void ResetTargetVital()
        {
            targetVital = null;
        }

        /// <summary>
        /// A target whose health is exactly 0 is refused and the old target is kept. Passing null
        /// is accepted and clears the target. For example, an attacker at 0 health passed in from
        /// OnDefence leaves the current target unchanged.
        /// </summary>
        public virtual void SetTargetVital(Vital newTargetVital)
        {
            if (newTargetVital != null && 0 == newTargetVital.health.Current)
            {
                return;
            }

            targetVital = newTargetVital;
        }

        public Vital TargetVital
        {
            get { return targetVital; }
        }

        /// <summary>
        /// Resolves the owning character of the target vital, or null when there is no target.
        /// </summary>
        public Character TargetCharacter
        {
            get
            {
                if (TargetVital != null)
                {
                    return TargetVital.Owner;
                }
                return null;
            }
        }

        /// <summary>
        /// Only checks whether a defence is possible. The defence system must accept the damage
        /// first, and then the animator must allow a defence animation. The result is false
        /// whenever there is no defence system or no animator. OnDefence carries out the defence.
        /// </summary>
        public bool TryDefence(XDamage damageInfo)
        {
            if (defenceSystem != null)
            {
                if (defenceSystem.TryDefence(damageInfo) == false)
                {
                    return false;
                }
                if (TryDefenceAnimation() == false)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// If nothing is targeted yet, targets the attacker's main vital, subject to
        /// SetTargetVital's zero-health check. It then plays the defence animation, the renderer
        /// effect and the defence FX.
        /// </summary>
        public virtual void OnDefence(XDamage damageInfo)
        {
            if (TargetVital == null && damageInfo.Attacker != null)
            {
                SetTargetVital(damageInfo.Attacker.MyVital);
            }

            PlayAnimationDefence();
            PlayRendererDefence();
            SpawnDefanceCharacterFX();
        }

        /// <summary>
        /// Without an animator this returns false, which makes TryDefence fail as well.
        /// </summary>
        protected bool TryDefenceAnimation()
        {
            if (characterAnimator == null) return false;
            return characterAnimator.TryDefence();
        }

        protected void PlayAnimationDefence()
        {
            if (characterAnimator != null)
            {
                characterAnimator.AnimationDefence();
            }
        }

        protected void PlayRendererDefence()
        {
            if (characterRenderer != null)
            {
                characterRenderer.DefenceRenderer();
            }
        }


        /// <summary>
        /// Both overloads delegate to the main vital and return false when there is none.
        /// </summary>
        public bool TryDamage()
        {
            return (MyVital != null) && MyVital.TryDamage();
        }

        public bool TryDamage(XDamage damageInfo)
        {
            return (MyVital != null) && MyVital.TryDamage(damageInfo);
        }

        /// <summary>
        /// Damage listener on the main vital and every part vital. The renderer flash always plays,
        /// while the hurt animation and the damage FX each pass through their own checks.
        /// </summary>
        protected virtual void OnDamage(XDamage damageInfo)
        {
            PlayRendererDamage();
            if (TryDamageAnimation(damageInfo))
            {
                PlayAnimationDamage();
            }
            if (TrySpawnDamageCharacterFX(damageInfo))
            {
                SpawnDamageCharacterFX();
            }
        }

        /// <summary>
        /// Every check must pass for the hurt animation to play. It needs a damage buff name, a
        /// non-zero ResultDamage, a hitmark that does not block the animation, no immunity to that
        /// buff, health above zero and IsDied false. For example, a hit carrying a buff for 15
        /// damage against a non-immune, living character returns true. buffSystem and MyVital are
        /// read without null checks here, so both must be assigned.
        /// </summary>
        protected virtual bool TryDamageAnimation(XDamage damageInfo)
        {
            if (BuffNames.None == damageInfo.DamageBuffName)
            {
                return false;
            }
            if (0 == damageInfo.ResultDamage)
            {
                // 데미지 값이 0, 순수 디버프 효과만 있을 경우
                return false;
            }
            if (damageInfo.DataHitmark.BlockAnimationDamage == true)
            {
                return false;
            }

            if (buffSystem.IsImmuneBuff(damageInfo.DamageBuffName))
            {
                // 대미지 효과가 무시된 경우
                return false;
            }

            if (0 == MyVital.CurrentHealth)
            {
                // 죽었을 경우
                return false;
            }

            if (IsDied)
            {
                return false;
            }

            return true;
        }

        protected void PlayAnimationDamage()
        {
            if (characterAnimator != null)
            {
                characterAnimator.AnimationDamage();
            }
        }

        /// <summary>
        /// Unlike the animation and FX, this blend plays on every damage event, including hits that
        /// deal 0 damage.
        /// </summary>
        private void PlayRendererDamage()
        {
            if (characterRenderer != null)
            {
                characterRenderer.StartBlendDamage();
            }
        }

        /// <summary>
        /// Die listener. It marks the character dead, plays the suicide animation for the Suicide
        /// hitmark or the normal death animation otherwise, resets commands, hands death to physics
        /// and then halts buffs, passives, stacks, attacks, pathing and ammo. Listeners are removed
        /// last, so they are still attached while the die callback runs.
        /// </summary>
        protected virtual void OnDie(XDamage damageInfo)
        {
            IsSpawned = false;
            IsDespawned = false;
            IsDied = true;

            if (characterAnimator != null)
            {
                if (damageInfo.HitmarkName == HitmarkNames.Suicide)
                {
                    characterAnimator.AnimationSuicide();
                }
                else
                {
                    characterAnimator.AnimationDie();
                }
            }

            if (commandSystem != null)
            {
                commandSystem.ForceResetCommand();
            }

            OnDieInPhysics();

            if (buffSystem != null)
            {
                buffSystem.Clear();
            }
            if (passiveSystem != null)
            {
                passiveSystem.Clear();
            }
            if (stackSystem != null)
            {
                stackSystem.Clear();
            }
            if (attackSystem != null)
            {
                attackSystem.StopNormalAttack();
                attackSystem.StopSkillAttackAll();
                attackSystem.StopDashAttack();
                attackSystem.StopDiveAttack();
                attackSystem.StopForceJumpAttack();
            }
            if (pathController != null)
            {
                pathController.StopMove();
            }
            if (ammoSystem != null)
            {
                ammoSystem.ClearUCAmmo();
            }

            // The attacker's facing is preferred. When there is no attacker, the character's own
            // current facing is used.
            if (damageInfo.Attacker != null)
            {
                _facingRightOfDieFX = damageInfo.Attacker.FacingRight;
            }
            else
            {
                _facingRightOfDieFX = FacingRight;
            }

            if (_onDieCallback != null)
            {
                _onDieCallback.Invoke(this);
            }

            // Passes HUDPoint to the floaty text manager's ResetFollowObject.
            if (XFloatyTextManager.Instance != null)
            {
                XFloatyTextManager.Instance.ResetFollowObject(HUDPoint);
            }

            UnregisterVitalEventListener();
        }

        /// <summary>
        /// Refuses a turn while any force velocity is applied, while the animator rejects the turn,
        /// or while the Face state is blocked. With no physics controller and no animator, only the
        /// Face block can refuse.
        /// </summary>
        public bool TryFlip()
        {
            if (physicsController != null)
            {
                if (physicsController.CheckAppliedAnyForceVelocity())
                {
                    return false;
                }
            }
            if (characterAnimator != null)
            {
                if (characterAnimator.TryTurn() == false)
                {
                    return false;
                }
            }
            if (IsBlockedState(BuffState.Face))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Faces the direction of the horizontal velocity by flipping only the sign of the local x
        /// scale, so the magnitude is kept. For example, a scale x of 1.5 with a velocity x of -2
        /// becomes -1.5. A velocity of zero leaves the scale unchanged. It does not call TryFlip,
        /// and it reads physicsController without a null check.
        /// </summary>
        public virtual void RefreshFlip()
        {
            Vector3 newLocalScale = transform.localScale;
            if (physicsController.Velocity.x > 0)
            {
                if (newLocalScale.x < 0f)
                {
                    newLocalScale.x *= -1f;
                }
            }
            else if (physicsController.Velocity.x < 0)
            {
                if (newLocalScale.x > 0f)
                {
                    newLocalScale.x *= -1f;
                }
            }
            // Ammo is given the same scale so that its facing stays mirrored with the character.
            transform.localScale = newLocalScale;
            if (ammoSystem != null)
            {
                ammoSystem.RefeshFlipAll(newLocalScale);
            }
        }

        /// <summary>
        /// Faces the target by comparing x positions. With no target, or with an equal x, the scale
        /// does not change.
        /// </summary>
        public virtual void RefreshFlipWithTarget()
        {
            if (TargetVital == null) return;

            Vector3 newLocalScale = localScale;
            if (TargetVital.position.x > position.x)
            {
                if (newLocalScale.x < 0f)
                {
                    newLocalScale.x *= -1f;
                }
            }
            else if (TargetVital.position.x < position.x)
            {
                if (newLocalScale.x > 0f)
                {
                    newLocalScale.x *= -1f;
                }
            }
            localScale = newLocalScale;
            if (ammoSystem != null)
            {
                ammoSystem.RefeshFlipAll(newLocalScale);
            }
        }

        /// <summary>
        /// Bypasses the force-velocity and animator checks that TryFlip applies, but still respects
        /// the Face block. When the Face state is blocked, the unchanged scale is written back and
        /// ammo is refreshed anyway.
        /// </summary>
        public virtual void ForceSetFlip(bool facingRight)
        {
            Vector3 newLocalScale = transform.localScale;
            if (IsBlockedState(BuffState.Face) == false)
            {
                if (facingRight)
                {
                    if (newLocalScale.x < 0f)
                    {
                        newLocalScale.x *= -1f;
                    }
                }
                else
                {
                    if (newLocalScale.x > 0f)
                    {
                        newLocalScale.x *= -1f;
                    }
                }
            }

            transform.localScale = newLocalScale;
            if (ammoSystem != null)
            {
                ammoSystem.RefeshFlipAll(newLocalScale);
            }
        }

        /// <summary>
        /// Holds a single subscriber: registering replaces any earlier action instead of adding to
        /// it. OnDespawn invokes it.
        /// </summary>
        private UnityAction<Character> _onDespawnCallback;
        public void RegisterDespawnCallback(UnityAction<Character> action)
        {
            _onDespawnCallback = action;
        }

        public void UnregisterDespawnCallback()
        {
            _onDespawnCallback = null;
        }

        /// <summary>
        /// Also holds a single subscriber, invoked in OnDie.
        /// </summary>
        private UnityAction<Character> _onDieCallback;
        public void RegisterDieCallback(UnityAction<Character> action)
        {
            _onDieCallback = action;
        }

        public void UnregisterDieCallback()
        {
            _onDieCallback = null;
        }

        public void SpawnFloatyWarningText(WarningTypes warningType)
        {
            if (floatyTextManager != null)
            {
                floatyTextManager.SpawnFloatyWarningText(warningType);
            }
        }

        /// <summary>
        /// Character data is loaded first because the drop spawner takes its DropObjectName from
        /// it. When a drop spawner exists, DataCharacter must therefore be non-null by this point.
        /// </summary>
        public override void LoadData()
        {
            LoadCharacterData();

            if (abilitySystem != null)
            {
                abilitySystem.LoadData();
            }

            if (weaponSystem != null)
            {
                weaponSystem.LoadData();
            }

            if (attackSystem != null)
            {
                attackSystem.LoadData();
            }

            if (dropObjectSpawner != null)
            {
                dropObjectSpawner.Name = DataCharacter.DropObjectName;
                dropObjectSpawner.LoadData();
            }
        }

        /// <summary>
        /// Fetches the data for TID. When the data is invalid, an error is logged and _isFlying
        /// keeps its previous value.
        /// </summary>
        protected void LoadCharacterData()
        {
            DataCharacter = JsonDataManager.FindCharacterDataClone(TID);
            if (IsValidData == true)
            {
                _isFlying = DataCharacter.IsFlying;
            }
            else
            {
                Log.Error("캐릭터 데이터를 불러오는 데 실패했습니다. {0}", Name.ToLogString());
            }
        }

        /// <summary>
        /// Does nothing with invalid data. Otherwise it applies the sorting order, the
        /// platform-ignore default and the defence settings from the loaded data.
        /// </summary>
        protected virtual void ApplyCharacterData()
        {
            if (IsValidData == false)
            {
                return;
            }

            SetRendererSortingOrder();
            SetDefaultIgnorePlatform();

            ApplyCharacterDataToDefence();
        }

        private void ApplyCharacterDataToDefence()
        {
            if (defenceSystem != null)
            {
                defenceSystem.ApplyCharacterData();
            }
        }

        /// <summary>
        /// Seeded from the data's IsFlying value in LoadCharacterData and changed afterwards only
        /// by SetFlying.
        /// </summary>
        private bool _isFlying = false;

        public bool IsFlying
        {
            get { return _isFlying; }
        }

        /// <summary>
        /// Only an actual change reapplies the MoveSpeed stat. Setting the same value again does
        /// nothing.
        /// </summary>
        public void SetFlying(bool value)
        {
            if (_isFlying != value)
            {
                _isFlying = value;

                if (statSystem != null)
                {
                    statSystem.ApplyStat(StatNames.MoveSpeed);
                }
            }
        }

        #region Input

        /// <summary>
        /// Returns false when there is no physics controller. Otherwise it returns the physics
        /// controller's own answer.
        /// </summary>
        public bool SetDirectionalInput(float x, float y)
        {
            if (physicsController == null) return false;
            return physicsController.SetDirectionalInput(x, y);
        }

        public void Move()
        {
            if (physicsController != null)
            {
                physicsController.Move();
            }
        }

        /// <summary>
        /// Acts as a kill floor: dropping below GameDefine.DEFAULT_PHYSICS_MIN_POSITION_Y calls
        /// Suicide(null) on the main vital. Nothing happens when there is no main vital.
        /// </summary>
        public void OnMove()
        {
            if (position.y < GameDefine.DEFAULT_PHYSICS_MIN_POSITION_Y)
            {
                if (MyVital != null)
                {
                    MyVital.Suicide(null);
                }
            }
        }

        /// <summary>
        /// The overload without arguments resets every force velocity. The other overload targets
        /// one name.
        /// </summary>
        public void ResetForceVelocity()
        {
            if (physicsController != null)
            {
                physicsController.ResetForceVelocityExtern();
            }
        }

        public void ResetForceVelocity(FVNames forceVelocityName)
        {
            if (physicsController != null)
            {
                physicsController.ResetForceVelocityExtern(forceVelocityName);
            }
        }

        /// <summary>
        /// Applies a force only after three gates pass in order: this character's own rules, the
        /// presence of a physics controller, and the physics controller's acceptance. After
        /// applying, it registers OnCompletedFV so the buff and trail tied to this force are
        /// removed when the force ends.
        /// </summary>
        public void SetForceVelocity(ForceVelocityMover info)
        {
            if (false == TrySetForceVelocity(info)) return;
            if (physicsController == null) return;
            if (physicsController.TryForceVelocity(info) == false) return;

            physicsController.SetForceVelocity(info);
            physicsController.SetForceVelocityCompltedEvent(OnCompletedFV);

            SetForceVelocityFlip(info);

            ActivateForceVelocityTrail(info.Data.Trail);
        }

        /// <summary>
        /// These three queries return false when there is no physics controller.
        /// </summary>
        public bool CheckAppliedAnyForceVelocity()
        {
            if (physicsController == null) return false;
            return physicsController.CheckAppliedAnyForceVelocity();
        }

        public bool CheckAppliedForceVelocityHasInputDirection()
        {
            if (physicsController == null) return false;
            return physicsController.CheckAppliedForceVelocityHasInputDirection();
        }

        public bool CheckAppliedForceVelocityPriorityIsZero()
        {
            if (physicsController == null) return false;
            return physicsController.CheckAppliedForceVelocityPriorityIsZero();
        }

        /// <summary>
        /// Jump input is passed straight to physics. The DuringFV variant is for presses made while
        /// a force velocity is active.
        /// </summary>
        public void OnJumpInputDown()
        {
            if (physicsController != null)
            {
                physicsController.OnJumpInputDown();
            }
        }

        public void OnJumpInputDownDuringFV()
        {
            if (physicsController != null)
            {
                physicsController.OnJumpInputDownDuringFV();
            }
        }

        public void OnJumpInputUp()
        {
            if (physicsController != null)
            {
                physicsController.OnJumpInputUp();
            }
        }

        /// <summary>
        /// Rejects a TID of 0, forces that ignore airborne characters while this character is not
        /// grounded, and dead characters. A force aimed at a Target is blocked by the
        /// ForceVelocityDamage state only when it is damaging and not piercing. For example, a
        /// piercing damaging push still applies. A force of any other subject is blocked by the
        /// ForceVelocityOwner state. Finally the specific TID may be blocked. collisionController
        /// and MyVital must be assigned.
        /// </summary>
        private bool TrySetForceVelocity(ForceVelocityMover info)
        {
            if (0 == info.TID) return false;
            if (info.Data.IgnoreCharacterInAir == true && collisionController.IsGrounded == false) return false;
            if (MyVital.CheckDied() == true) return false;
            if (FVSubjects.Target == info.Data.Subject)
            {
                if (IsBlockedState(BuffState.ForceVelocityDamage) == true &&
                    info.Data.IsPiercing == false && info.Data.IsDamage == true)
                {
                    return false;
                }
            }
            else
            {
                if (IsBlockedState(BuffState.ForceVelocityOwner) == true) return false;
            }
            if (IsBlockedFV(info.TID) == true) return false;
            return true;
        }

        /// <summary>
        /// Turns only for forces with a non-zero horizontal component. ReverseDirectionalFacing
        /// takes precedence over DirectionalFacing. ForceSetFlip can still be stopped by the Face
        /// block.
        /// </summary>
        private void SetForceVelocityFlip(ForceVelocityMover info)
        {
            if (false == Mathf.Approximately(0f, info.Data.ForceVelocity.x))
            {
                if (info.Data.ReverseDirectionalFacing == true)
                {
                    ForceSetFlip(false == info.FacingRight);
                }
                else if (info.Data.DirectionalFacing == true)
                {
                    ForceSetFlip(info.FacingRight);
                }
            }
        }

        /// <summary>
        /// Looks up the finished force's data by its TID, then removes its conditional buff and
        /// switches off its trail. Nothing happens if no data is found.
        /// </summary>
        private void OnCompletedFV(int forceVelocityTID)
        {
            ForceVelocityData fvData = JsonDataManager.FindForceVelocityDataClone(forceVelocityTID);
            if (fvData != null)
            {
                RemoveForceVelocityBuff(fvData.Name, fvData.Buff);
                DeactiveForceVelocityTrail(fvData.Trail);
            }
        }

        /// <summary>
        /// Only buffs whose timing is ConditionalFV are removed here. Other buffs attached to a
        /// force keep their own timing. buffSystem must be assigned.
        /// </summary>
        private void RemoveForceVelocityBuff(FVNames fvName, BuffNames buffName)
        {
            if (BuffNames.None == buffName) return;

            BuffData buffData = JsonDataManager.FindBuffDataClone(buffName);
            if (buffData == null) return;

            if (BuffTimes.ConditionalFV == buffData.Time)
            {
                buffSystem.Remove(buffName);
            }
        }

        private void ActivateForceVelocityTrail(CharacterTrailNames trailName)
        {
            if (trailController != null)
            {
                trailController.ActivateTrail(trailName);
            }
        }

        private void DeactiveForceVelocityTrail(CharacterTrailNames trailName)
        {
            if (trailController != null)
            {
                trailController.DeactivateTrail(trailName);
            }
        }

        #endregion // Input

        #region Physics

        private void OnDieInPhysics()
        {
            if (physicsController != null)
            {
                physicsController.OnDie();
            }
        }

        #endregion // Physics

        #region Auto

        /// <summary>
        /// Finds anchors by their paths under Points and rebuilds the vital lists from scratch,
        /// sorting vitals by their IsParts flag. detectSystem and chargeSystem are not assigned
        /// here; OnInit resolves them.
        /// </summary>
        public override void AutoGetComponents()
        {
            HUDPoint = transform.Find("Points/HUDPoint");
            StatePoint = transform.Find("Points/StatePoint");
            DronePoint = transform.Find("Points/DronePoint");
            InteractionPoint = transform.Find("Points/InteractionPoint");
            TalkInteractionPoint = transform.Find("Points/TalkInteractionPoint");
            WarningPoint = transform.Find("Points/WarningPoint");
            ImmunePoint = transform.Find("Points/ImmunePoint");

            MyVital = null;
            PartsVital.Clear();
            Vital[] vitals = GetComponentsInChildren<Vital>();
            if (vitals != null)
            {
                for (int i = 0; i < vitals.Length; i++)
                {
                    if (vitals[i].IsParts == true)
                    {
                        PartsVital.Add(vitals[i]);
                    }
                    else
                    {
                        MyVital = vitals[i];
                    }
                }
            }

            boxCollider2D = GetComponent<BoxCollider2D>();
            collisionController = GetComponent<CollisionController>();
            physicsController = GetComponent<PhysicsController>();

            characterAnimator = GetComponentInChildren<CharacterAnimator>();
            characterRenderer = GetComponentInChildren<CharacterRenderer>();
            FXController = GetComponentInChildren<CharacterFXController>();
            trailController = GetComponentInChildren<CharacterTrailController>();

            commandSystem = GetComponentInChildren<CommandSystem>();
            passiveSystem = GetComponentInChildren<PassiveSystem>();
            buffSystem = GetComponentInChildren<BuffSystem>();
            statSystem = GetComponentInChildren<StatSystem>();
            stackSystem = GetComponentInChildren<StackSystem>();
            abilitySystem = GetComponentInChildren<AbilitySystem>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            attackSystem = GetComponentInChildren<AttackSystem>();
            ammoSystem = GetComponentInChildren<AmmoSystem>();
            defenceSystem = GetComponentInChildren<DefenceSystem>();
            difficultySystem = GetComponentInChildren<CharacterDifficultySystem>();
            floatyTextManager = GetComponentInChildren<CharacterFloatyTextManager>();

            coreSystem = GetComponentInChildren<CoreSystem>();
            playerDetector = GetComponentInChildren<PlayerDetector>();
            projectileTraceSystem = GetComponentInChildren<ProjectileTraceSystem>();
            droneSystem = GetComponentInChildren<DroneSystem>();
            gearSystem = GetComponentInChildren<GearSystem>();
            traitSystem = GetComponentInChildren<TraitSystem>();
            skillSystem = GetComponentInChildren<SkillSystem>();
            cookingSystem = GetComponentInChildren<CookingSystem>();
            diceSystem = GetComponentInChildren<DiceSystem>();
            behaviourTree = GetComponent<BehaviourTreeOwner>();

            monsterPatrolSystem = GetComponentInChildren<MonsterPatrolSystem>();
            monsterFlashSystem = GetComponentInChildren<MonsterFlashSystem>();
            blinkSystem = GetComponentInChildren<MonsterBlinkSystem>();
            pathController = GetComponentInChildren<PathController>();
            chaseSystem = GetComponentInChildren<ChaseSystem>();

            dropObjectSpawner = GetComponentInChildren<DropObjectSpawner>();

            countdownSystem = GetComponentInChildren<CountdownSystem>();
            patternSystem = GetComponentInChildren<PatternSystem>();
        }

        /// <summary>
        /// Loads the data first because whether a DefenceSystem is added depends on UseDefence.
        /// Missing systems are created under named child objects. AddAmmoComponent runs before
        /// AddAttackComponent, so ammo is added only if an attack system already existed.
        /// </summary>
        public override void AutoAddComponents()
        {
            LoadCharacterData();

            if (boxCollider2D == null)
            {
                boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
            }
            if (collisionController == null)
            {
                collisionController = gameObject.AddComponent<CollisionController>();
            }
            if (physicsController == null)
            {
                physicsController = gameObject.AddComponent<PhysicsController>();
            }

            if (abilitySystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Ability", transform);
                abilitySystem = go.AddComponent<AbilitySystem>();
            }

            AddAmmoComponent();

            if (buffSystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Buff", transform);
                buffSystem = go.AddComponent<BuffSystem>();
            }

            AddCommandComponent();

            if (defenceSystem == null)
            {
                if (DataCharacter != null)
                {
                    if (DataCharacter.UseDefence == true)
                    {
                        GameObject go = GameObjectEx.CreateGameObject("Defence", transform);
                        defenceSystem = go.AddComponent<DefenceSystem>();
                    }
                }
            }

            if (difficultySystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Difficulty", transform);
                difficultySystem = go.AddComponent<CharacterDifficultySystem>();
            }

            if (floatyTextManager == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Floaty Text", transform);
                floatyTextManager = go.AddComponent<CharacterFloatyTextManager>();
            }

            if (passiveSystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Passive", transform);
                passiveSystem = go.AddComponent<PassiveSystem>();
            }

            AddRendererComponents();

            // The FX and trail controllers are added to the animator's object, so
            // characterAnimator must exist by now, either found earlier or created by
            // AddRendererComponents.
            if (FXController == null)
            {
                FXController = characterAnimator.gameObject.AddComponent<CharacterFXController>();
            }
            if (trailController == null)
            {
                trailController = characterAnimator.gameObject.AddComponent<CharacterTrailController>();
            }

            if (stackSystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Stack", transform);
                stackSystem = go.AddComponent<StackSystem>();
            }

            if (statSystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Stat", transform);
                statSystem = go.AddComponent<StatSystem>();
            }

            if (MyVital == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Vital", transform);
                MyVital = go.AddComponent<Vital>();
            }

            if (weaponSystem == null)
            {
                GameObject go = GameObjectEx.CreateGameObject("Weapon & Attack", transform);
                weaponSystem = go.AddComponent<WeaponSystem>();
            }

            AddAttackComponent();
            AddPoints();
        }

        /// <summary>
        /// Loads and applies the data, tags the object as a Character, and backfills
        /// CharacterNameString from Name.
        /// </summary>
        public override void AutoSetting()
        {
            LoadCharacterData();

            ApplyCharacterData();

            GameTag.SetTag(gameObject, GameTags.Character);

            if (string.IsNullOrEmpty(CharacterNameString) == true && CharacterNames.None != Name)
            {
                CharacterNameString = Name.ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        /// <summary>
        /// Unity editor callback. A string that converts to None leaves Name as it was, so Name is
        /// never cleared this way.
        /// </summary>
        private void OnValidate()
        {
            if (string.IsNullOrEmpty(CharacterNameString) == false)
            {
                CharacterNames name = EnumConverter.ConvertToCharacter(CharacterNameString);
                if (CharacterNames.None != name)
                {
                    Name = name;
                }
            }
        }

        /// <summary>
        /// Empty hooks that AutoAddComponents calls so subclasses can add their command, attack and
        /// renderer parts.
        /// </summary>
        protected virtual void AddCommandComponent()
        {
        }

        protected virtual void AddAttackComponent()
        {
        }

        protected virtual void AddRendererComponents()
        {
        }

        /// <summary>
        /// Reuses an existing Points child or creates one, then creates only the anchors that are
        /// missing, including DronePoint. Only ImmunePoint is given an explicit local offset, 0.75
        /// units up.
        /// </summary>
        protected void AddPoints()
        {
            Transform pointRoot = transform.Find("Points");
            if (pointRoot == null)
            {
                GameObject go = new GameObject("Points");
                go.transform.SetParent(transform);
                pointRoot = go.transform;
            }
            if (HUDPoint == null)
            {
                GameObject go = new GameObject("HUDPoint");
                go.transform.SetParent(pointRoot);
                HUDPoint = go.transform;
            }
            if (StatePoint == null)
            {
                GameObject go = new GameObject("StatePoint");
                go.transform.SetParent(pointRoot);
                StatePoint = go.transform;
            }
            if (DronePoint == null)
            {
                GameObject go = new GameObject("DronePoint");
                go.transform.SetParent(pointRoot);
                DronePoint = go.transform;
            }
            if (InteractionPoint == null)
            {
                GameObject go = new GameObject("InteractionPoint");
                go.transform.SetParent(pointRoot);
                InteractionPoint = go.transform;
            }
            if (TalkInteractionPoint == null)
            {
                GameObject go = new GameObject("TalkInteractionPoint");
                go.transform.SetParent(pointRoot);
                TalkInteractionPoint = go.transform;
            }
            if (WarningPoint == null)
            {
                GameObject go = new GameObject("WarningPoint");
                go.transform.SetParent(pointRoot);
                WarningPoint = go.transform;
            }
            if (ImmunePoint == null)
            {
                GameObject go = new GameObject("ImmunePoint");
                go.transform.SetParent(pointRoot);
                ImmunePoint = go.transform;
                ImmunePoint.transform.localPosition = new Vector3(0f, 0.75f);
            }
        }

        /// <summary>
        /// Adds an ammo system only when none exists, an attack system is present, and the normal
        /// Attack entity has a hitmark that uses ammo. Any missing link in that chain stops it
        /// silently.
        /// </summary>
        protected void AddAmmoComponent()
        {
            if (ammoSystem != null)
            {
                return;
            }

            if (attackSystem == null)
            {
                return;
            }

            AttackEntity entity = attackSystem.GetAttackEntity(CharacterAttackTypes.Attack);
            if (entity == null)
            {
                return;
            }

            if (entity.DataHitmark == null)
            {
                return;
            }

            if (entity.DataHitmark.UseAmmo == false)
            {
                return;
            }

            GameObject go = GameObjectEx.CreateGameObject("Ammo", transform);
            ammoSystem = go.AddComponent<AmmoSystem>();
        }

        #endregion // Auto

        /// <summary>
        /// Damage FX play only for hits whose TargetCharacter is this character, with non-zero
        /// result damage, that are not status effects, and whose hitmark does not ignore character
        /// VFX.
        /// </summary>
        protected bool TrySpawnDamageCharacterFX(XDamage damageInfo)
        {
            if (damageInfo.TargetCharacter == null) return false;
            if (damageInfo.TargetCharacter != this) return false;
            if (0 == damageInfo.ResultDamage) return false;
            if (damageInfo.IsStatusEffect == true) return false;
            if (damageInfo.DataHitmark.IgnoreDamageCharacterVFX == true) return false;
            return true;
        }

        /// <summary>
        /// Clears the FX controller and despawns the barrier's VFX and progress bar. MyVital must
        /// be assigned, because its barrier is read without a null check.
        /// </summary>
        public void ClearVFX()
        {
            if (FXController != null)
            {
                FXController.Clear();
            }

            if (MyVital.barrier != null)
            {
                MyVital.barrier.DespawnVFX();
                MyVital.barrier.DespawnProgressBar(true);
            }
        }

        protected void SpawnDefanceCharacterFX()
        {
            if (FXController != null)
            {
                FXController.SpawnFX(CharacterFXTypes.Defance);
            }
        }

        protected void SpawnDamageCharacterFX()
        {
            if (FXController != null)
            {
                FXController.SpawnFX(CharacterFXTypes.Damage);
            }
        }

        /// <summary>
        /// Resolves the interface-typed systems from children, then sets up fallback anchor points.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            blinkSystem = GetComponentInChildren<IBlinkSystem>();
            detectSystem = GetComponentInChildren<IDetectSystem>();
            chargeSystem = GetComponentInChildren<IChargeSystem>();
            SetupPoint();
        }

        /// <summary>
        /// The order matters: data is loaded, then applied, then the collider is resized, and only
        /// then does the first OnSpawn run.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            LoadData();

            ApplyCharacterData();
            ResizeMonsterColldier();

            OnSpawn();
        }

        /// <summary>
        /// Does nothing while isStarted is false, so pool spawns that arrive before start are
        /// skipped. Health is set to a maximum of 1 and refilled before the systems initialize. The
        /// stat system is initialized and all stats are applied last, after the buff, passive and
        /// attack systems.
        /// </summary>
        public virtual void OnSpawn()
        {
            if (isStarted == false) return;

            ResetValues();

            AnimatorSpawn();
            SpawnRenderer();
            SpawnFX(CharacterFXTypes.Spawn);
            RegisterVitalEventListener();
            RegisterInManager();

            if (MyVital != null)
            {
                MyVital.health.SetMaxValue(1);
                MyVital.health.ResetCurrentValue();
            }
            if (abilitySystem != null)
            {
                abilitySystem.Initialize();
            }
            if (coreSystem != null)
            {
                coreSystem.Initialize();
            }
            if (gearSystem != null)
            {
                gearSystem.Initialize();
            }
            if (traitSystem != null)
            {
                traitSystem.Initialize();
            }
            if (weaponSystem != null)
            {
                weaponSystem.Initialize();
            }
            if (cookingSystem != null)
            {
                cookingSystem.Initialize();
            }
            if (diceSystem != null)
            {
                diceSystem.Initialize();
            }
            if (droneSystem != null)
            {
                droneSystem.OnSpawn();
            }
            if (chargeSystem != null)
            {
                chargeSystem.Initialize();
            }
            if (difficultySystem != null)
            {
                difficultySystem.Initialize();
            }
            if (detectSystem != null)
            {
                detectSystem.Initialize();
            }
            if (patternSystem != null)
            {
                patternSystem.LoadPatterns();
            }
            if (stackSystem != null)
            {
                stackSystem.Initialize();
            }

            if (buffSystem != null)
            {
                buffSystem.Initialize();
            }
            if (passiveSystem != null)
            {
                passiveSystem.Initialize();
            }
            if (attackSystem != null)
            {
                attackSystem.Initialize();
            }
            if (statSystem != null)
            {
                statSystem.Initialize();
                statSystem.ApplyAll();
            }
        }

        private void AnimatorSpawn()
        {
            if (characterAnimator != null)
            {
                characterAnimator.AnimatorSpawn();
            }
        }

        private void SpawnRenderer()
        {
            if (characterRenderer != null)
            {
                characterRenderer.SpawnRenderer();
            }
        }

        /// <summary>
        /// Multiplies the data's sorting order by 100. For example, 3 becomes 300.
        /// </summary>
        private void SetRendererSortingOrder()
        {
            if (characterRenderer != null)
            {
                characterRenderer.SetSortingOrder(DataCharacter.SortingOrder * 100);
            }
        }

        /// <summary>
        /// Takes the flying flag from the data, not from _isFlying, so a later SetFlying call does
        /// not change this default.
        /// </summary>
        private void SetDefaultIgnorePlatform()
        {
            if (collisionController != null)
            {
                collisionController.SetDefaultIgnorePlatform(DataCharacter.IsFlying);
            }
        }

        private void SpawnFX(CharacterFXTypes fXType)
        {
            if (FXController != null)
            {
                FXController.SpawnFX(fXType);
            }
        }

        /// <summary>
        /// False until the first death. OnDespawn does not reset it, so the value from the last
        /// death remains after the character is pooled.
        /// </summary>
        public bool FacingRightOfDieFX
        {
            get { return _facingRightOfDieFX; }
        }
    }
}
