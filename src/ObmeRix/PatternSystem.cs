/*
 * Runs a looping list of pattern steps for a monster, turning each step into a command on the
 * owner's command system or a direct call into its chase, ability, path, attack, ammo or animator
 * components. FixedUpdate calls ProcessStep only after LoadPatterns has marked a non-empty list as
 * loaded. ProcessStep executes steps until one returns Retry, Continue or Wait. A Wait result
 * halts execution until NextStep is called from outside or by the path controller's completion
 * callback, which clears the flag and advances. The step index wraps to 0 past the end or when it
 * reaches a Complete entry.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 패턴 시스템
    /// 
    /// 정해진 순서(Steps)대로 몬스터의 행동 명령을 실행합니다.
    /// 애니메이션이 있는 행동(공격, 대시, 점멸, 순간이동, 재장전, 강제 점프, 경로 이동)은 끝날 때까지 기다리고(IsWaitPattern),
    /// 애니메이터가 해당 상태를 빠져나오면 NextStep → ProcessStep 으로 다음 단계를 실행합니다.
    /// 바로 끝나는 단계는 이어서 다음 단계를 실행하고, 실행하지 못한 단계는 다음 물리 프레임에 다시 시도합니다.
    /// 마지막 단계(또는 Complete) 다음에는 처음부터 반복합니다.
    /// </summary>
    public class PatternSystem : XBehaviour
    {
        public Character Owner;
        public PatternStepNames[] Steps;

        private int _stepIndex;
        private bool _isLoaded;
        private bool _isWaitPattern;
        /// <summary>
        /// One CommandInfo is reused for every step, and ExecuteStep resets it first so flags set
        /// by a previous step do not leak into the next command.
        /// </summary>
        private readonly CommandInfo _command = new CommandInfo();

        private enum StepResults
        {
            Retry,      // 지금은 실행할 수 없음 (다음 프레임에 다시 시도)
            Next,       // 바로 끝남 (다음 단계 실행)
            Skip,       // 조건이 맞지 않음 (다음 단계를 건너뜀)
            Wait,       // 애니메이션이 끝날 때까지 기다림
            Continue,   // 진행 중 (다음 프레임에 계속)
        }

        /// <summary>
        /// 애니메이션이 있는 패턴 행동이 끝나기를 기다리는 중인지
        /// </summary>
        public bool IsWaitPattern
        {
            get { return _isWaitPattern; }
        }

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        private void FixedUpdate()
        {
            if (_isLoaded == false)
            {
                return;
            }

            ProcessStep();
        }

        /// <summary>
        /// 패턴을 처음 단계부터 시작합니다. (캐릭터 스폰 시)
        /// </summary>
        public void LoadPatterns()
        {
            _stepIndex = 0;
            _isWaitPattern = false;
            // A null or empty Steps array leaves the system unloaded, so FixedUpdate, NextStep and
            // ProcessStep do nothing and never index into an empty array.
            _isLoaded = (Steps != null && Steps.Length > 0);

            if (Owner != null && Owner.chaseSystem != null)
            {
                Owner.chaseSystem.ResetValues();
            }
        }

        /// <summary>
        /// 기다리던 행동이 끝났으므로 다음 단계로 넘어갑니다.
        /// </summary>
        public void NextStep()
        {
            // Calls that arrive when no step is waiting are ignored, so a duplicate call cannot
            // advance the index twice.
            if (_isLoaded == false || _isWaitPattern == false)
            {
                return;
            }

            _isWaitPattern = false;
            MoveNext();
        }

        /// <summary>
        /// 현재 단계를 실행합니다. 바로 끝나는 단계는 이어서 실행합니다.
        /// </summary>
        public void ProcessStep()
        {
            if (_isLoaded == false || _isWaitPattern)
            {
                return;
            }

            // While the owner is dead or has no command system the index is kept, and the same
            // step is tried again on a later frame.
            if (Owner == null || Owner.commandSystem == null || Owner.IsDied)
            {
                return;
            }

            // The bound limits instant steps to Steps.Length per call, so a list made only of Next
            // or Skip steps, such as all Face, runs one lap per physics frame instead of looping
            // forever.
            for (int i = 0; i < Steps.Length; i++)
            {
                StepResults result = ExecuteStep(Steps[_stepIndex]);
                switch (result)
                {
                    case StepResults.Next:
                        MoveNext();
                        continue;
                    case StepResults.Skip:
                        // Advancing twice passes over the step after the condition. Each MoveNext
                        // wraps on its own: with Steps [Face, ConditionalGround, Attack], a failed
                        // check at index 1 moves to 2 and then wraps to 0.
                        MoveNext();
                        MoveNext();
                        continue;
                    case StepResults.Wait:
                        _isWaitPattern = true;
                        return;
                    // Retry and Continue leave the index unchanged, so the same step runs again on
                    // the next FixedUpdate.
                    default:
                        return;
                }
            }
        }

        private void MoveNext()
        {
            _stepIndex++;
            // A Complete entry acts as an end marker, so entries after it are never reached
            // through MoveNext. For example, [Attack, Complete, Dash] keeps repeating only Attack.
            if (_stepIndex >= Steps.Length || Steps[_stepIndex] == PatternStepNames.Complete)
            {
                _stepIndex = 0;
            }
        }

        private StepResults ExecuteStep(PatternStepNames step)
        {
            _command.Reset();

            switch (step)
            {
                case PatternStepNames.ConditionalGround:
                    // Conditional steps issue no command; they only decide whether the following
                    // step runs.
                    return Owner.collisionController != null && Owner.collisionController.IsGrounded ? StepResults.Next : StepResults.Skip;

                case PatternStepNames.ConditionalPlatform:
                    return Owner.collisionController != null && Owner.collisionController.IsOnPlatform ? StepResults.Next : StepResults.Skip;

                case PatternStepNames.Face:
                    _command.face = true;
                    ExecuteCommand();
                    return StepResults.Next;

                case PatternStepNames.FaceDirectional:
                    _command.face = true;
                    // With no target the direction is 0.
                    _command.directionalX = GetDirectionToTarget();
                    ExecuteCommand();
                    return StepResults.Next;

                case PatternStepNames.ChaseGround:
                    return ExecuteChase();

                case PatternStepNames.Dash:
                    _command.dash = true;
                    // A command the command system rejects gives Retry, so the same step is
                    // reissued every physics frame until it is accepted.
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.DashWithFace:
                    _command.face = true;
                    _command.dash = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.Jump:
                case PatternStepNames.JumpWithFace:
                    return ExecuteJump(step == PatternStepNames.JumpWithFace, 0f);

                case PatternStepNames.DownJump:
                    return ExecuteJump(false, -1f);

                case PatternStepNames.UpDownJump:
                    return ExecuteJump(false, 1f);

                case PatternStepNames.Flash:
                    _command.flash = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.Blink:
                    _command.blink = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.Rise:
                    return ExecuteRise();

                case PatternStepNames.PathMove:
                    return ExecutePathMove();

                case PatternStepNames.Attack:
                    _command.attackDown = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.AttackWithFace:
                    _command.face = true;
                    _command.attackDown = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.AttackWithCheckArea:
                    // When no attack's area holds the target, the step counts as finished and the
                    // pattern moves on without attacking.
                    if (Owner.attackSystem == null || SelectAttackInArea() == false)
                    {
                        return StepResults.Next;
                    }
                    _command.attackDown = true;
                    return ExecuteCommand() ? StepResults.Wait : StepResults.Retry;

                case PatternStepNames.Reload:
                    return ExecuteReload();

                case PatternStepNames.Complete:
                case PatternStepNames.None:
                    return StepResults.Next;
            }

            // Unhandled enum values are logged and treated as finished so the pattern does not
            // stall on them.
            Log.Error("실행할 수 없는 패턴 단계입니다. {0}, {1}", step, this.GetHierarchyPath());
            return StepResults.Next;
        }

        /// <summary>
        /// 대상이 공격 가능 영역 안에 있는 공격 중 재사용 대기 중이 아닌 첫 공격을 현재 공격 순서로 정합니다.
        /// (모두 대기 중이면 영역 안의 첫 공격) 영역 안에 든 공격이 없으면 false.
        /// </summary>
        private bool SelectAttackInArea()
        {
            AttackSystem attackSystem = Owner.attackSystem;
            int orderInArea = -1;
            // Orders are scanned from min to max inclusive. Suppose orders run 0..2, the target is
            // in the areas of 0 and 2, and CheckAttackCooldown returns true for 0 but false for 2.
            // Order 0 is kept as the fallback, then 2 is chosen and the loop breaks. If both
            // returned true, 0 would be used.
            for (int order = attackSystem.WeaponAttackOrder.min; order <= attackSystem.WeaponAttackOrder.max; order++)
            {
                if (attackSystem.CheckTargetInAttackableArea(order) == false)
                {
                    continue;
                }

                if (attackSystem.CheckAttackCooldown(order) == false)
                {
                    orderInArea = order;
                    break;
                }

                if (orderInArea < 0)
                {
                    orderInArea = order;
                }
            }

            if (orderInArea < 0)
            {
                return false;
            }

            attackSystem.SetCurrentAttackOrder(orderInArea);
            return true;
        }

        private bool ExecuteCommand()
        {
            Owner.commandSystem.AddCurrentCommandInfo(_command);
            // The return value of this call decides Wait versus Retry in the calling steps.
            return Owner.commandSystem.ExecuteCommand();
        }

        private float GetDirectionToTarget()
        {
            if (Owner.TargetVital == null)
            {
                return 0f;
            }
            return Owner.TargetVital.position.x >= Owner.position.x ? 1f : -1f;
        }

        private StepResults ExecuteChase()
        {
            if (Owner.chaseSystem == null)
            {
                return StepResults.Next;
            }

            // Chase is advanced by fixedDeltaTime because ProcessStep runs from FixedUpdate. A
            // zero direction ends the chase: input is cleared and the step finishes. Otherwise
            // Continue keeps the index here and the chase repeats next frame.
            float directionX = Owner.chaseSystem.UpdateChase(Time.fixedDeltaTime);
            if (Mathf.Approximately(directionX, 0f))
            {
                Owner.SetDirectionalInput(0f, 0f);
                return StepResults.Next;
            }

            _command.directionalX = directionX;
            ExecuteCommand();
            return StepResults.Continue;
        }

        private StepResults ExecuteJump(bool useFace, float directionalY)
        {
            // A force jump is only tried for upward or neutral jumps; DownJump passes -1 and never
            // asks for it. Its result, taken before the command runs, decides whether the step
            // waits.
            bool isForceJump = directionalY >= 0f && Owner.abilitySystem != null && Owner.abilitySystem.TryForceJump();

            _command.face = useFace;
            _command.jumpDown = true;
            _command.directionalY = directionalY;
            if (ExecuteCommand() == false)
            {
                return StepResults.Retry;
            }

            // 강제 점프는 착지 애니메이션이 끝날 때까지 기다립니다.
            return isForceJump ? StepResults.Wait : StepResults.Next;
        }

        private StepResults ExecuteRise()
        {
            // A new mover is built on every call, with the owner as both owner and caster. The
            // step finishes at once without waiting for the rise to end.
            var forceVelocity = new ForceVelocityMover();
            forceVelocity.SetOwner(Owner);
            forceVelocity.SetCaster(Owner);
            forceVelocity.SetUp(FVNames.FV_Rising);
            Owner.SetForceVelocity(forceVelocity);
            return StepResults.Next;
        }

        private StepResults ExecutePathMove()
        {
            if (Owner.pathController == null)
            {
                return StepResults.Next;
            }

            // NextStep is the completion callback. If the path ends immediately, StartMove calls
            // NextStep before the wait flag is set, so it is ignored and IsMoving is false, which
            // gives Next. Otherwise the coroutine's completion later calls NextStep to advance.
            Owner.pathController.StartMove(NextStep);
            if (Owner.pathController.IsMoving == false)
            {
                return StepResults.Next;
            }
            return StepResults.Wait;
        }

        private StepResults ExecuteReload()
        {
            // The step retries until the animator accepts the reload. Ammo for the normal attack
            // type is refilled before the reload animation plays.
            if (Owner.characterAnimator == null || Owner.characterAnimator.TryReload() == false)
            {
                return StepResults.Retry;
            }

            if (Owner.ammoSystem != null)
            {
                Owner.ammoSystem.Reload(CharacterAttackTypes.Attack);
            }
            Owner.characterAnimator.AnimationReload();
            return StepResults.Wait;
        }
    }
}
