/*
 * Runs the player's controls each frame: Update pulls the latest command from InputManager into
 * CurrentCommand, and LateUpdate executes it, pushes animator parameters and resets it, so presses
 * last one frame. ExecuteCommand runs every action step in a fixed order, and earlier steps affect
 * later ones through shared state: a dash suppresses charge and attack, jumps and special actions
 * clear holds, charges and a reserved attack, and _isBlockFlip stops the closing flip refresh from
 * undoing a forced facing. Ammo gating for attack and dash goes through TryReload.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
	/// <summary>
	/// 플레이어 캐릭터의 명령을 수행하는 시스템
	/// </summary>
	public class PlayerCommandSystem : CommandSystem
	{
		/// <summary>
		/// When false, ReserveAttack and CancelReservedAttack do nothing and ApplyReservedAttack
		/// never injects a press.
		/// </summary>
		public bool UseReservedAttack;                  // 공격 예약을 사용
		/// <summary>
		/// A ground attack press that could not run mid-combo, kept until the auto-cancel timer
		/// fires and replayed as attackDown on a later frame.
		/// </summary>
		protected bool _reservedAttackDown;
		/// <summary>
		/// Cleared at the start of each ExecuteCommand and set by steps that force facing; while
		/// set, the closing RefreshFlip leaves facing alone.
		/// </summary>
		protected bool _isBlockFlip;                    //< 방향 회전 멈춤 상태

		protected Coroutine _autoCancelCoroutine;       /// 예약된 공격 자동 취소 코루틴

		private const float kAutoCancelTimeOfReservedAttack = 0.1f;

		//=============================================================================

		/// <summary>
		/// 현재 프레임에서 실행할 명령을 가져온다.
		/// </summary>
		protected void Update()
		{
			// While the game waits for time-stop input no command is taken, so LateUpdate executes
			// the command left after the previous reset.
			if (GameOption.IsWaitingInputForTimeStoper == false)
			{
				var startCommand = InputManager.GetCharacterCommand();
				AddCurrentCommandInfo(startCommand);

				// 입력이 소비됨을 InputManager에 알리고, 캐릭터 명령 초기화
				InputManager.ResetCharacterCommand();
			}
		}

		protected void LateUpdate()
		{
			// Nothing executes until isStarted is set.
			if (isStarted == false)
			{
				return;
			}

			ExecuteCommand();
			UpdateAnimatorParameters();
			// Resetting after execution makes presses such as attackDown last exactly one frame; a
			// reserved attack is how one press carries over.
			CurrentCommand.Reset();
		}

		/// <summary>
		/// 수집된 모든 명령을 실행합니다.
		/// </summary>
		public override bool ExecuteCommand()
		{
			if (base.ExecuteCommand())
			{
				IsExecuted = false;
				_isBlockFlip = false;

				// Runs first so a reserved press reaches ExecuteAttack at the end of this same
				// pass.
				ApplyReservedAttack();
				ExecuteInteraction();
				ExecuteTalk();
				ExecuteMove();
				// Dash runs before jump and attack; ExecuteAttack and ExecuteCharge both return
				// early while dash is set.
				ExecuteDash();
				ExecuteJump();
				ExecuteReload();
				ExecuteSkill();
				ExecuteCharge();
				ExecuteSubweapon();
				ExecuteActiveGear();
				ExecuteHyperCore();
				ExecuteAttack();

				// Skipped when a step set _isBlockFlip, so facing forced by an attack, dash,
				// skill, charge, sub-weapon or hyper core survives the frame.
				RefreshFlip();

				// In this class only the ground attack branch sets IsExecuted to true.
				return IsExecuted;
			}

			return false;
		}

		private void RefreshFlip()
		{
			if (_isBlockFlip == false)
			{
				if (Owner.TryFlip())
				{
					Owner.RefreshFlip();
				}
			}
		}

		protected bool TryMove()
		{
			// A dash keeps its horizontal input regardless of the animator or buffs.
			if(CurrentCommand.dash)
			{
				return true;
			}

			if (CurrentCommand.directionalX.IsZero())
			{
				return false;
			}

			// A force velocity that follows input direction lets input through even when the
			// animator or buffs would refuse movement.
			if (Owner.CheckAppliedAnyForceVelocity() && Owner.physicsController.IsInputDirection)
			{
				return true;
			}

			if (false == Owner.characterAnimator.TryMove())
			{
				return false;
			}

			if (Owner.buffSystem.IsBlocked(BuffState.Move))
			{
				return false;
			}
			return true;
		}

		protected bool TryAttack()
		{
			if (Owner.IsBlockedState(BuffState.NormalAttack))
			{
				return false;
			}

			if (Owner.characterAnimator.TryAttack() == false)
			{
				return false;
			}
			return true;
		}

		protected bool TryAirAttack()
		{
			// Air attack needs the ability plus either being airborne or pressing jump this frame,
			// so jump and attack together on the ground can start an air attack.
			if (Owner.abilitySystem.TryAirAttack())
			{
				if (Owner.collisionController.IsGrounded == false)
				{
					return true;
				}
				if (CurrentCommand.jumpDown)
				{
					return true;
				}
			}
			return false;
		}

		protected bool TryNormalAttack()
		{
			// The mirror of the position test in TryAirAttack: grounded and no jump press.
			if (Owner.collisionController.IsGrounded == false)
			{
				return false;
			}
			if (CurrentCommand.jumpDown)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when the action must not proceed this frame because a reload started or is
		/// still running, and false when it may go ahead; with no ammo system, or a type that fails
		/// CheckUseReload, it returns false.
		/// </summary>
		protected bool TryReload(CharacterAttackTypes attackType)
		{
			if (Owner.ammoSystem == null)
			{
				return false;
			}

			if (Owner.ammoSystem.CheckUseReload(attackType) == false)
			{
				return false;
			}

			// An empty magazine starts a reload and blocks the action.
			if (Owner.ammoSystem.CheckHaveMagazine(attackType) == false)
			{
				Owner.ammoSystem.Reload(attackType);
				return true;
			}

			if (Owner.ammoSystem.CheckReloading(attackType))
			{
				// Mid-reload, a one-by-one reload stops as soon as ammo can be used again, letting
				// the action go; a one-per-shot reload blocks only if ammo cannot be used; any
				// other reload blocks.
				if (Owner.ammoSystem.CheckReloadOneByOne(attackType))
				{
					if (Owner.ammoSystem.TryUseAmmo(attackType))
					{
						Owner.ammoSystem.StopReload(attackType);
						return false;
					}
				}
				else if (Owner.ammoSystem.CheckReloadOneForEachShot(attackType))
				{                    
					return Owner.ammoSystem.TryUseAmmo(attackType) == false ? true : false;
				}
				return true;
			}

			// Not reloading: when ammo cannot be used a reload starts and blocks; when it can,
			// one-per-shot types begin their reload right away and the action proceeds.
			if (Owner.ammoSystem.TryUseAmmo(attackType) == false)
			{
				Owner.ammoSystem.Reload(attackType);
				return true;
			}

			if (Owner.ammoSystem.CheckReloadOneForEachShot(attackType))
			{
				Owner.ammoSystem.Reload(attackType);
			}
			return false;
		}

		protected void ExecuteInteraction()
		{
			if (CurrentCommand.interaction == false)
			{
				return;
			}

			// Interaction and talk both require standing on ground and no Interaction block;
			// without a player detector the press does nothing.
			if (Owner.collisionController.IsGrounded == false)
			{
				return;
			}

			if (Owner.IsBlockedState(BuffState.Interaction))
			{
				return;
			}

			if (Owner.playerDetector != null)
			{
				Owner.playerDetector.Operate();
			}
		}

		protected void ExecuteTalk()
		{
			if (CurrentCommand.talk == false)
			{
				return;
			}

			if (Owner.collisionController.IsGrounded == false)
			{
				return;
			}

			if (Owner.IsBlockedState(BuffState.Interaction))
			{
				return;
			}

			if (Owner.playerDetector != null)
			{
				Owner.playerDetector.Talk();
			}
		}

		/// <summary>
		/// 이동 명령을 수행합니다.
		/// </summary>
		protected override void ExecuteMove()
		{
			var directionalX = CurrentCommand.directionalX;

			if (TryMove() == false)
			{
				// Only horizontal input is suppressed; vertical input always reaches the owner.
				directionalX = 0;
			}

			Owner.SetDirectionalInput(directionalX, CurrentCommand.directionalY);
		}

		/// <summary>
		/// 점프 명령을 수행합니다.
		/// </summary>
		protected override void ExecuteJump()
		{
			// 점프가 막힌 경우
			if (Owner.buffSystem.IsBlocked(BuffState.Jump))
			{
				// A blocked or refused jump returns before the jumpUp handling too, so a release
				// in that frame is not passed to Owner.
				return;
			}
			if (Owner.characterAnimator.TryJump() == false)
			{
				return;
			}

			if (CurrentCommand.jumpDown)
			{
				if (Owner.collisionController.IsGrounded)
				{
					// Dash force velocities are cleared before the jump; see CancelDash.
					CancelDash();
					Owner.characterAnimator.AnimationJump();

					// With a force velocity active: one that follows input direction gets the
					// during-FV jump, one with priority zero is dropped and a normal jump follows,
					// and any other lets only the jump animation play.
					if (Owner.CheckAppliedAnyForceVelocity())
					{
						if (Owner.CheckAppliedForceVelocityHasInputDirection())
						{
							Owner.OnJumpInputDownDuringFV();
						}
						else if (Owner.CheckAppliedForceVelocityPriorityIsZero())
						{
							Owner.ResetForceVelocity();
							Owner.OnJumpInputDown();
							Owner.ResetAttackOrder();
						}
					}
					else
					{
						Owner.OnJumpInputDown();
						Owner.ResetAttackOrder();
					}
				}
				else
				{
					// In the air only an available air jump does anything, and it is recorded
					// through DoAirJump.
					if (Owner.abilitySystem.TryAirJump())
					{
						CancelDash();
						Owner.OnJumpInputDown();
						Owner.characterAnimator.AnimationAirJump();
						Owner.characterRenderer.StartBlendColor(ColorNames.BlendAirJump);
						Owner.abilitySystem.DoAirJump();
					}
				}

				// Any jump press clears hold, charge and a reserved attack, even when no jump took
				// place.
				ResetHold();
				ResetCharge();
				CancelReservedAttack();
			}
			if (CurrentCommand.jumpUp)
			{
				Owner.OnJumpInputUp();
			}
		}

		protected override void ExecuteDash()
		{
			if (CurrentCommand.dash == false)
			{
				return;
			}

			if (Owner.characterAnimator.TryDash() == false)
			{
				return;
			}

			// 대시가 막힌 경우
			if (Owner.IsBlockedState(BuffState.Dash))
			{
				return;
			}

			// Reload gating comes before any state change, so a blocked dash leaves holds, charge
			// and facing intact.
			if (TryReload(CharacterAttackTypes.Dash))
			{
				return;
			}

			if (ForceRefreshFlip())
			{
				_isBlockFlip = true;
			}

			ResetHold();
			ResetCharge();
			CancelReservedAttack();

			// Ammo is spent here, then TryReload runs again and a reload starts if it reports one
			// is needed.
			if (Owner.ammoSystem != null)
			{
				Owner.ammoSystem.UseAmmo(CharacterAttackTypes.Dash);
				Owner.ammoSystem.SetCountUCAmmo(CharacterAttackTypes.Dash);
				if (TryReload(CharacterAttackTypes.Dash))
				{
					Owner.ammoSystem.Reload(CharacterAttackTypes.Dash);
				}
			}

			Owner.characterAnimator.AnimationDash();
			Owner.characterRenderer.StartBlendColor(ColorNames.BlendDash);
			Owner.attackSystem.StartDash();

			// Command buff and force velocity always use dash order 0, and the attack combo
			// restarts.
			ApplyCommandBuff(CharacterAttackTypes.Dash, 0);
			ApplyCommandFV(CharacterAttackTypes.Dash, 0);

			Owner.ResetAttackOrder();
		}

		protected override void ExecuteAttack()
		{
			if (CurrentCommand.attackDown == false)
			{
				return;
			}

			// An attack pressed together with dash is ignored in favour of the dash.
			if (CurrentCommand.dash)
			{
				return;
			}

			// TryReload runs only after TryAttack succeeds, so ammo is not touched while attacking
			// is blocked.
			if (TryAttack() && TryReload(CharacterAttackTypes.Attack) == false)
			{
				if (TryAirAttack())
				{
					Owner.abilitySystem.DoAirAttack();
					Owner.characterAnimator.AnimationAirAttack();

					// Horizontal input during an air attack forces facing to that side and locks
					// it for the frame.
					if (Mathf.Abs(CurrentCommand.directionalX) > 0)
					{
						Owner.ForceSetFlip(CurrentCommand.directionalX > 0);
						_isBlockFlip = true;
					}
					return;
				}

				if (TryNormalAttack())
				{
					// At the last combo step the power attack color blend plays.
					if (Owner.attackSystem.WeaponAttackOrder.CheckMax())
					{
						Owner.characterRenderer.StartBlendColor(ColorNames.BlendPowerAttack);
					}

					int order = Owner.attackSystem.WeaponAttackOrder.current;
					Owner.characterAnimator.AnimationAttack(order);
					Owner.attackSystem.StopAttackOrderCooldownTimer();

					// The attack's command buff and force velocity apply only with horizontal
					// input; a neutral attack gets neither.
					if (Mathf.Abs(CurrentCommand.directionalX) > 0)
					{
						Owner.ForceSetFlip(CurrentCommand.directionalX > 0);
						_isBlockFlip = true;

						ApplyCommandBuff(CharacterAttackTypes.Attack, order);
						ApplyCommandFV(CharacterAttackTypes.Attack, order);
					}

					IsExecuted = true;

					ResetHold();
					ResetCharge();
					return;
				}
			}

			// Fallback when the attack could not start: on ground, not reloading and mid-combo
			// (order not at its minimum), the press is reserved for a later frame.
			if (Owner.collisionController.IsGrounded == false)
			{
				return;
			}

			if (Owner.ammoSystem != null && Owner.ammoSystem.CheckReloading(CharacterAttackTypes.Attack))
			{
				return;
			}

			if (Owner.attackSystem != null)
			{
				if (Owner.attackSystem.WeaponAttackOrder.CheckMin() == false)
				{
					ReserveAttack();
				}
			}
		}

		protected void ExecuteCharge()
		{
			if (CurrentCommand.dash)
			{
				return;
			}

			if (Owner.chargeSystem == null)
			{
				return;
			}

			// Releasing the charge button fires only if the minimum charge was reached; otherwise
			// hold and charge are thrown away.
			if (CurrentCommand.chargeUp)
			{
				if (Owner.chargeSystem.CheckChargeMinValue())
				{
					Owner.chargeSystem.ExecuteChargeUp();
					ExecuteChargeAttack();
				}
				else
				{
					ResetHold();
					ResetCharge();
				}
			}
			else
			{
				// While held, charging starts and advances through the charge system; when
				// ExecuteCharge reports a charged attack, facing follows input and is locked.
				if (Owner.chargeSystem.TryChargeStart(CurrentCommand.chargeHold))
				{
					if (Owner.chargeSystem.TryCharge() == false)
					{
						return;
					}
					if (Owner.chargeSystem.ExecuteCharge(CurrentCommand.chargeHold))
					{
						ExecuteChargeAttack();
						if (ForceRefreshFlip())
						{
							_isBlockFlip = true;
							return;
						}
					}
				}
				else
				{
					// When charging cannot start and the character is airborne with a hold value,
					// the hold and charge are dropped.
					if (Owner.collisionController.IsGrounded == false)
					{
						if (CurrentCommand.chargeHold > 0)
						{
							ResetHold();
							ResetCharge();
						}
					}
				}
			}
		}

		protected void ExecuteChargeAttack()
		{
			// Faces horizontal input, cancels a reserved attack and clears the hold; the charge
			// itself is left to the charge system.
			if (Mathf.Abs(CurrentCommand.directionalX) > 0)
			{
				Owner.ForceSetFlip(CurrentCommand.directionalX > 0);
			}
			CancelReservedAttack();
			ResetHold();
		}

		protected void ExecuteSkill()
		{
			if (Owner.skillSystem == null)
			{
				return;
			}

			#region 스킬 발사 & 취소
			if (CurrentCommand.skillDown)
			{
				#region 스킬에서 파생된 투사체가 존재하면
				// A skill press first destroys a live skill projectile if one exists, then cancels
				// a cancellable skill, and only then fires; each earlier case uses up the press.
				if (Owner.projectileTraceSystem.ForceDestroySkillProjectile())
				{
					return;
				}
				#endregion

				#region 취소 가능한 스킬이면
				if (Owner.skillSystem.TryCancelSkill())
				{
					Owner.skillSystem.CancelSkill();
					return;
				}
				#endregion

				#region 스킬 발사 가능시,
				if (Owner.skillSystem.TrySkill())
				{
					ExecuteSkillAttack();             // 스킬 스킬 활성화 처리
					CancelReservedAttack();           // 다른 행동 명령 취소
					ResetHold();                // 다른 행동 꾹 누름 초기화
					ResetCharge();              // 다른 행동 차지 초기화
					if (ForceRefreshFlip())     // 스킬 방향에 따른 캐릭터 반전
					{
						_isBlockFlip = true;
					}
				}
				#endregion
			}
			#endregion
		}

		protected void ExecuteSubweapon()
		{
			if (CurrentCommand.subWeapon == false)
			{
				return;
			}

			// Each gate returns before any mana is taken; mana is spent only after the block,
			// cooldown and animator checks pass.
			if (Owner.IsBlockedState(BuffState.SubWeapon))
			{
				return;
			}

			// 쿨타임이 끝나지 않으면
			if (Owner.attackSystem.CheckSubWeaponCooldown())
			{
				return;
			}

			// 애니메이션 중 예외상황, 명령
			if (Owner.characterAnimator.TrySubWeaponFire() == false)
			{
				return;
			}

			// 마나 사용, 예약된 공격 취소
			if (TryUseManaCost(CharacterAttackTypes.SubWeapon))
			{
				Owner.characterAnimator.AnimationSubWeaponFire();
				Owner.characterRenderer.SubWeaponRenderer();
				Owner.characterRenderer.StartBlendColor(ColorNames.BlendSubWeapon);
				Owner.ResetAttackOrder();

				if (ForceRefreshFlip())
				{
					_isBlockFlip = true;
				}

				CancelReservedAttack();
				ResetHold();
				ResetCharge();
			}
		}

		protected bool TryUseManaCost(CharacterAttackTypes attackType)
		{
			// Fails when no attack entity exists for the type or the mana check fails; on success
			// the cost is passed to mana.Use.
			var attack = Owner.attackSystem.GetAttackEntity(attackType);
			if (attack != null)
			{
				var manaCost = attack.GetManaCost();
				if (Owner.MyVital.mana.TryUseWithFloatyText(manaCost))
				{
					Owner.MyVital.mana.Use(manaCost);
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Plays the overdrive start animation on a sub-weapon press with no further gating, then
		/// clears reservation, hold and charge.
		/// </summary>
		protected void ExecuteOverDrive()
		{
			if (CurrentCommand.subWeapon == false)
			{
				return;
			}
			Owner.characterAnimator.PlayAnimation("OverdriveStart");
			Owner.characterRenderer.SubWeaponRenderer();
			Owner.characterRenderer.StartBlendColor(ColorNames.BlendSubWeapon);
			CancelReservedAttack();
			ResetHold();
			ResetCharge();
		}

		protected void ExecuteReload()
		{
			if (CurrentCommand.reload == false)
			{
				return;
			}
			if (Owner.ammoSystem == null)
			{
				return;
			}
			// Manual reload applies only to Attack ammo, and only after both the ammo system and
			// the animator allow it.
			if (Owner.ammoSystem.TryCommandReload(CharacterAttackTypes.Attack) == false)
			{
				return;
			}
			if (Owner.characterAnimator.TryReload() == false)
			{
				return;
			}
			Owner.ammoSystem.Reload(CharacterAttackTypes.Attack);
		}

		protected void ExecuteActiveGear()
		{
			if (CurrentCommand.activeGear == false)
			{
				return;
			}
			if (Owner.gearSystem.TryExecuteActiveGear())
			{
				Owner.gearSystem.ExecuteActiveGear();
			}
		}

		protected void ExecuteHyperCore()
		{
			if (CurrentCommand.hyperCore == false)
			{
				return;
			}
			// Hyper core needs animator approval and a core system that accepts the activation
			// before its animation plays and facing is locked.
			if (Owner.characterAnimator == null)
			{
				return;
			}
			if (Owner.characterAnimator.TryHyperCore() == false)
			{
				return;
			}
			if (Owner.coreSystem == null)
			{
				return;
			}
			if (Owner.coreSystem.TryExecuteHyperCore() == false)
			{
				return;
			}
			Owner.characterAnimator.AnimationHyperCore();

			if (ForceRefreshFlip())
			{
				_isBlockFlip = true;
			}
		}

		/// <summary>
		/// 공격 예약
		/// </summary>
		protected void ReserveAttack()
		{
			if (UseReservedAttack)
			{
				_reservedAttackDown = true;
				// The timer starts only if none is running, so repeated reservations within the
				// window do not extend it.
				StartAutoCancelReservedAttack();
			}
		}

		protected void CancelReservedAttack()
		{
			if (UseReservedAttack)
			{
				_reservedAttackDown = false;
				StopAutoCancelReservedAttack();
			}
		}

		protected void StartAutoCancelReservedAttack()
		{
			if (_autoCancelCoroutine == null)
			{
				_autoCancelCoroutine = CoroutineNextTimer(kAutoCancelTimeOfReservedAttack, CancelReservedAttack);
			}
		}

		protected void StopAutoCancelReservedAttack()
		{
			StopXCoroutine(ref _autoCancelCoroutine);
		}

		/// <summary>
		/// 예약 된 공격 실행
		/// </summary>
		protected void ApplyReservedAttack()
		{
			if (UseReservedAttack == false)
			{
				return;
			}
			if (_reservedAttackDown == false)
			{
				return;
			}
			// A fresh press this frame takes precedence; the reservation stays and expires on its
			// timer.
			if (CurrentCommand.attackDown)
			{
				return;
			}
			CurrentCommand.attackDown = _reservedAttackDown;
			// Replayed once: the flag and its timer are cleared as soon as it is injected.
			CancelReservedAttack();
		}

		/// <summary>
		/// 동시 가속으로 대시 효과 상실 방지
		/// </summary>
		protected void CancelDash()
		{
			// Clears the dash and dash-attack force velocities for the listed characters so a jump
			// starts without them; other characters are untouched.
			if (Owner.Name == CharacterNames.Kill)
			{
				Owner.ResetForceVelocity(FVNames.FV_KillDash);
				Owner.ResetForceVelocity(FVNames.FV_KillDashAttack);
			}

			if (Owner.Name == CharacterNames.Darcy)
			{
				Owner.ResetForceVelocity(FVNames.FV_DarcyDash);
				Owner.ResetForceVelocity(FVNames.FV_DarcyDashAttack);
			}

			if (Owner.Name == CharacterNames.Jenny)
			{
				Owner.ResetForceVelocity(FVNames.FV_JennyDash);
			}

			if (Owner.Name == CharacterNames.Zett)
			{
				Owner.ResetForceVelocity(FVNames.FV_ZettDash);
			}
		}

		protected void ExecuteSkillAttack()
		{
			if (Owner.skillSystem != null)
			{
				Owner.skillSystem.Skill();
				// Faces horizontal input if any; buff and force velocity use skill order 0.
				if (Mathf.Abs(CurrentCommand.directionalX) > 0)
				{
					Owner.ForceSetFlip(CurrentCommand.directionalX > 0);
				}
				ApplyCommandBuff(CharacterAttackTypes.Skill, 0);
				ApplyCommandFV(CharacterAttackTypes.Skill, 0);
			}
		}
	}
}
