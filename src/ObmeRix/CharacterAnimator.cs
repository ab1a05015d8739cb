/*
 * Drives a character's Unity Animator and keeps a set of flags for the actions whose animations
 * are running. Commands, physics readings and animation events from the owning character become
 * animator parameters or owner calls. Physics values are cached, so LateUpdate only rewrites them
 * when velocity or contacts change. State enter and exit notifications are dispatched by state
 * name to handlers that add or remove flags and apply buffs, effects or owner actions. The Try
 * methods refuse new actions while listed flags are set, and per-attack animation names can be
 * swapped at runtime and restored to the defaults loaded at spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// Unity adds an Animator when this component is added in the editor and blocks removing it, so
    /// the GetComponent&lt;Animator&gt;() lookups normally find one; the Animator null checks
    /// throughout still cover the case where none is assigned.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class CharacterAnimator : XBehaviour, IAnimatorStateMachine
    {
        /// <summary>
        /// The set of actions whose animations are running. This class only ever adds entries with
        /// the value true and removes them instead of setting them false, so presence alone
        /// decides. Sleep, AnimatorSpawn, AnimatorDespawn, AnimationDamage and
        /// AnimationReceiveWeapon wipe the whole set.
        /// </summary>
        private Dictionary<PlayingAnimationStates, bool> playingAnimations = new Dictionary<PlayingAnimationStates, bool>();
        /// <summary>
        /// Holds the inspector animation names, captured by InitializeAnimationNames.
        /// ResetAnimationName copies from here to undo ChangeAnimationName. The table is cleared
        /// only when AttackAnimations is empty.
        /// </summary>
        private Dictionary<CharacterAttackTypes, string> defaultAttackAnimationNames = new Dictionary<CharacterAttackTypes, string>();

        /// <summary>
        /// Holds the current animation state name for each attack type. The Animation* play methods
        /// read it before falling back to a fixed state name. It starts as a copy of the defaults
        /// and can be overridden with ChangeAnimationName; subclasses may also read or edit it
        /// directly.
        /// </summary>
        protected Dictionary<CharacterAttackTypes, string> attackAnimationNames = new Dictionary<CharacterAttackTypes, string>();

        // 캐릭터 사망시
        public string CustomDieAnimationName = "Die";   // 캐릭터가 사망할 때 사용하는 사망 애니메이션의 이름


        // 물리 파라메터 (자주 쓰는 파라메터는 여기에 캐싱하여 사용)
        private float SpeedX = 0f;                          // 가로 이동속도
        /// <summary>
        /// SpeedX through IsRightCollision mirror the values the animator last accepted.
        /// CheckChangedPhysicsAnimatorParameters compares them with the owner's live physics and
        /// collision readings. Each field is updated only when the animator write for it reports
        /// success.
        /// </summary>
        private float SpeedY = 0f;                          // 세로 이동속도
        private float ForceSpeedX = 0f;                     // 가로 강제 이동속도
        private float ForceSpeedY = 0f;                     // 세로 강제 이동속도
        private bool IsGrounded = false;                    // 지면에 붙어있는지
        private bool IsLeftCollision = false;               // 왼쪽 충돌체크
        private bool IsRightCollision = false;              // 오른쪽 충돌체크


        /// <summary>
        /// Left unassigned, it is found as the first Character up the hierarchy. It supplies the
        /// physics, collision, attack, ability, ammo, buff and vital systems that the state
        /// handlers and animation events drive.
        /// </summary>
        public Character Owner;                                 // 소유자
        /// <summary>
        /// Filled from this GameObject when unassigned. Most parameter writes go through the
        /// UpdateAnimator...IfExists helpers, and the physics update uses their bool result to
        /// decide whether to refresh its cache.
        /// </summary>
        public Animator Animator;                             // 내부의 애니메이터
        /// <summary>
        /// Optional: every effect spawn in this class checks it for null first and does nothing
        /// without it.
        /// </summary>
        public CharacterFXController FXController;              // FX 컨트롤러

        /// <summary>
        /// Each AttackAnimations entry pairs an attack type with a state name. When
        /// InitializeAnimationNames runs at spawn, the first entry for each type wins.
        /// </summary>
        [Header("== Attack ==")]
        public XCharacterAttackAnimation[] AttackAnimations;    // 공격 애니메이션
        public bool IsAttacking;                               // 공격중인지


        [Space, Header("== Use Animations ==")]
        public bool UseAttackDirection;                     // 전조 및 후속동작 사용 할 건지?
        /// <summary>
        /// When set and the owner's weapon is not WeaponNames.None, AnimationSkill builds the state
        /// name from the weapon's enum name followed by Skill.
        /// </summary>
        public bool UseWeaponSkillAnimation;                // 캐릭터의 무기에 맞는 스킬 애니메이션을 사용할 건지?
        /// <summary>
        /// AnimationTurn plays Turn and sets the Turn flag only when this is true; otherwise a turn
        /// leaves the flags untouched.
        /// </summary>
        public bool UseTurnAnimation = false;               // 방향전환시 필요한지?
        /// <summary>
        /// TryFlash returns false whenever this is off, whatever the flags say.
        /// </summary>
        public bool UseFlashAnimation;                      // 캐릭터 커맨드 Flash 할 때 필요한지?
        public bool UseForceJumpAnimation;                  // 캐릭터 커맨드 ForceJump 할 때 필요한지?
        /// <summary>
        /// AnimationDie uses this to play CustomDieAnimationName when no Dying name is mapped, and
        /// AnimationSuicide uses it to play the same name.
        /// </summary>
        public bool UseCustomDieAnimation;                  // 캐릭터가 사망할 때 사용할 사망 애니메이션
        /// <summary>
        /// TryReceive refuses unless this is set.
        /// </summary>
        public bool UseReceiveAnimation;


        /// <summary>
        /// Holds the last command written to the animator, so UpdateAnimatorParameters can skip
        /// repeat writes. ResetAnimatorParameters resets it while zeroing DirectionalX and
        /// DirectionalY, which keeps the cache and the animator in step.
        /// </summary>
        private CommandInfo m_animatorCommand;              // 마지막 커맨드 정보


        /// <summary>
        /// The blocking list last built by a Try method; each call rebuilds it.
        /// </summary>
        protected PlayingAnimationStates[] _ignoreAnimations;
        /// <summary>
        /// Receives the first blocking flag found by the last Try check, or None when nothing
        /// blocked, for subclasses to inspect.
        /// </summary>
        protected PlayingAnimationStates _playingAnimation;

        /// <summary>
        /// Returns true as soon as any live reading differs from its cached mirror. Horizontal
        /// speeds are compared as absolute values, which is also what gets written. So a character
        /// reversing from 3 to -3 counts as unchanged, while vertical values keep their sign and -3
        /// against 3 counts as a change.
        /// </summary>
        private bool CheckChangedPhysicsAnimatorParameters()
        {
            if (this.SpeedX != Mathf.Abs(Owner.physicsController.Velocity.x))
            {
                return true;
            }

            if (this.SpeedY != Owner.physicsController.Velocity.y)
            {
                return true;
            }

            if (this.ForceSpeedX != Mathf.Abs(Owner.physicsController.ForceVelocity.x))
            {
                return true;
            }

            if (this.ForceSpeedY != Owner.physicsController.ForceVelocity.y)
            {
                return true;
            }

            if (this.IsGrounded != Owner.collisionController.IsGrounded)
            {
                return true;
            }

            if (this.IsLeftCollision != Owner.collisionController.IsLeftCollision)
            {
                return true;
            }

            if (this.IsRightCollision != Owner.collisionController.IsRightCollision)
            {
                return true;
            }

            return false;
        }

        // 애니메이터의 파라미터를 초기화한다
        public void ResetAnimatorParameters()
        {
            // Clears the command cache and zeroes the directional inputs and IsDied. Speeds and
            // contact flags are left alone, because LateUpdate refreshes those from physics.
            if (Animator != null)
            {
                m_animatorCommand.Reset();

                UpdateAnimatorParameter("DirectionalX", 0f);
                UpdateAnimatorParameter("DirectionalY", 0f);

                UpdateDied(false);
            }
        }

        // Physics 애니메이션 파라메터를 초기화 한다
        public void ResetPhysicsAnimatorParameters()
        {
            // Writes the cached mirror back into the animator instead of live physics. With SpeedX
            // cached at 4, the animator gets 4 even if the character has stopped. The next
            // LateUpdate then sees 4 against a live 0 and writes 0.
            if (Animator == null)
            {
                return;
            }

            Animator.UpdateAnimatorFloatIfExists("SpeedX", SpeedX);
            Animator.UpdateAnimatorFloatIfExists("SpeedY", SpeedY);

            Animator.UpdateAnimatorFloatIfExists("ForceSpeedX", ForceSpeedX);
            Animator.UpdateAnimatorFloatIfExists("ForceSpeedY", ForceSpeedY);

            UpdateAnimatorParameter("IsGrounded", IsGrounded);
            UpdateAnimatorParameter("IsLeftCollision", IsLeftCollision);
            UpdateAnimatorParameter("IsRightCollision", IsRightCollision);
        }

        // 명령수행에 따른 애니메이션
        public virtual void UpdateAnimatorParameters(CommandInfo command)
        {
            // Skips the write when the command equals the last one. Otherwise it stores Clone() of
            // the command and writes only the two directional axes; overrides may write more from
            // the same command.
            if (Animator != null)
            {
                if (m_animatorCommand.Equals(command))
                {
                    return;
                }
                // The cache is updated before the writes. A repeat of the same command therefore
                // returns at the Equals check even if a directional parameter is missing from the
                // controller.
                m_animatorCommand = command.Clone();

                Animator.UpdateAnimatorFloatIfExists("DirectionalX", command.directionalX);
                Animator.UpdateAnimatorFloatIfExists("DirectionalY", command.directionalY);
            }
        }

        /// <summary>
        /// Returns whether the bool parameter was written. The result is false for a missing
        /// animator, an empty name, or a write the helper rejects. UpdatePhysicsAnimatorParameters
        /// relies on it to decide whether each cached contact flag changes.
        /// </summary>
        public bool UpdateAnimatorParameter(string parameterName, bool parameterValue)
        {
            if (Animator == null || string.IsNullOrEmpty(parameterName))
            {
                return false;
            }

            bool isUpdated = Animator.UpdateAnimatorBoolIfExists(parameterName, parameterValue);
            return isUpdated;
        }

        /// <summary>
        /// The float variant, with no result. Callers that pass an int, such as
        /// UpdateAnimatorParameterWithCore, land here through the implicit int-to-float conversion.
        /// </summary>
        public void UpdateAnimatorParameter(string parameterName, float parameterValue)
        {
            if (Animator == null || string.IsNullOrEmpty(parameterName))
            {
                return;
            }
            Animator.UpdateAnimatorFloatIfExists(parameterName, parameterValue);
        }

        /// <summary>
        /// Only raises the value. With the parameter at 2, a request of 1 is ignored and a request
        /// of 3 is written; an equal value is also skipped. Lowering the value needs
        /// UpdateAnimatorParameter instead.
        /// </summary>
        public void UpdateAnimatorParameterWithPriority(string parameterName, float parameterValue)
        {
            if (Animator == null || string.IsNullOrEmpty(parameterName))
            {
                return;
            }

            float currentParameterValue = Animator.GetFloat(parameterName);
            if (currentParameterValue < parameterValue)
            {
                Animator.UpdateAnimatorFloatIfExists(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Virtual, so subclasses can intercept triggers. It does nothing when there is no animator
        /// or the name is empty.
        /// </summary>
        public virtual void UpdateAnimatorTriggerParameter(string triggerName)
        {
            if (Animator == null || string.IsNullOrEmpty(triggerName))
            {
                return;
            }

            Animator.UpdateAnimatorTriggerIfExists(triggerName);
        }

        // 공격 애니메이션 예비동작이나 후속동작을 사용할 때의 파라메터
        public void UpdateAnimatorAttackOrderParameter(int order)
        {
            if (Animator != null)
            {
                // AnimationAirAttack also forces AttackOrder back to 0.
                Animator.UpdateAnimatorFloatIfExists("AttackOrder", order);
            }
        }

        // 스킬 애니메이션
        public void UpdateAnimatorSkillOrderParameter(int order)
        {
            // Uses the same pattern as AttackOrder, but for SkillOrder. The int becomes a float
            // parameter, so order 2 is stored as 2.0.
            if (Animator != null)
            {
                Animator.UpdateAnimatorFloatIfExists("SkillOrder", order);
            }
        }

        // 물리 애니메이션
        public virtual void UpdatePhysicsAnimatorParameters()
        {
            // Runs every LateUpdate. Nothing is written unless a reading changed since the last
            // accepted write, so a frame with no change costs only the comparison.
            if (Animator == null)
            {
                return;
            }

            if (Owner.physicsController == null)
            {
                return;
            }

            if (CheckChangedPhysicsAnimatorParameters())
            {
                // Each write updates its cache only if the animator accepted it, which keeps the
                // cache and the animator matched parameter by parameter.
                if (Animator.UpdateAnimatorFloatIfExists("SpeedX", Mathf.Abs(Owner.physicsController.Velocity.x)))
                {
                    SpeedX = Mathf.Abs(Owner.physicsController.Velocity.x);
                }

                if (Animator.UpdateAnimatorFloatIfExists("SpeedY", Owner.physicsController.Velocity.y))
                {
                    SpeedY = Owner.physicsController.Velocity.y;
                }

                // While a force is applied, the force speeds come from ForceVelocity, with the
                // horizontal one made absolute. Otherwise both are driven to 0.
                if (Owner.physicsController.CheckAppliedAnyForceVelocity())
                {
                    if (Animator.UpdateAnimatorFloatIfExists("ForceSpeedX", Mathf.Abs(Owner.physicsController.ForceVelocity.x)))
                    {
                        ForceSpeedX = Mathf.Abs(Owner.physicsController.ForceVelocity.x);
                    }

                    if (Animator.UpdateAnimatorFloatIfExists("ForceSpeedY", Owner.physicsController.ForceVelocity.y))
                    {
                        ForceSpeedY = Owner.physicsController.ForceVelocity.y;
                    }
                }
                else
                {
                    if (Animator.UpdateAnimatorFloatIfExists("ForceSpeedX", 0))
                    {
                        ForceSpeedX = 0f;
                    }

                    if (Animator.UpdateAnimatorFloatIfExists("ForceSpeedY", 0))
                    {
                        ForceSpeedY = 0f;
                    }
                }

                // Contact flags go through the bool overload, whose result gates each cache
                // update. Without a collision controller the three cached flags keep their last
                // values.
                if (Owner.collisionController != null)
                {
                    if (UpdateAnimatorParameter("IsGrounded", Owner.collisionController.IsGrounded))
                    {
                        IsGrounded = Owner.collisionController.IsGrounded;
                    }

                    if (UpdateAnimatorParameter("IsLeftCollision", Owner.collisionController.IsLeftCollision))
                    {
                        IsLeftCollision = Owner.collisionController.IsLeftCollision;
                    }

                    if (UpdateAnimatorParameter("IsRightCollision", Owner.collisionController.IsRightCollision))
                    {
                        IsRightCollision = Owner.collisionController.IsRightCollision;
                    }
                }
            }
        }

        public void UpdateAnimatorAbilityParameters(bool useWallSliding)
        {
            if (Animator == null)
            {
                return;
            }

            // UseWallSliding is the only ability parameter written here.
            UpdateAnimatorParameter("UseWallSliding", useWallSliding);
        }

        // 애니메이터의 재생 속도 변경
        public void UpdateAnimatorSpeed(float animatorSpeed)
        {
            // Scales the playback of every state, where 1 is normal speed. ResetAnimatorSpeed
            // restores 1, and AnimationDie and AnimationSuicide call it first.
            if (Animator != null)
            {
                Animator.speed = animatorSpeed;
            }
        }

        // 애니메이터의 재생 속도 리셋
        public void ResetAnimatorSpeed()
        {
            if (Animator != null)
            {
                Animator.speed = 1f;
            }
        }

        // 공속 변화에 따른 애니메이션 속도 업데이트
        public void UpdateAnimatorAttackSpeedParameter(float attackSpeed)
        {
            if (Animator != null)
            {
                // Stored as the AttackSpeed float. Unlike UpdateAnimatorSpeed, this leaves
                // Animator.speed alone, so it affects only the states in the controller that read
                // this parameter.
                Animator.UpdateAnimatorFloatIfExists("AttackSpeed", attackSpeed);
            }
        }

        // 이속 변화에 따른 애니메이션 속도 업데이트
        public void UpdateAnimatorMoveSpeedParameter(float moveSpeed)
        {
            if (Animator != null)
            {
                // The MoveSpeed counterpart: only states that read the parameter are affected.
                Animator.UpdateAnimatorFloatIfExists("MoveSpeed", moveSpeed);
            }
        }

        // 무기코드에 따른 애니메이션 진행
        public void UpdateAnimatorWeaponParameter(int weaponTID)
        {
            if (Animator != null)
            {
                // Only the last decimal digit of the ID reaches the animator, so 1023 gives 3 and
                // 1020 gives 0. C# keeps the sign of the dividend, so -7 would give -7.
                Animator.UpdateAnimatorFloatIfExists("Weapon", weaponTID % 10);
            }
        }

        public void UpdateBattleReady(bool value)
        {
            // Writes IsBattleReady. The BattleReady state's enter and exit handlers maintain the
            // matching flag separately.
            UpdateAnimatorParameter("IsBattleReady", value);
        }

        // 애니메이터의 Died 파라미터 변경
        public void UpdateDied(bool value)
        {
            // AnimationDie sets this one frame after requesting the death state, and
            // ResetAnimatorParameters clears it.
            UpdateAnimatorParameter("IsDied", value);
        }

        // 애니메이터의 Groggy 파라미터 변경
        public void UpdateGroggy(bool value)
        {
            // Sets only the parameter; AnimationGroggy triggers or plays the state separately.
            UpdateAnimatorParameter("IsGroggy", value);
        }

        /// <summary>
        /// True only when the action has an entry. Because this class stores entries as true, the
        /// value check passes for every existing key.
        /// </summary>
        public bool CheckPlayingAnimation(PlayingAnimationStates animationName)
        {
            if (!playingAnimations.ContainsKey(animationName))
            {
                return false;
            }

            if (playingAnimations[animationName])
            {
                return true;
            }

            return false;
        }

        // 진행되는 어떤 동작이 하나라도 있다면 return true
        public bool CheckPlayingAnimations(PlayingAnimationStates[] aniNames, out PlayingAnimationStates playingAniName)
        {
            // Walks the candidates in array order and reports the first one that is playing, so
            // the order decides which blocker is reported. With Attack and Damage both set and the
            // list Spawn, Damage, Attack, it returns Damage. An empty set or a null or empty list
            // gives false and None.
            if (playingAnimations.Count > 0 && aniNames != null && aniNames.Length > 0)
            {
                for (int i = 0; i < aniNames.Length; i++)
                {
                    if (!playingAnimations.ContainsKey(aniNames[i]))
                    {
                        continue;
                    }

                    if (playingAnimations[aniNames[i]])
                    {
                        playingAniName = aniNames[i];
                        return true;
                    }
                }
            }

            playingAniName = PlayingAnimationStates.None;
            return false;
        }

        public void AddPlayingAnimation(PlayingAnimationStates animationName)
        {
            // Duplicates are ignored because flags are not counted. Two adds followed by one
            // remove leave the action not playing.
            if (!playingAnimations.ContainsKey(animationName))
            {
                playingAnimations.Add(animationName, true);
            }
        }

        public void RemovePlayingAnimation(PlayingAnimationStates animationName)
        {
            // Removing an absent action does nothing.
            if (playingAnimations.ContainsKey(animationName))
            {
                playingAnimations.Remove(animationName);
            }
        }

        public void ClearPlayingAnimation()
        {
            playingAnimations.Clear();
        }

        /// <summary>
        /// Maps a state name to its enter handler. Checks run in order and only the first match
        /// fires, so each state reaches exactly one handler. Several names share a handler, such as
        /// Attack and AttackReady or the five Skill names. Names not listed here, Turn among them,
        /// do nothing on enter.
        /// </summary>
        public virtual void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName("WakeUp"))
            {
                OnAnimatorWakeUpStateEnter();
            }
            else if (stateInfo.IsName("Sleep"))
            {
                OnAnimatorSleepStateEnter();
            }
            else if (stateInfo.IsName("Spawn"))
            {
                OnAnimatorSpawnStateEnter();
            }
            else if (stateInfo.IsName("Revive"))
            {
                OnAnimatorReviveStateEnter();
            }
            else if (stateInfo.IsName("Explosion"))
            {
                OnAnimatorExplosionStateEnter();
            }
            else if (stateInfo.IsName("BattleReady"))
            {
                OnAnimatorBattleReadyStateEnter();
            }
            else if (stateInfo.IsName("Crouch"))
            {
                OnAnimatorCrouchStateEnter();
            }
            else if (stateInfo.IsName("Landing"))
            {
                OnAnimatorLandingStateEnter();
            }
            else if (stateInfo.IsName("WallSliding"))
            {
                OnAnimatorWallSlidingStateEnter();
            }
            else if (stateInfo.IsName("AirAttack"))
            {
                OnAnimatorAirAttackStateEnter();
            }
            else if (stateInfo.IsName("Attack"))
            {
                OnAnimatorAttackStateEnter();
            }
            else if (stateInfo.IsName("AttackReady"))
            {
                // AttackReady enters the same handler as Attack, so the Attack flag and buff are
                // already active during the ready pose.
                OnAnimatorAttackStateEnter();
            }
            else if (stateInfo.IsName("SubWeapon"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("Charge"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("ChargeAttack"))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (stateInfo.IsName("SkillAttackStart"))
            {
                // The start and loop states of skill attacks and fires all enter the Skill
                // handler. Passing through several of them sets the Skill flag only once, while
                // AddAnimationBuff runs on each entry.
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("SkillFireStart"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("SkillAttack"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("SkillFire"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("Skill"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("Defence"))
            {
                OnAnimatorDefenceStateEnter();
            }
            else if (stateInfo.IsName("Damage"))
            {
                OnAnimatorDamageStateEnter();
            }
            else if (stateInfo.IsName("Die"))
            {
                OnAnimatorDieStateEnter();
            }
            else if (stateInfo.IsName("Dead"))
            {
                // Entering Dead despawns the owner, and there is no exit handling for it.
                OnAnimatorDeadStateEnter();
            }
            else if (stateInfo.IsName("Suicide"))
            {
                OnAnimatorSuicideStateEnter();
            }
            else if (stateInfo.IsName("Receive"))
            {
                OnAnimatorReceiveStateEnter();
            }
            else if (stateInfo.IsName("Reload"))
            {
                OnAnimatorReloadStateEnter();
            }
            else if (stateInfo.IsName("Barrier"))
            {
                OnAnimatorBarrierStateEnter();
            }
            else if (stateInfo.IsName("DiveAttackStart"))
            {
                OnAnimatorDiveAttackStartStateEnter();
            }
            else if (stateInfo.IsName("DiveAttack"))
            {
                OnAnimatorDiveAttackStateEnter();
            }
            else if (stateInfo.IsName("DiveAttackEnd"))
            {
                OnAnimatorDiveAttackEndStateEnter();
            }
            else if (stateInfo.IsName("DashStart"))
            {
                OnAnimatorDashStartStateEnter();
            }
            else if (stateInfo.IsName("Dash"))
            {
                OnAnimatorDashStateEnter();
            }
            else if (stateInfo.IsName("DashAttack"))
            {
                OnAnimatorDashAttackStateEnter();
            }
            else if (stateInfo.IsName("DashEnd"))
            {
                OnAnimatorDashEndStateEnter();
            }
            else if (stateInfo.IsName("ForceJumpStart"))
            {
                OnAnimatorForceJumpStartStateEnter();
            }
            else if (stateInfo.IsName("ForceJump"))
            {
                OnAnimatorForceJumpStateEnter();
            }
            else if (stateInfo.IsName("ForceJumpEnd"))
            {
                OnAnimatorForceJumpEndStateEnter();
            }
            else if (stateInfo.IsName("Blink"))
            {
                OnAnimatorBlinkStateEnter();
            }
            else if (stateInfo.IsName("Flash"))
            {
                OnAnimatorFlashStateEnter();
            }
            else if (stateInfo.IsName("Knockback"))
            {
                OnAnimatorKnockbackStateEnter();
            }
            else if (stateInfo.IsName("Equip"))
            {
                OnAnimatorEquipStateEnter();
            }
            else if (stateInfo.IsName("SelectCore"))
            {
                OnAnimatorCoreStateEnter();
            }
            else if (stateInfo.IsName("GainCore"))
            {
                OnAnimatorCoreStateEnter();
            }
            else if (stateInfo.IsName("Transform"))
            {
                OnAnimatorTransformStateEnter();
            }
        }

        /// <summary>
        /// Mirrors the enter dispatch for exits, but the names differ. Exits use SkillAttackEnd and
        /// SkillFireEnd instead of the Start names. Turn, DashFailed and DownJump appear only here.
        /// Sleep, Landing and Dead have no exit handling.
        /// </summary>
        public virtual void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName("WakeUp"))
            {
                OnAnimatorWakeUpStateExit();
            }
            else if (stateInfo.IsName("Spawn"))
            {
                OnAnimatorSpawnStateExit();
            }
            else if (stateInfo.IsName("Revive"))
            {
                OnAnimatorReviveStateExit();
            }
            else if (stateInfo.IsName("BattleReady"))
            {
                OnAnimatorBattleReadyStateExit();
            }
            else if (stateInfo.IsName("Turn"))
            {
                OnAnimatorTurnStateExit();
            }
            else if (stateInfo.IsName("Crouch"))
            {
                OnAnimatorCrouchStateExit();
            }
            else if (stateInfo.IsName("WallSliding"))
            {
                OnAnimatorWallSlidingStateExit();
            }
            else if (stateInfo.IsName("AirAttack"))
            {
                OnAnimatorAirAttackStateExit();
            }
            else if (stateInfo.IsName("Attack"))
            {
                OnAnimatorAttackStateExit();
            }
            else if (stateInfo.IsName("SubWeapon"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("Charge"))
            {
                OnAnimatorChargeStateExit();
            }
            else if (stateInfo.IsName("ChargeAttack"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (stateInfo.IsName("SkillAttackEnd"))
            {
                // The Skill flag and buff are released on leaving the end states, and also on
                // leaving SkillAttack, SkillFire or Skill. In a Start, loop, End chain, the loop's
                // exit removes the flag, and the End exit then finds no flag to remove.
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("SkillFireEnd"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("SkillAttack"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("SkillFire"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("Skill"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("Defence"))
            {
                OnAnimatorDefenceStateExit();
            }
            else if (stateInfo.IsName("Damage"))
            {
                OnAnimatorDamageStateExit();
            }
            else if (stateInfo.IsName("Die"))
            {
                OnAnimatorDieStateExit();
            }
            else if (stateInfo.IsName("Suicide"))
            {
                OnAnimatorSuicideStateExit();
            }
            else if (stateInfo.IsName("Explosion"))
            {
                OnAnimatorExplosionStateExit();
            }
            else if (stateInfo.IsName("DashStart"))
            {
                OnAnimatorDashStartStateExit();
            }
            else if (stateInfo.IsName("Dash"))
            {
                OnAnimatorDashStateExit();
            }
            else if (stateInfo.IsName("DashAttack"))
            {
                OnAnimatorDashAttackStateExit();
            }
            else if (stateInfo.IsName("DashEnd"))
            {
                OnAnimatorDashEndStateExit();
            }
            else if (stateInfo.IsName("DashFailed"))
            {
                // A dash that fails leaves through DashFailed and still clears the Dash flag
                // through the normal Dash exit handler.
                OnAnimatorDashStateExit();
            }
            else if (stateInfo.IsName("ForceJumpStart"))
            {
                OnAnimatorForceJumpStartStateExit();
            }
            else if (stateInfo.IsName("ForceJump"))
            {
                OnAnimatorForceJumpStateExit();
            }
            else if (stateInfo.IsName("ForceJumpEnd"))
            {
                OnAnimatorForceJumpEndStateExit();
            }
            else if (stateInfo.IsName("DownJump"))
            {
                // Leaving the DownJump state runs the DownJumpEnd exit handler, which clears the
                // DownJump flag.
                OnAnimatorDownJumpEndStateExit();
            }
            else if (stateInfo.IsName("Receive"))
            {
                OnAnimatorReceiveStateExit();
            }
            else if (stateInfo.IsName("Reload"))
            {
                OnAnimatorReloadStateExit();
            }
            else if (stateInfo.IsName("Barrier"))
            {
                OnAnimatorBarrierStateExit();
            }
            else if (stateInfo.IsName("DiveAttackStart"))
            {
                OnAnimatorDiveAttackStartStateExit();
            }
            else if (stateInfo.IsName("DiveAttack"))
            {
                OnAnimatorDiveAttackStateExit();
            }
            else if (stateInfo.IsName("DiveAttackEnd"))
            {
                OnAnimatorDiveAttackEndStateExit();
            }
            else if (stateInfo.IsName("Knockback"))
            {
                OnAnimatorKnockbackStateExit();
            }
            else if (stateInfo.IsName("Blink"))
            {
                OnAnimatorBlinkStateExit();
            }
            else if (stateInfo.IsName("Flash"))
            {
                OnAnimatorFlashStateExit();
            }
            else if (stateInfo.IsName("Equip"))
            {
                OnAnimatorEquipStateExit();
            }
            else if (stateInfo.IsName("SelectCore"))
            {
                OnAnimatorCoreStateExit();
            }
            else if (stateInfo.IsName("GainCore"))
            {
                OnAnimatorCoreStateExit();
            }
            else if (stateInfo.IsName("Transform"))
            {
                OnAnimatorTransformStateExit();
            }
        }

        protected virtual void OnAnimatorSpawnStateEnter()
        {
        }

        /// <summary>
        /// AnimationSpawn sets the Spawn flag when play starts, not on state enter. Leaving the
        /// state clears the flag before the owner is notified, so the Try checks have stopped
        /// refusing by the time OnSpawnAnimation runs.
        /// </summary>
        protected virtual void OnAnimatorSpawnStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Spawn))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Spawn);
            }

            Owner.OnSpawnAnimation();
        }

        protected virtual void OnAnimatorReviveStateEnter()
        {
        }

        /// <summary>
        /// AnimationRevive sets the Revive flag, and it is cleared here.
        /// </summary>
        protected virtual void OnAnimatorReviveStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Revive))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Revive);
            }
        }

        /// <summary>
        /// AnimationDamage also sets this flag. Entering Damage by any other path still marks it,
        /// so TryDamage refuses another hit reaction until the state exits.
        /// </summary>
        protected virtual void OnAnimatorDamageStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Damage))
            {
                AddPlayingAnimation(PlayingAnimationStates.Damage);
            }
        }

        protected virtual void OnAnimatorDamageStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Damage))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Damage);
            }
        }

        protected virtual void OnAnimatorDieStateEnter()
        {
        }

        protected virtual void OnAnimatorDieStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Die))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Die);
            }
        }

        protected virtual void OnAnimatorDeadStateEnter()
        {
            // With no owner, the animator simply stays in Dead.
            if (Owner != null)
            {
                Owner.Despawn();
            }
        }

        protected virtual void OnAnimatorSuicideStateEnter()
        {
        }

        protected virtual void OnAnimatorSuicideStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Suicide))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Suicide);
            }
        }

        /// <summary>
        /// Marks Explosion and spawns the start effect. The exit handler clears the flag and spawns
        /// the end effect, so each pass through the state fires both effects once.
        /// </summary>
        protected virtual void OnAnimatorExplosionStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Explosion))
            {
                AddPlayingAnimation(PlayingAnimationStates.Explosion);
            }

            SpawnCharacterFX(CharacterFXTypes.ExplosionStart);
        }

        protected virtual void OnAnimatorExplosionStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Explosion))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Explosion);
            }

            SpawnCharacterFX(CharacterFXTypes.ExplosionEnd);
        }

        /// <summary>
        /// Entering Sleep wipes every flag and resets the command cache, the directional inputs and
        /// IsDied. Afterwards, any Try check that depends only on flags passes.
        /// </summary>
        protected virtual void OnAnimatorSleepStateEnter()
        {
            ClearPlayingAnimation();
            ResetAnimatorParameters();
        }

        protected virtual void OnAnimatorWakeUpStateEnter()
        {
        }

        /// <summary>
        /// AnimationWakeUp sets the WakeUp flag, which blocks TrySpawn until this exit clears it.
        /// </summary>
        protected virtual void OnAnimatorWakeUpStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.WakeUp))
            {
                RemovePlayingAnimation(PlayingAnimationStates.WakeUp);
            }
        }

        protected virtual void OnAnimatorBattleReadyStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.BattleReady))
            {
                AddPlayingAnimation(PlayingAnimationStates.BattleReady);
            }
        }

        protected virtual void OnAnimatorBattleReadyStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.BattleReady))
            {
                RemovePlayingAnimation(PlayingAnimationStates.BattleReady);
            }
        }

        protected virtual void OnAnimatorCrouchStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Crouch))
            {
                AddPlayingAnimation(PlayingAnimationStates.Crouch);
            }
        }

        protected virtual void OnAnimatorCrouchStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Crouch))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Crouch);
            }
        }

        /// <summary>
        /// Spawns a one-shot effect on each Landing entry; there is no flag, since Landing has no
        /// exit handling.
        /// </summary>
        protected virtual void OnAnimatorLandingStateEnter()
        {
            SpawnCharacterFX(CharacterFXTypes.Landing);
        }

        protected virtual void OnAnimatorWallSlidingStateEnter()
        {
        }

        protected virtual void OnAnimatorWallSlidingStateExit()
        {
        }

        protected virtual void OnAnimatorKnockbackStateEnter()
        {
        }

        protected virtual void OnAnimatorKnockbackStateExit()
        {
        }

        /// <summary>
        /// AnimationTurn adds the Turn flag. While it is set, TryDefence refuses.
        /// </summary>
        protected virtual void OnAnimatorTurnStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Turn))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Turn);
            }
        }

        /// <summary>
        /// Each attack-type state pairs a flag with the attack entity's animation buff. Both are
        /// added on enter and removed on exit, keyed by the same attack type.
        /// </summary>
        protected virtual void OnAnimatorAirAttackStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.AirAttack))
            {
                AddPlayingAnimation(PlayingAnimationStates.AirAttack);
            }
            AddAnimationBuff(CharacterAttackTypes.AirAttack);
        }

        protected virtual void OnAnimatorAirAttackStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.AirAttack))
            {
                RemovePlayingAnimation(PlayingAnimationStates.AirAttack);
            }
            RemoveAnimationBuff(CharacterAttackTypes.AirAttack);
        }

        /// <summary>
        /// Both Attack and AttackReady reach this handler. The exit side only handles Attack, so
        /// the flag and buff are released when the Attack state is left.
        /// </summary>
        protected virtual void OnAnimatorAttackStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Attack))
            {
                AddPlayingAnimation(PlayingAnimationStates.Attack);
            }
            AddAnimationBuff(CharacterAttackTypes.Attack);
        }

        protected virtual void OnAnimatorAttackStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Attack))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Attack);
            }
            RemoveAnimationBuff(CharacterAttackTypes.Attack);
        }

        protected virtual void OnAnimatorSubWeaponStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.SubWeapon))
            {
                AddPlayingAnimation(PlayingAnimationStates.SubWeapon);
            }
            AddAnimationBuff(CharacterAttackTypes.SubWeapon);
        }

        protected virtual void OnAnimatorSubWeaponStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.SubWeapon))
            {
                RemovePlayingAnimation(PlayingAnimationStates.SubWeapon);
            }
            RemoveAnimationBuff(CharacterAttackTypes.SubWeapon);
        }

        protected virtual void OnAnimatorChargeStateEnter()
        {
        }

        protected virtual void OnAnimatorChargeStateExit()
        {
        }

        protected virtual void OnAnimatorChargeAttackStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ChargeAttack))
            {
                AddPlayingAnimation(PlayingAnimationStates.ChargeAttack);
            }
            AddAnimationBuff(CharacterAttackTypes.ChargeAttack);
        }

        protected virtual void OnAnimatorChargeAttackStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ChargeAttack))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ChargeAttack);
            }
            RemoveAnimationBuff(CharacterAttackTypes.ChargeAttack);
        }

        /// <summary>
        /// Shared by the five Skill enter names. The flag is added once, while AddAnimationBuff
        /// runs on every entry.
        /// </summary>
        protected virtual void OnAnimatorSkillStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Skill))
            {
                AddPlayingAnimation(PlayingAnimationStates.Skill);
            }
            AddAnimationBuff(CharacterAttackTypes.Skill);
        }

        protected virtual void OnAnimatorSkillStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Skill))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Skill);
            }
            RemoveAnimationBuff(CharacterAttackTypes.Skill);
        }

        protected virtual void OnAnimatorChargeSkillStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ChargeSkill))
            {
                AddPlayingAnimation(PlayingAnimationStates.ChargeSkill);
            }
            AddAnimationBuff(CharacterAttackTypes.ChargeSkill);
        }

        protected virtual void OnAnimatorChargeSkillStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ChargeSkill))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ChargeSkill);
            }
            RemoveAnimationBuff(CharacterAttackTypes.ChargeSkill);
        }

        protected virtual void OnAnimatorReceiveStateEnter()
        {
        }

        protected virtual void OnAnimatorReceiveStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Receive))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Receive);
            }
        }

        protected virtual void OnAnimatorDiveAttackStartStateEnter()
        {
        }

        protected virtual void OnAnimatorDiveAttackStartStateExit()
        {
        }

        protected virtual void OnAnimatorDiveAttackStateEnter()
        {
        }

        protected virtual void OnAnimatorDiveAttackStateExit()
        {
        }

        protected virtual void OnAnimatorDiveAttackEndStateEnter()
        {
        }

        /// <summary>
        /// AnimationDiveAttack sets the DiveAttack flag when it plays the start state. The flag
        /// spans the start, loop and end states and is cleared only here, when DiveAttackEnd is
        /// left.
        /// </summary>
        protected virtual void OnAnimatorDiveAttackEndStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.DiveAttack))
            {
                RemovePlayingAnimation(PlayingAnimationStates.DiveAttack);
            }
        }

        protected virtual void OnAnimatorReloadStateEnter()
        {
            // Spawns the reload effect on entry. AnimationReload sets the Reload flag, and only
            // when its trigger fires.
            SpawnCharacterFX(CharacterFXTypes.Reload);
        }

        protected virtual void OnAnimatorReloadStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Reload))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Reload);
            }
        }

        protected virtual void OnAnimatorBarrierStateEnter()
        {
        }

        protected virtual void OnAnimatorBarrierStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Barrier))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Barrier);
            }
        }

        protected virtual void OnAnimatorCoreStateEnter()
        {
            // Both SelectCore and GainCore route here, so the Core flag covers either state.
            // TryMove and TryJump refuse while it is set.
            if (!CheckPlayingAnimation(PlayingAnimationStates.Core))
            {
                AddPlayingAnimation(PlayingAnimationStates.Core);
            }
        }

        protected virtual void OnAnimatorCoreStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Core))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Core);
            }
        }

        protected virtual void OnAnimatorActiveCoreStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ActiveCore))
            {
                AddPlayingAnimation(PlayingAnimationStates.ActiveCore);
            }
        }

        protected virtual void OnAnimatorActiveCoreStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ActiveCore))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ActiveCore);
            }
        }

        protected virtual void OnAnimatorDashStartStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.DashStart))
            {
                AddPlayingAnimation(PlayingAnimationStates.DashStart);
            }
        }

        protected virtual void OnAnimatorDashStartStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.DashStart))
            {
                RemovePlayingAnimation(PlayingAnimationStates.DashStart);
            }
        }

        protected virtual void OnAnimatorDashStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.Dash))
            {
                AddPlayingAnimation(PlayingAnimationStates.Dash);
            }
        }

        protected virtual void OnAnimatorDashStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Dash))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Dash);
            }
        }

        protected virtual void OnAnimatorDashEndStateEnter()
        {
            // Entering DashEnd stops any dash attack on the owner's attack system. It also marks
            // DashEnd, so TryAttack and TryCharge keep refusing until the state exits.
            if (!CheckPlayingAnimation(PlayingAnimationStates.DashEnd))
            {
                AddPlayingAnimation(PlayingAnimationStates.DashEnd);
            }

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopDashAttack();
            }
        }

        protected virtual void OnAnimatorDashEndStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.DashEnd))
            {
                RemovePlayingAnimation(PlayingAnimationStates.DashEnd);
            }
        }

        protected virtual void OnAnimatorDashAttackStateEnter()
        {
            // The dash attack state uses the Dash flag rather than a flag of its own, so every Try
            // check that lists Dash also blocks during it.
            if (!CheckPlayingAnimation(PlayingAnimationStates.Dash))
            {
                AddPlayingAnimation(PlayingAnimationStates.Dash);
            }
        }

        protected virtual void OnAnimatorDashAttackStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Dash))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Dash);
            }
        }

        protected virtual void OnAnimatorFlashStateEnter()
        {
        }

        protected virtual void OnAnimatorFlashStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Flash))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Flash);
            }
        }

        protected virtual void OnAnimatorBlinkStateEnter()
        {
        }

        protected virtual void OnAnimatorBlinkStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Blink))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Blink);
            }
        }

        protected virtual void OnAnimatorForceJumpStartStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ForceJumpStart))
            {
                AddPlayingAnimation(PlayingAnimationStates.ForceJumpStart);
            }
        }

        protected virtual void OnAnimatorForceJumpStartStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ForceJumpStart))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ForceJumpStart);
            }
        }

        protected virtual void OnAnimatorForceJumpStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ForceJump))
            {
                AddPlayingAnimation(PlayingAnimationStates.ForceJump);
            }
        }

        protected virtual void OnAnimatorForceJumpStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ForceJump))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ForceJump);
            }

            // Stops the force-jump attack on leaving ForceJump. The same stop runs on entering
            // ForceJumpEnd, and whichever comes first ends the attack.
            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopForceJumpAttack();
            }
        }

        protected virtual void OnAnimatorForceJumpEndStateEnter()
        {
            if (!CheckPlayingAnimation(PlayingAnimationStates.ForceJumpEnd))
            {
                AddPlayingAnimation(PlayingAnimationStates.ForceJumpEnd);
            }

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopForceJumpAttack();
            }
        }

        protected virtual void OnAnimatorForceJumpEndStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.ForceJumpEnd))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ForceJumpEnd);
            }
        }

        protected virtual void OnAnimatorDownJumpEndStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.DownJump))
            {
                RemovePlayingAnimation(PlayingAnimationStates.DownJump);
            }
        }

        protected virtual void OnAnimatorEquipStateEnter()
        {
        }

        protected virtual void OnAnimatorEquipStateExit()
        {
        }

        protected virtual void OnAnimatorDefenceStateEnter()
        {
        }

        protected virtual void OnAnimatorDefenceStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Defence))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Defence);
            }
        }

        protected virtual void OnAnimatorTransformStateEnter()
        {
        }

        protected virtual void OnAnimatorTransformStateExit()
        {
            if (CheckPlayingAnimation(PlayingAnimationStates.Transform))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Transform);
            }
        }

        /// <summary>
        /// Looks up the owner's attack entity for the type and applies its animation buff. A
        /// missing owner, attack system or entity makes this do nothing, so characters without that
        /// attack type pass through the state handlers unaffected.
        /// </summary>
        private void AddAnimationBuff(CharacterAttackTypes characterAttackType)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.attackSystem == null)
            {
                return;
            }

            AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(characterAttackType);
            if (attackEntity == null)
            {
                return;
            }

            attackEntity.ApplyAnimationBuff();
        }

        /// <summary>
        /// Counterpart of AddAnimationBuff with the same lookup and the same silent returns.
        /// </summary>
        private void RemoveAnimationBuff(CharacterAttackTypes characterAttackType)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.attackSystem == null)
            {
                return;
            }

            AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(characterAttackType);
            if (attackEntity == null)
            {
                return;
            }

            attackEntity.RemoveAnimationBuff();
        }

        /// <summary>
        /// Resolves the references unconditionally and overwrites any inspector values; OnInit only
        /// fills the ones that are still null.
        /// </summary>
        public override void AutoGetComponents()
        {
            Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            Animator = GetComponent<Animator>();
            FXController = GetComponent<CharacterFXController>();
        }

        /// <summary>
        /// Adds an AnimationAttackingEvent to this object only when GetComponentInChildren finds
        /// none here or below.
        /// </summary>
        public override void AutoAddComponents()
        {
            AnimationAttackingEvent attackColliders = GetComponentInChildren<AnimationAttackingEvent>();
            if (attackColliders == null)
            {
                gameObject.AddComponent<AnimationAttackingEvent>();
            }
        }

        /// <summary>
        /// Calls the base first, then fills any reference left unset. It also creates a fresh
        /// command cache for ResetAnimatorParameters and UpdateAnimatorParameters to use.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }

            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }

            if (FXController == null)
            {
                FXController = GetComponent<CharacterFXController>();
            }

            m_animatorCommand = new CommandInfo();
        }

        /// <summary>
        /// Runs after every Update in the frame, so the physics and collision values set during
        /// Update are what reach the animator. It is skipped before start and once the owner is
        /// despawned.
        /// </summary>
        protected void LateUpdate()
        {
            if (!isStarted || Owner.IsDespawned)
            {
                return;
            }

            UpdatePhysicsAnimatorParameters();
        }

        /// <summary>
        /// Clears flags and parameters left from a previous life, then loads the animation names.
        /// Names already in the tables are kept, so a rename made with ChangeAnimationName survives
        /// a respawn unless ResetAnimationName is called.
        /// </summary>
        public virtual void AnimatorSpawn()
        {
            ClearPlayingAnimation();
            ResetAnimatorParameters();

            InitializeAnimationNames();
        }

        /// <summary>
        /// Does the same cleanup as spawning but leaves the animation names alone.
        /// </summary>
        public virtual void AnimatorDespawn()
        {
            ClearPlayingAnimation();
            ResetAnimatorParameters();
        }

        public virtual bool CheckPlayingAllAnimations()
        {
            // True while any action is flagged. TryFlash and TryBlink use it to refuse during any
            // flagged action at all.
            if (playingAnimations.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void StopDiveAttack()
        {
            if (Owner.abilitySystem != null)
            {
                Owner.abilitySystem.ResetDiveAttack();
            }
        }

        protected virtual void OnAttackAnimationEvent(int order)
        {
            // Records the order on the attack system before performing the attack, so code run by
            // DoAttack can read the current order.
            Owner.attackSystem.SetCurrentAttackOrder(order);
            Owner.attackSystem.DoAttack(order);
        }

        protected virtual void OnStopAttackAnimation(int order)
        {
            Owner.attackSystem.StopAttack(order);
        }

        protected virtual void CallAnimationEvent(AnimationEventTypes eventType)
        {
            // Run is the only event that produces an effect. Dash, DashAttack, DashFire and Rising
            // log an error with this object's hierarchy path, and other event types are ignored.
            switch (eventType)
            {
                case AnimationEventTypes.Run:
                    SpawnCharacterFX(CharacterFXTypes.Run);
                    break;
                case AnimationEventTypes.Dash:
                    Log.Error($"CallAnimationEvent [Dash] {ComponentEx.GetHierarchyPath(this)}");
                    break;
                case AnimationEventTypes.DashAttack:
                    Log.Error($"CallAnimationEvent [DashAttack] {ComponentEx.GetHierarchyPath(this)}");
                    break;
                case AnimationEventTypes.DashFire:
                    Log.Error($"CallAnimationEvent [DashFire] {ComponentEx.GetHierarchyPath(this)}");
                    break;
                case AnimationEventTypes.Rising:
                    Log.Error($"CallAnimationEvent [Rising] {ComponentEx.GetHierarchyPath(this)}");
                    break;
                default:
                    break;
            }
        }

        protected virtual void CallSpawnAnimationEvent()
        {
        }

        protected virtual void CallAttackReadyAnimationEvent()
        {
        }

        protected virtual void CallAirAttackAnimationEvent(int order)
        {
            // Air attacks pass the order straight to DoAirAttack without first calling
            // SetCurrentAttackOrder as ground attacks do.
            Owner.attackSystem.DoAirAttack(order);
        }

        protected virtual void CallAttackAnimationEvent(int order)
        {
            // Forwards to OnAttackAnimationEvent, which sets the current order and then attacks;
            // overriding that method changes this event too.
            OnAttackAnimationEvent(order);
        }

        protected virtual void CallStopAttackAnimationEvent(int order)
        {
            OnStopAttackAnimation(order);
        }

        protected virtual void CallChargeAttackAnimationEvent()
        {
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.DoChargeAttack();
            }
        }

        protected virtual void CallChargeMaxAttackAnimationEvent()
        {
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.DoChargeMaxAttack();
            }
        }

        protected virtual void CallSkillAnimationEvent(int order)
        {
        }

        protected virtual void CallReloadAnimationEvent(int useAnimation)
        {
            if (Owner.ammoSystem != null)
            {
                // Reloads all of the Attack type's ammo in one step.
                Owner.ammoSystem.ReloadAtOnce(CharacterAttackTypes.Attack);
            }
        }

        protected virtual void CallReloadOnceAnimationEvent(int index)
        {
            if (Owner.ammoSystem != null)
            {
                // Reloads a single slot of the Attack type's ammo display, chosen by the event's
                // index.
                Owner.ammoSystem.ReloadOnlyOneUIAmmo(CharacterAttackTypes.Attack, index);
            }
        }

        protected virtual void CallSubWeaponAnimationEvent()
        {
        }

        protected virtual void CallDashAnimationEvent()
        {
            if (Owner != null && Owner.abilitySystem != null && Owner.abilitySystem.Dash != null)
            {
                // DoDash and ApplyDash run in that order from the clip's event, so the dash
                // follows the timing marked in the animation.
                Owner.abilitySystem.Dash.DoDash();
                Owner.abilitySystem.Dash.ApplyDash();
            }
        }

        protected virtual void CallDashAttackAnimationEvent(int order)
        {
            // Activates the dash attack entity for the given order and spawns its effect. The
            // effect spawns even when the owner has no attack system or no entity for that order.
            if (Owner != null)
            {
                if (Owner.attackSystem != null)
                {
                    AttackEntity attack = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.DashAttack, order);
                    if (attack != null)
                    {
                        attack.Activate();
                    }
                }

                if (FXController != null)
                {
                    FXController.SpawnFX(CharacterFXTypes.DashAttack);
                }
            }
        }

        protected virtual void CallDashRollbackAnimationEvent()
        {
            if (Owner != null && Owner.abilitySystem != null && Owner.abilitySystem.Dash != null)
            {
                // Counterpart of the dash event: DoDashRollback runs, then ApplyDashRollback.
                Owner.abilitySystem.Dash.DoDashRollback();
                Owner.abilitySystem.Dash.ApplyDashRollback();
            }
        }

        protected virtual void CallFlashAnimationEvent()
        {
        }

        protected virtual void CallForceJumpAnimationEvent()
        {
            if (Owner != null && Owner.abilitySystem != null && Owner.abilitySystem.ForceJump != null)
            {
                Owner.abilitySystem.ForceJump.DoForceJump();
            }

            // The jump effect spawns even when the owner has no force-jump ability.
            SpawnCharacterFX(CharacterFXTypes.Jump);
        }

        protected virtual void CallForceJumpAttackAnimationEvent()
        {
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.DoForceJumpAttack();
            }
        }

        protected virtual void CallImmunityAnimationEvent()
        {
            // Immunity is turned on and off by separate events, so a clip must fire both. A state
            // left before the release event keeps the immunity on.
            Owner.MyVital.SetImmunity(true);
        }

        protected virtual void CallReleaseImmunityAnimationEvent()
        {
            Owner.MyVital.SetImmunity(false);
        }

        protected virtual void CallAmmoVisibleAnimationEvent()
        {
            if (Owner.ammoSystem != null)
            {
                // Shows the Attack type's ammo display; the next event hides it.
                Owner.ammoSystem.VisibleUCAmmo(CharacterAttackTypes.Attack);
            }
        }

        protected virtual void CallAmmoInvisibleAnimationEvent()
        {
            if (Owner.ammoSystem != null)
            {
                Owner.ammoSystem.InvisibleUCAmmo(CharacterAttackTypes.Attack);
            }
        }

        protected virtual void CallActiveCoreAnimationEvent(int order)
        {
        }

        public virtual bool TrySpawn()
        {
            // Spawning is refused only while the WakeUp flag set by AnimationWakeUp is present.
            if (CheckPlayingAnimation(PlayingAnimationStates.WakeUp))
            {
                return false;
            }
            return true;
        }

        public virtual bool TryTurn()
        {
            // Turning is blocked only by Spawn, Die and Damage; attacks, dashes and skills do not
            // prevent it. The first flag found is left in _playingAnimation.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Damage,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryMove()
        {
            // Blocks during spawn, revive, death, attacks, charging, skills, core, receive and
            // transform. Neither Damage nor Dash is listed, so moving is allowed during a hit
            // reaction or a dash.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.Core,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        public virtual bool TryDash()
        {
            // Attack is not listed, so a dash can start during a normal attack, while
            // ChargeAttack, skills and Damage block it.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryJump()
        {
            // Compared with TryMove, this list adds ChargeSkill and Damage and drops ChargeAttack,
            // so jumping is allowed during a charge attack but not during a hit reaction.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Core,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryFlash()
        {
            // Requires UseFlashAnimation and an empty flag set, so even a lingering flag such as
            // BattleReady blocks it.
            if (!UseFlashAnimation)
            {
                return false;
            }

            return CheckPlayingAllAnimations() == false;
        }

        public virtual bool TryBlink()
        {
            // Has no opt-in switch; it needs only an empty flag set.
            return CheckPlayingAllAnimations() == false;
        }

        public virtual bool TryReload()
        {
            // Reload is listed, so a second reload is refused while AnimationReload's Reload flag
            // is set. Attacks do not block reloading.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Reload,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        public virtual bool TryAttack()
        {
            // Attack is listed, so a new attack waits for the Attack state to exit. Every dash
            // phase also blocks.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.DashStart,
                PlayingAnimationStates.Dash,
                PlayingAnimationStates.DashEnd,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        public bool TryCharge()
        {
            // Unlike TryAttack, this list leaves out Attack, Charge and ChargeAttack. A charge may
            // therefore begin during a normal attack or repeat while already charging.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.DashStart,
                PlayingAnimationStates.Dash,
                PlayingAnimationStates.DashEnd,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        public bool TrySkill()
        {
            // TrySkill, TryChargeSkill and TrySubWeaponFire use the same list. Attacks and dashes
            // do not block them, but Charge does.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public bool TryChargeSkill()
        {
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public bool TrySubWeaponFire()
        {
            // Because it shares TrySkill's list, firing the sub weapon during a normal attack or a
            // dash is allowed.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryReceive()
        {
            // Needs UseReceiveAnimation, and then only ActiveCore and Transform block. A weapon
            // can therefore be received during death or damage, and AnimationReceiveWeapon then
            // wipes every flag.
            if (UseReceiveAnimation == false)
            {
                return false;
            }

            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.ActiveCore,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryDiveAttack()
        {
            // Allowed only in the air; no flag is checked.
            if (Owner.collisionController.IsGrounded)
            {
                return false;
            }

            return true;
        }

        public virtual bool TryDefence()
        {
            // Turn is listed here, so defence waits for a turn animation to finish.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Dash,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.Turn,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        public virtual bool TryDamage()
        {
            // Damage is listed, so a running hit reaction is not restarted by another hit. Flash,
            // Blink, Receive and Transform also block it.
            _ignoreAnimations = new[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Revive,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.Suicide,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Knockback,
                PlayingAnimationStates.Flash,
                PlayingAnimationStates.Blink,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Transform,
            };

            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        public virtual bool TryHyperCore()
        {
            // Always refused here; the method is virtual, so a subclass can allow it.
            return false;
        }

        public virtual void PlayAnimation(string stateName)
        {
            // Requests the state on the default layer. Animator.Play without a layer passes -1,
            // which plays the first state with that name. Nothing happens while the object is
            // inactive in the hierarchy.
            if (!ActiveInHierarchy)
            {
                return;
            }

            if (Animator == null)
            {
                return;
            }

            Animator.Play(stateName);
        }

        public void PlayAnimation(string stateName, int layer)
        {
            if (!ActiveInHierarchy)
            {
                return;
            }

            if (Animator == null)
            {
                return;
            }

            Animator.Play(stateName, layer);
        }

        public virtual void PlayAnimationWithTrigger(PlayerAnimatorTriggers triggerName)
        {
            // Maps a trigger to its play method. None does nothing on purpose, while any other
            // unlisted value is logged as an error.
            switch (triggerName)
            {
                case PlayerAnimatorTriggers.None:
                    break;
                case PlayerAnimatorTriggers.Idle:
                    AnimationIdle();
                    break;
                case PlayerAnimatorTriggers.Spawn:
                    AnimationSpawn();
                    break;
                case PlayerAnimatorTriggers.Die:
                    AnimationDie();
                    break;
                case PlayerAnimatorTriggers.Groggy:
                    AnimationGroggy();
                    break;
                case PlayerAnimatorTriggers.Barrier:
                    AnimationBarrier();
                    break;
                case PlayerAnimatorTriggers.Equip:
                    AnimationEquip();
                    break;
                default:
                    Log.Error("Failed To Play Animation. PlayerAnimatorTrigger: {0}", triggerName);
                    break;
            }
        }

        public virtual void AnimationSpawn()
        {
            if (Animator != null)
            {
                // Plays Spawn and marks it. The mark stays until the Spawn state exits and blocks
                // most Try checks in the meantime.
                PlayAnimation("Spawn");

                if (!CheckPlayingAnimation(PlayingAnimationStates.Spawn))
                {
                    AddPlayingAnimation(PlayingAnimationStates.Spawn);
                }
            }
        }

        public virtual void AnimationIdle()
        {
            if (Animator != null)
            {
                PlayAnimation("Idle");
            }
        }

        public virtual void AnimationWakeUp()
        {
            if (Animator != null)
            {
                PlayAnimation("WakeUp");

                if (!CheckPlayingAnimation(PlayingAnimationStates.WakeUp))
                {
                    AddPlayingAnimation(PlayingAnimationStates.WakeUp);
                }
            }
        }

        public virtual void AnimationTurn()
        {
            // Skipped entirely unless UseTurnAnimation is on.
            if (Animator != null && UseTurnAnimation)
            {
                PlayAnimation("Turn");

                if (!CheckPlayingAnimation(PlayingAnimationStates.Turn))
                {
                    AddPlayingAnimation(PlayingAnimationStates.Turn);
                }
            }
        }

        public virtual void AnimationFlash()
        {
        }

        public virtual void AnimationBlink()
        {
        }

        public virtual void AnimationChase()
        {
        }

        public virtual void AnimationJump()
        {
            SpawnCharacterFX(CharacterFXTypes.Jump);
        }

        public virtual void AnimationDownJump()
        {
        }

        public void AnimationAirJump()
        {
            SpawnCharacterFX(CharacterFXTypes.Jump);
        }

        public virtual void AnimationDash()
        {
            if (Animator != null)
            {
                // Prefers a renamed Dash state, then a renamed DashAttack state. A name equal to
                // the default, such as Dash mapped to Dash, does not count as renamed. Otherwise
                // it sets the Dash trigger, and plays the Dash state directly only when no such
                // trigger exists.
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Dash) && (attackAnimationNames[CharacterAttackTypes.Dash] != "Dash"))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.Dash]);
                }
                else if (attackAnimationNames.ContainsKey(CharacterAttackTypes.DashAttack) && (attackAnimationNames[CharacterAttackTypes.DashAttack] != "DashAttack"))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.DashAttack]);
                }
                else
                {
                    if (Animator.UpdateAnimatorTriggerIfExists("Dash") == false)
                    {
                        PlayAnimation("Dash");
                    }
                }
            }
        }

        public virtual void AnimationReload()
        {
            if (Animator != null)
            {
                // The Reload flag is set only when the Reload trigger exists and fires. Without
                // the trigger nothing plays, and TryReload keeps allowing reloads.
                if (Animator.UpdateAnimatorTriggerIfExists("Reload"))
                {
                    if (!CheckPlayingAnimation(PlayingAnimationStates.Reload))
                    {
                        AddPlayingAnimation(PlayingAnimationStates.Reload);
                    }
                }
            }
        }

        public virtual void AnimationGroggy()
        {
            if (Animator != null)
            {
                // Sets the Groggy trigger first and plays the state directly only as a fallback.
                if (!Animator.UpdateAnimatorTriggerIfExists("Groggy"))
                {
                    PlayAnimation("Groggy");
                }
            }
        }

        public virtual void AnimationBarrier()
        {
            if (Animator != null)
            {
                // Only the trigger path sets the Barrier flag. The Play fallback plays Barrier
                // without marking it, though the Barrier exit still tries to clear the flag.
                if (Animator.UpdateAnimatorTriggerIfExists("Barrier"))
                {
                    if (!CheckPlayingAnimation(PlayingAnimationStates.Barrier))
                    {
                        AddPlayingAnimation(PlayingAnimationStates.Barrier);
                    }
                }
                else
                {
                    PlayAnimation("Barrier");
                }
            }
        }

        public virtual void AnimationCorpsesExplosion()
        {
            if (Animator != null)
            {
                PlayAnimation("CorpsesExplosion");
            }
        }

        public virtual void AnimationAttack(int order)
        {
            if (Animator != null)
            {
                // The state comes from attackAnimationNames, with Attack as the fallback, whatever
                // order is passed.
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Attack))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.Attack]);
                }
                else
                {
                    PlayAnimation("Attack");
                }
            }
        }

        public virtual void AnimationAirAttack()
        {
            if (Animator != null)
            {
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.AirAttack))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.AirAttack]);
                }
                else
                {
                    PlayAnimation("AirAttack");
                }

                // AttackOrder is zeroed after the play request.
                Animator.UpdateAnimatorFloatIfExists("AttackOrder", 0f);
            }
        }

        public virtual void AnimationCharge()
        {
            if (Animator != null)
            {
                // IsCharge is set on every call, but the ready state plays and the Charge flag is
                // added only on the first call. Repeated calls while charging keep the pose
                // instead of restarting it, until AnimationResetCharge ends the charge.
                UpdateAnimatorParameter("IsCharge", true);

                if (!CheckPlayingAnimation(PlayingAnimationStates.Charge))
                {
                    if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Charge))
                    {
                        PlayAnimation(attackAnimationNames[CharacterAttackTypes.Charge]);
                    }
                    else
                    {
                        PlayAnimation("ChargeReady");
                    }

                    AddPlayingAnimation(PlayingAnimationStates.Charge);
                }
            }
        }

        public virtual void AnimationChargeAttack()
        {
            if (Animator != null)
            {
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.ChargeAttack))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.ChargeAttack]);
                }
                else
                {
                    PlayAnimation("ChargeAttack");
                }

                if (!CheckPlayingAnimation(PlayingAnimationStates.ChargeAttack))
                {
                    AddPlayingAnimation(PlayingAnimationStates.ChargeAttack);
                }
            }

            // Runs even without an animator, so IsCharge and the charge flags are cleared in every
            // case.
            AnimationResetCharge();
        }

        public virtual void AnimationResetCharge()
        {
            // Clears IsCharge and both the Charge and ChargeAttack flags.
            UpdateAnimatorParameter("IsCharge", false);

            if (CheckPlayingAnimation(PlayingAnimationStates.Charge))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Charge);
            }

            if (CheckPlayingAnimation(PlayingAnimationStates.ChargeAttack))
            {
                RemovePlayingAnimation(PlayingAnimationStates.ChargeAttack);
            }
        }

        public virtual void AnimationSkill()
        {
            if (Animator == null)
            {
                return;
            }

            // The name is built in steps: Skill by default, then the weapon's enum name followed
            // by Skill when UseWeaponSkillAnimation is on, then the attackAnimationNames entry for
            // Skill if there is one. Without an entry, the final Play uses whichever of the first
            // two names applies.
            string skillAnimationName = "Skill";

            if (UseWeaponSkillAnimation && Owner.weaponSystem.WeaponName != WeaponNames.None)
            {
                skillAnimationName = $"{Owner.weaponSystem.WeaponName}Skill";
                PlayAnimation(skillAnimationName);
            }

            if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Skill))
            {
                skillAnimationName = attackAnimationNames[CharacterAttackTypes.Skill];
                PlayAnimation(skillAnimationName);
            }
            else
            {
                PlayAnimation(skillAnimationName);
            }
        }

        public virtual void AnimationSkillCharge()
        {
            if (Animator != null)
            {
                // Plays SkillChargeReady only when the SkillCharge flag is not already set, then
                // sets it.
                if (!CheckPlayingAnimation(PlayingAnimationStates.SkillCharge))
                {
                    PlayAnimation("SkillChargeReady");
                    AddPlayingAnimation(PlayingAnimationStates.SkillCharge);
                }
            }
        }

        public virtual void AnimationChargeSkill()
        {
            if (Animator != null)
            {
                // The start state plays once per charge, since the ChargeSkill flag gates repeats.
                if (!CheckPlayingAnimation(PlayingAnimationStates.ChargeSkill))
                {
                    if (attackAnimationNames.ContainsKey(CharacterAttackTypes.ChargeSkill))
                    {
                        PlayAnimation(attackAnimationNames[CharacterAttackTypes.ChargeSkill]);
                    }
                    else
                    {
                        PlayAnimation("ChargeSkillStart");
                    }
                    AddPlayingAnimation(PlayingAnimationStates.ChargeSkill);
                }
            }
        }

        public virtual void AnimationSubWeaponFire()
        {
            if (Animator != null)
            {
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.SubWeapon))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.SubWeapon]);
                }
                else
                {
                    PlayAnimation("SubWeapon");
                }
            }
        }

        public virtual void AnimationDiveAttack()
        {
            if (Animator != null)
            {
                // Plays the start state and sets the DiveAttack flag, which the DiveAttackEnd exit
                // clears.
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.DiveAttackStart))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.DiveAttackStart]);
                }
                else
                {
                    PlayAnimation("DiveAttackStart");
                }

                if (!CheckPlayingAnimation(PlayingAnimationStates.DiveAttack))
                {
                    AddPlayingAnimation(PlayingAnimationStates.DiveAttack);
                }
            }
        }

        public virtual void AnimationHyperCore()
        {
            if (Animator != null)
            {
                if (attackAnimationNames.ContainsKey(CharacterAttackTypes.HyperCore))
                {
                    PlayAnimation(attackAnimationNames[CharacterAttackTypes.HyperCore]);
                }
                else
                {
                    PlayAnimation("ActiveCore");
                }
            }
        }

        public virtual void AnimationReceiveWeapon()
        {
            // Interrupts everything: all flags and parameters are cleared before Receive plays,
            // which leaves Receive as the only flag. The animator check is left to PlayAnimation.
            ClearPlayingAnimation();
            ResetAnimatorParameters();

            PlayAnimation("Receive");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Receive))
            {
                AddPlayingAnimation(PlayingAnimationStates.Receive);
            }
        }

        public virtual void AnimationForceEquip()
        {
            if (Animator != null)
            {
                PlayAnimation("ForceEquip");
            }
        }

        public virtual void AnimationEquip()
        {
            PlayAnimation("Equip");
        }

        public virtual void AnimationDefence()
        {
            // There is no animator check here, so the Defence flag is set even when PlayAnimation
            // does nothing.
            PlayAnimation("Defence");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Defence))
            {
                AddPlayingAnimation(PlayingAnimationStates.Defence);
            }
        }

        public virtual void AnimationDamage()
        {
            // A refused hit returns before anything changes. An accepted hit clears every flag,
            // which ends attacks, dashes and charges as far as the Try checks are concerned. It
            // then resets parameters, plays Damage and leaves Damage as the only flag.
            if (TryDamage() == false)
            {
                return;
            }

            ClearPlayingAnimation();
            ResetAnimatorParameters();

            PlayAnimation("Damage");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Damage))
            {
                AddPlayingAnimation(PlayingAnimationStates.Damage);
            }
        }

        public virtual void AnimationDie()
        {
            // Playback speed is reset first so the death plays at normal rate. The state name is
            // chosen in order: a Dying entry, then CustomDieAnimationName if enabled, then Die.
            ResetAnimatorSpeed();

            if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Dying))
            {
                PlayAnimation(attackAnimationNames[CharacterAttackTypes.Dying]);
            }
            else if (UseCustomDieAnimation)
            {
                PlayAnimation(CustomDieAnimationName);
            }
            else
            {
                PlayAnimation("Die");
            }

            // IsDied is written one frame later through CoroutineNextFrame, after the Play request
            // has been issued.
            CoroutineNextFrame(() =>
            {
                UpdateDied(true);
            });


            if (FXController != null)
            {
                FXController.SpawnFXWithFacing(CharacterFXTypes.Die, Owner.FacingRightOfDieFX);
            }

            if (!CheckPlayingAnimation(PlayingAnimationStates.Die))
            {
                AddPlayingAnimation(PlayingAnimationStates.Die);
            }
        }

        public virtual void AnimationSuicide()
        {
            // Works like AnimationDie but has no Dying lookup and writes no IsDied parameter.
            ResetAnimatorSpeed();

            if (UseCustomDieAnimation)
            {
                PlayAnimation(CustomDieAnimationName);
            }
            else
            {
                PlayAnimation("Suicide");
            }

            if (FXController != null)
            {
                FXController.SpawnFXWithFacing(CharacterFXTypes.Die, Owner.FacingRightOfDieFX);
            }

            if (!CheckPlayingAnimation(PlayingAnimationStates.Suicide))
            {
                AddPlayingAnimation(PlayingAnimationStates.Suicide);
            }
        }

        public virtual void AnimationRevive()
        {
            // There is no animator check, so the Revive flag is set regardless.
            PlayAnimation("Revive");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Revive))
            {
                AddPlayingAnimation(PlayingAnimationStates.Revive);
            }
        }

        public void AnimationDisable()
        {
            if (Animator != null)
            {
                // Sets the trigger only; nothing plays when the controller lacks it.
                Animator.UpdateAnimatorTriggerIfExists("Disable");
            }
        }

        public void AnimationHack()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Hack");
            }
        }

        public void AnimationSelectCore()
        {
            if (Animator != null)
            {
                // The Core flag is set by the SelectCore state's enter handler, not here.
                PlayAnimation("SelectCore");
            }
        }

        public void AnimationGainCore()
        {
            if (Animator != null)
            {
                PlayAnimation("GainCore");
            }
        }

        public void UpdateAnimatorParameterWithCore()
        {
            // For each CoreAttackMethods value, it looks up the core in GameApp.data.core and
            // writes its type, through BitConvert.Enum32ToInt, to a parameter named after the
            // method plus Core. For example, Weapon writes WeaponCore. A method with no core keeps
            // its previous parameter value.
            CoreAttackMethods[] attacks = (CoreAttackMethods[])System.Enum.GetValues(typeof(CoreAttackMethods));
            // The loop starts at 1, so the first enum value is never written.
            for (int i = 1; i < attacks.Length; i++)
            {
                var core = GameApp.data.core.Find(attacks[i]);
                if (core == null)
                {
                    continue;
                }

                string parameterName = string.Format("{0}Core", ((CoreAttackMethods)attacks[i]).ToString());
                CoreTypes coreType = core.GetCoreType();

                UpdateAnimatorParameter(parameterName, BitConvert.Enum32ToInt(coreType));
            }
        }

        private void InitializeAnimationNames()
        {
            // An empty AttackAnimations clears both tables. Otherwise entries are added only for
            // types not yet present: a second entry for the same type is ignored, and names
            // already there, renames included, are kept.
            if (AttackAnimations.Length == 0)
            {
                attackAnimationNames.Clear();
                defaultAttackAnimationNames.Clear();
                return;
            }

            for (int i = 0; i < AttackAnimations.Length; ++i)
            {
                if (!attackAnimationNames.ContainsKey(AttackAnimations[i].CharacterAttack))
                {
                    attackAnimationNames.Add(AttackAnimations[i].CharacterAttack, AttackAnimations[i].AnimationName);
                }

                if (!defaultAttackAnimationNames.ContainsKey(AttackAnimations[i].CharacterAttack))
                {
                    defaultAttackAnimationNames.Add(AttackAnimations[i].CharacterAttack, AttackAnimations[i].AnimationName);
                }
            }
        }

        public void ChangeAnimationName(CharacterAttackTypes characterAttack, string animationName)
        {
            // Adds or replaces the current name, ignoring empty names and None. The default table
            // is not touched, so ResetAnimationName can restore it.
            if (string.IsNullOrEmpty(animationName))
            {
                return;
            }

            if (characterAttack == CharacterAttackTypes.None)
            {
                return;
            }

            if (!attackAnimationNames.ContainsKey(characterAttack))
            {
                attackAnimationNames.Add(characterAttack, animationName);
            }
            else
            {
                attackAnimationNames[characterAttack] = animationName;
            }
        }

        public void ResetAnimationName(CharacterAttackTypes characterAttack)
        {
            if (characterAttack == CharacterAttackTypes.None)
            {
                return;
            }

            // Restores the default only when the type exists in both tables. A type added only
            // through ChangeAnimationName keeps its changed name.
            if (attackAnimationNames.ContainsKey(characterAttack) && defaultAttackAnimationNames.ContainsKey(characterAttack))
            {
                attackAnimationNames[characterAttack] = defaultAttackAnimationNames[characterAttack];
            }
        }

        protected void SpawnCharacterFX(CharacterFXTypes FXType)
        {
            // Effects are skipped silently when there is no FX controller.
            if (FXController != null)
            {
                FXController.SpawnFX(FXType);
            }
        }

        protected void SpawnCharacterFX(CharacterFXTypes FXType, int index)
        {
            if (FXController != null)
            {
                // The index variant lets the FX controller pick one of several effects of the same
                // type.
                FXController.SpawnFXWithIndex(FXType, index);
            }
        }

        protected void DespawnCharacterFX(CharacterFXTypes FXType)
        {
            if (FXController != null)
            {
                FXController.DespawnFX(FXType);
            }
        }

        protected void SpawnWeaponCoreFX(CharacterFXTypes FXType)
        {
            if (FXController != null)
            {
                // The effect index is the equipped weapon core's type ID, or 0 when no weapon core
                // is found.
                int coreTid = 0;

                if (GameApp.data.core.Contains(CoreAttackMethods.Weapon))
                {
                    var core = GameApp.data.core.Find(CoreAttackMethods.Weapon);
                    if (core != null)
                    {
                        coreTid = core.GetCoreTypeTID();
                    }
                }

                FXController.SpawnFXWithIndex(FXType, coreTid);
            }
        }

        protected void SpawnSubWeaponCoreFX(CharacterFXTypes FXType)
        {
            if (FXController != null)
            {
                // The sub weapon counterpart, with index 0 when GameApp.data.core has no sub
                // weapon core.
                int coreTid = 0;
                if (GameApp.data.core.Contains(CoreAttackMethods.SubWeapon))
                {
                    coreTid = GameApp.data.core.Find(CoreAttackMethods.SubWeapon).GetCoreTypeTID();
                }

                FXController.SpawnFXWithIndex(FXType, coreTid);
            }
        }

        // ***************************** 차지 스킬 시작 ********************************

        public void StartChargeSkill(float duration, UnityAction onComplete)
        {
            // Raises IsChargeSkill and starts a coroutine that lowers it after duration seconds
            // and then calls onComplete. With overlapping calls, each timer lowers the flag when
            // it ends.
            UpdateAnimatorParameter("IsChargeSkill", true);
            StartXCoroutine(ProcessChargeSkill(duration, onComplete));
        }

        protected IEnumerator ProcessChargeSkill(float duration, UnityAction onComplete)
        {
            // WaitForSeconds counts scaled time, so changing Time.timeScale stretches or shortens
            // the charge, while Animator.speed has no effect on it.
            yield return new WaitForSeconds(duration);
            UpdateAnimatorParameter("IsChargeSkill", false);

            // A null callback is allowed and simply skipped.
            if (onComplete != null)
            {
                onComplete();
            }
        }

        // ***************************** 차지 스킬 종료 ********************************

        protected void InsertBuff(BuffNames buffName)
        {
            // Does nothing without an owner or a buff system.
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            Owner.buffSystem.Insert(buffName);
        }

        protected void RemoveBuff(BuffNames buffName)
        {
            // Does nothing without an owner or a buff system.
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            Owner.buffSystem.Remove(buffName);
        }
    }
}
