/*
 * Player-specific layer over the shared character animator that turns animator state enter/exit
 * callbacks and animation events into gameplay side effects: weapon FX spawn and despawn, attack
 * and skill order steps on the owner's attack system, weapon visibility on the renderer, character
 * input locking, and global event broadcasts. OnAnimatorStateEnter and OnAnimatorStateExit first
 * test the state against four inspector-set name arrays, then against a fixed chain of hard-coded
 * state names, and route only the first match to a typed handler. Most handlers hide the weapon on
 * enter and show it again on exit, so the weapon is restored only when the paired exit callback
 * actually runs. The Try* methods refuse an action while any state from their own block list is
 * playing. Weapon-specific choices read the current weapon name at call time, so changing weapons
 * between an enter and its exit changes which FX the exit removes.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.ProCamera;
using ObmeRix.Tutorial;
using UnityEngine;

namespace ObmeRix
{
    public class PlayerCharacterAnimator : CharacterAnimator
    {
        /// <summary>
        /// State names treated as charge states. They are tested before every hard-coded name in
        /// the enter/exit dispatch, so a name listed here goes to the charge handlers even if a
        /// later branch also names it. A null array matches nothing.
        /// </summary>
        public string[] ChargeAnimationNames;
        /// <summary>
        /// State names routed to the charge attack handlers. They are tested right after the charge
        /// names, so a state in both arrays is handled as charge.
        /// </summary>
        public string[] ChargeAttackAnimationNames;
        /// <summary>
        /// State names routed to the dash handlers. They are tested third, after the charge and
        /// charge attack names.
        /// </summary>
        public string[] DashAnimationNames;
        /// <summary>
        /// State names routed to the skill handlers. They are tested last of the four arrays but
        /// still before every hard-coded state name.
        /// </summary>
        public string[] SkillAnimationNames;

        /// <summary>
        /// Null when Owner is not a PlayerCharacter. The crouch handlers call through this property
        /// without a check, so they assume the owner is a PlayerCharacter.
        /// </summary>
        protected PlayerCharacter playerOwner => Owner as PlayerCharacter;

        /// <summary>
        /// Runs the base parameter update first, then sets IsSlippery from the owner's collision
        /// controller on every call, so the animator follows the surface currently under the
        /// character.
        /// </summary>
        public override void UpdateAnimatorParameters(CommandInfo command)
        {
            base.UpdateAnimatorParameters(command);
            UpdateAnimatorParameter("IsSlippery", Owner.collisionController.IsSlippery);
        }

        /// <summary>
        /// After the base spawn event, shakes the camera through the main camera singleton using
        /// the player-spawn shake preset.
        /// </summary>
        protected override void CallSpawnAnimationEvent()
        {
            base.CallSpawnAnimationEvent();
            XMainCamera.Instance.Shake(CameraShakePro.ShakeNames.PlayerCharacterSpawnedShake);
        }

        /// <summary>
        /// The base event runs first. At most one air-attack FX then spawns, chosen by the current
        /// weapon. Weapons outside the four cases spawn nothing, but the order is still broadcast
        /// to listeners.
        /// </summary>
        protected override void CallAirAttackAnimationEvent(int order)
        {
            base.CallAirAttackAnimationEvent(order);
            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Chainsaw:
                    SpawnWeaponCoreFX(CharacterFXTypes.ChainsawAirAttack);
                    break;
                case WeaponNames.Axe:
                    SpawnWeaponCoreFX(CharacterFXTypes.AxeAirAttack);
                    break;
                case WeaponNames.Gun:
                    SpawnWeaponCoreFX(CharacterFXTypes.GunAirFire);
                    break;
                case WeaponNames.Blade:
                    SpawnWeaponCoreFX(CharacterFXTypes.BladeAirAttack);
                    break;
                default:
                    break;
            }
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_EVENT, order);
        }

        /// <summary>
        /// The order argument is only forwarded in the broadcast. The attack system moves its own
        /// counter forward by one step per event, whatever value arrives. Without an attack system,
        /// only the broadcast happens.
        /// </summary>
        protected override void CallAttackAnimationEvent(int order)
        {
            base.CallAttackAnimationEvent(order);
            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.NextCurrentAttackOrder();
            }

            GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_EVENT, order);
        }

        /// <summary>
        /// Only Axe, Gun and Blade have a charge attack FX here. Chainsaw and any other weapon fall
        /// through to default and spawn nothing.
        /// </summary>
        protected override void CallChargeAttackAnimationEvent()
        {
            base.CallChargeAttackAnimationEvent();
            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Axe:
                    SpawnWeaponCoreFX(CharacterFXTypes.AxeChargeAttack);
                    break;
                case WeaponNames.Gun:
                    SpawnWeaponCoreFX(CharacterFXTypes.GunChargeFire);
                    break;
                case WeaponNames.Blade:
                    SpawnWeaponCoreFX(CharacterFXTypes.BladeChargeAttack);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// StartSkillAttack decides whether the skill really starts. The Axe skill FX and the skill
        /// broadcast follow only when it returns true, so a refused skill produces no FX and no
        /// event.
        /// </summary>
        protected override void CallSkillAnimationEvent(int order)
        {
            base.CallSkillAnimationEvent(order);
            bool result = Owner.attackSystem.StartSkillAttack(order);

            if (result)
            {
                if (GameApp.data.weapon.CurrentWeaponName == WeaponNames.Axe)
                {
                    SpawnWeaponCoreFX(CharacterFXTypes.AxeSkill);
                }

                GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_EVENT);
            }
        }

        /// <summary>
        /// The sub-weapon fires through the attack system before its FX spawns. The sub-weapon FX
        /// does not depend on the current main weapon.
        /// </summary>
        protected override void CallSubWeaponAnimationEvent()
        {
            base.CallSubWeaponAnimationEvent();
            Owner.attackSystem.SubweaponFire();

            SpawnSubWeaponCoreFX(CharacterFXTypes.SubWeapon);
        }

        /// <summary>
        /// Does not call the base implementation. It only hands the order to the core system's
        /// hyper core and quietly does nothing when the owner or its core system is missing.
        /// </summary>
        protected override void CallActiveCoreAnimationEvent(int order)
        {
            if (Owner != null)
            {
                if (Owner.coreSystem != null)
                {
                    Owner.coreSystem.ExecuteHyperCore(order);
                }
            }
        }

        /// <summary>
        /// Dispatch order decides the handler. The four configured arrays come first, then the
        /// hard-coded names, and only the first match fires. For example, a state named "Flash"
        /// that is also listed in SkillAnimationNames enters through the skill handler, not the
        /// charge handler. The enter and exit chains do not mirror each other. Some skills enter on
        /// a Start state and exit on a different End state, so one handler pair spans several
        /// animator states.
        /// </summary>
        public override void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnAnimatorStateEnter(animator, stateInfo, layerIndex);
            if (TryOnAnimatorChargeState(stateInfo))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (TryOnAnimatorChargeAttackState(stateInfo))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (TryOnAnimatorDashState(stateInfo))
            {
                OnAnimatorDashStateEnter();
            }
            else if (TryOnAnimatorSkillState(stateInfo))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("ChainGrinderStart"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("ChainGrinderEnd"))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (stateInfo.IsName("ChainGrinderBladeRift"))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (stateInfo.IsName("ChainRake"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("RiptideStart"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("TopBladeStart"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("WhirlwindStart"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("DiffusionFiring"))
            {
                OnAnimatorAttackStateEnter();
            }
            else if (stateInfo.IsName("DiffusionFiringAir"))
            {
                OnAnimatorAirAttackStateEnter();
            }
            else if (stateInfo.IsName("SniperAmmo"))
            {
                OnAnimatorAttackStateEnter();
            }
            else if (stateInfo.IsName("ChaseBullet"))
            {
                OnAnimatorAttackStateEnter();
            }
            else if (stateInfo.IsName("GaleBlade"))
            {
                OnAnimatorDashStateEnter();
            }
            else if (stateInfo.IsName("Flash"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("AuraBlade"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("Odachi"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("Bloodshed"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("BloodshedEnd"))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (stateInfo.IsName("Convene"))
            {
                OnAnimatorChargeStateEnter();
            }
            else if (stateInfo.IsName("ConveneEnd"))
            {
                OnAnimatorChargeAttackStateEnter();
            }
            else if (stateInfo.IsName("Hydra"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("ChainsawSkill"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("AxeSkill"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("GunSkill"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("BladeSkill"))
            {
                OnAnimatorSkillStateEnter();
            }
            else if (stateInfo.IsName("ChargeSkill"))
            {
                OnAnimatorChargeSkillStateEnter();
            }
            else if (stateInfo.IsName("ShockGrenade"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("ElectronicCannon"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("FlameThrower"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("FlameCannon"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("FrostStorm"))
            {
                OnAnimatorSubWeaponStateEnter();
            }
            else if (stateInfo.IsName("ElectricThunderStorm"))
            {
                OnAnimatorActiveCoreStateEnter();
            }
            else if (stateInfo.IsName("ColdCauterizationStart"))
            {
                OnAnimatorActiveCoreStateEnter();
            }
            else if (stateInfo.IsName("FlareBlitz"))
            {
                OnAnimatorActiveCoreStateEnter();
            }
        }

        /// <summary>
        /// Mirrors the enter dispatch with the same precedence: configured arrays first, then
        /// hard-coded names, and only the first match runs. Riptide and Whirlwind exit on their End
        /// states, and FlashAttack, AuraBladeBuff and FlyingSword appear only in this chain.
        /// </summary>
        public override void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnAnimatorStateExit(animator, stateInfo, layerIndex);
            if (TryOnAnimatorChargeState(stateInfo))
            {
                OnAnimatorChargeStateExit();
            }
            else if (TryOnAnimatorChargeAttackState(stateInfo))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (TryOnAnimatorDashState(stateInfo))
            {
                OnAnimatorDashStateExit();
            }
            else if (TryOnAnimatorSkillState(stateInfo))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("ChainGrinderStart"))
            {
                OnAnimatorChargeStateExit();
            }
            else if (stateInfo.IsName("ChainGrinderEnd"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (stateInfo.IsName("ChainGrinderBladeRift"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (stateInfo.IsName("ChainRake"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("RiptideEnd"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("WhirlwindEnd"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("DiffusionFiring"))
            {
                OnAnimatorAttackStateExit();
            }
            else if (stateInfo.IsName("DiffusionFiringAir"))
            {
                OnAnimatorAirAttackStateExit();
            }
            else if (stateInfo.IsName("SniperAmmo"))
            {
                OnAnimatorAttackStateExit();
            }
            else if (stateInfo.IsName("ChaseBullet"))
            {
                OnAnimatorAttackStateExit();
            }
            else if (stateInfo.IsName("GaleBlade"))
            {
                OnAnimatorDashStateExit();
            }
            // 차지 발동 전 상태 체크
            else if (stateInfo.IsName("Flash"))
            {
                OnAnimatorChargeStateExit();
            }
            // 차지 발동 전 상태 체크
            else if (stateInfo.IsName("AuraBlade"))
            {
                OnAnimatorChargeStateExit();
            }
            // 차지 스킬 발동
            else if (stateInfo.IsName("FlashAttack"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            // 차지 스킬 발동
            else if (stateInfo.IsName("AuraBladeBuff"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (stateInfo.IsName("FlyingSword"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("Odachi"))
            {
                OnAnimatorSkillStateExit();
            }
            // 차지 스킬 발동 전 상태 체크
            else if (stateInfo.IsName("Bloodshed"))
            {
                OnAnimatorChargeStateExit();
            }
            // 차지 스킬 발동
            else if (stateInfo.IsName("BloodshedEnd"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            // 차지 스킬 발동 전 상태 체크
            else if (stateInfo.IsName("Convene"))
            {
                OnAnimatorChargeStateExit();
            }
            // 차지 스킬 발동
            else if (stateInfo.IsName("ConveneEnd"))
            {
                OnAnimatorChargeAttackStateExit();
            }
            else if (stateInfo.IsName("Hydra"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("ChainsawSkill"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("AxeSkill"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("GunSkill"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("BladeSkill"))
            {
                OnAnimatorSkillStateExit();
            }
            else if (stateInfo.IsName("ChargeSkill"))
            {
                OnAnimatorChargeSkillStateExit();
            }
            else if (stateInfo.IsName("ShockGrenade"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("ElectronicCannon"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("FlameThrower"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("FlameCannon"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("FrostStorm"))
            {
                OnAnimatorSubWeaponStateExit();
            }
            else if (stateInfo.IsName("OverdriveEnd"))
            {
                OnAnimatorOverdriveStateExit();
            }
            else if (stateInfo.IsName("ElectricThunderStormSmash"))
            {
                OnAnimatorActiveCoreStateExit();
            }
            else if (stateInfo.IsName("ColdCauterizationEnd"))
            {
                OnAnimatorActiveCoreStateExit();
            }
            else if (stateInfo.IsName("FlareBlitz"))
            {
                OnAnimatorActiveCoreStateExit();
            }
        }

        /// <summary>
        /// Scans the array in order and returns true on the first name the state matches, using
        /// IsName, which accepts a state name or its layer-qualified path. A null or empty array
        /// returns false. The other three Try helpers do the same thing for their own arrays.
        /// </summary>
        private bool TryOnAnimatorChargeState(AnimatorStateInfo stateInfo)
        {
            if (ChargeAnimationNames != null)
            {
                for (int i = 0; i < ChargeAnimationNames.Length; i++)
                {
                    if (stateInfo.IsName(ChargeAnimationNames[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan over the charge attack names.
        /// </summary>
        private bool TryOnAnimatorChargeAttackState(AnimatorStateInfo stateInfo)
        {
            if (ChargeAttackAnimationNames != null)
            {
                for (int i = 0; i < ChargeAttackAnimationNames.Length; i++)
                {
                    if (stateInfo.IsName(ChargeAttackAnimationNames[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan over the dash names.
        /// </summary>
        private bool TryOnAnimatorDashState(AnimatorStateInfo stateInfo)
        {
            if (DashAnimationNames != null)
            {
                for (int i = 0; i < DashAnimationNames.Length; i++)
                {
                    if (stateInfo.IsName(DashAnimationNames[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan over the skill names.
        /// </summary>
        private bool TryOnAnimatorSkillState(AnimatorStateInfo stateInfo)
        {
            if (SkillAnimationNames != null)
            {
                for (int i = 0; i < SkillAnimationNames.Length; i++)
                {
                    if (stateInfo.IsName(SkillAnimationNames[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hides the weapon and locks character input for the whole spawn animation. The spawn exit
        /// undoes both, so input stays locked until that exit callback runs.
        /// </summary>
        protected override void OnAnimatorSpawnStateEnter()
        {
            base.OnAnimatorSpawnStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }

            // The input lock is paired only with the unlock in OnAnimatorSpawnStateExit.
            GameOption.LockCharacterInput();
        }

        protected override void OnAnimatorSpawnStateExit()
        {
            base.OnAnimatorSpawnStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }

            GameOption.UnlockCharacterInput();
        }

        /// <summary>
        /// The weapon stays hidden while the damage animation plays, and the damage exit shows it
        /// again.
        /// </summary>
        protected override void OnAnimatorDamageStateEnter()
        {
            base.OnAnimatorDamageStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorDamageStateExit()
        {
            base.OnAnimatorDamageStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// Swaps in the crouch collider for as long as the crouch state plays. The exit loads the
        /// normal collider back.
        /// </summary>
        protected override void OnAnimatorCrouchStateEnter()
        {
            base.OnAnimatorCrouchStateEnter();
            playerOwner.LoadCrouchCollider();
        }

        protected override void OnAnimatorCrouchStateExit()
        {
            base.OnAnimatorCrouchStateExit();
            playerOwner.LoadNormalCollider();
        }

        /// <summary>
        /// While the barrier plays, the drone anchor moves to the owner's local origin and the
        /// weapon is hidden.
        /// </summary>
        protected override void OnAnimatorBarrierStateEnter()
        {
            base.OnAnimatorBarrierStateEnter();
            if (Owner != null)
            {
                if (Owner.DronePoint != null)
                {
                    Owner.DronePoint.localPosition = Vector3.zero;
                }

                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorBarrierStateExit()
        {
            base.OnAnimatorBarrierStateExit();
            if (Owner != null)
            {
                Owner.characterRenderer.ResetNoWeapon();

                if (Owner.DronePoint != null)
                {
                    // The exit restores a fixed offset of (-0.8, 0.8, 0), built with the
                    // two-argument Vector3 constructor, not whatever position the anchor had
                    // before. Any other drone anchor position is overwritten here.
                    Owner.DronePoint.localPosition = new Vector3(-0.8f, 0.8f);
                }
            }
        }

        /// <summary>
        /// The weapon is hidden during wall sliding and shown again on exit.
        /// </summary>
        protected override void OnAnimatorWallSlidingStateEnter()
        {
            base.OnAnimatorWallSlidingStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorWallSlidingStateExit()
        {
            base.OnAnimatorWallSlidingStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// Hides the weapon and switches the renderer to its dash look. The spin-axe dash FX
        /// depends only on whether the SpinAxeDash enhance is owned, not on the current weapon.
        /// </summary>
        protected override void OnAnimatorDashStateEnter()
        {
            base.OnAnimatorDashStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
                Owner.characterRenderer.DashRenderer();
            }

            if (GameApp.data.enhance.Contains(EnhanceNames.SpinAxeDash))
            {
                SpawnWeaponCoreFX(CharacterFXTypes.AxeSpinAxeDash);
            }
        }

        /// <summary>
        /// Despawns the spin-axe dash FX without checking the enhance, then broadcasts the dash
        /// end.
        /// </summary>
        protected override void OnAnimatorDashStateExit()
        {
            base.OnAnimatorDashStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }

            DespawnCharacterFX(CharacterFXTypes.AxeSpinAxeDash);
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END);
        }

        /// <summary>
        /// Same steps as the dash enter, for the dash attack state.
        /// </summary>
        protected override void OnAnimatorDashAttackStateEnter()
        {
            base.OnAnimatorDashAttackStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
                Owner.characterRenderer.DashRenderer();
            }

            if (GameApp.data.enhance.Contains(EnhanceNames.SpinAxeDash))
            {
                SpawnWeaponCoreFX(CharacterFXTypes.AxeSpinAxeDash);
            }
        }

        /// <summary>
        /// Sends the same dash end event as a plain dash, so listeners cannot tell the two apart.
        /// </summary>
        protected override void OnAnimatorDashAttackStateExit()
        {
            base.OnAnimatorDashAttackStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }

            DespawnCharacterFX(CharacterFXTypes.AxeSpinAxeDash);
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END);
        }

        /// <summary>
        /// Only adds the air attack end broadcast after the base exit.
        /// </summary>
        protected override void OnAnimatorAirAttackStateExit()
        {
            base.OnAnimatorAirAttackStateExit();
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_END);
        }

        /// <summary>
        /// Leaving an attack state starts the attack system's order cooldown timer before the
        /// attack end broadcast. Listeners that react to the event can therefore expect the timer
        /// to be running already.
        /// </summary>
        protected override void OnAnimatorAttackStateExit()
        {
            base.OnAnimatorAttackStateExit();

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StartAttackOrderCooldownTimer();
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_END);
        }

        /// <summary>
        /// The weapon is hidden for the sub-weapon animation.
        /// </summary>
        protected override void OnAnimatorSubWeaponStateEnter()
        {
            base.OnAnimatorSubWeaponStateEnter();

            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        /// <summary>
        /// The base sub-weapon exit always runs once. It runs a second time when
        /// CheckHigherNoWeapon returns false for the SubWeapon reason. ResetNoWeapon then always
        /// follows, so the renderer gets its reset whichever branch ran.
        /// </summary>
        protected override void OnAnimatorSubWeaponStateExit()
        {
            base.OnAnimatorSubWeaponStateExit();

            if (Owner.characterRenderer != null)
            {
                // 무기 애니메이션이 모두 종료된 상태일때 애니메이션 초기화
                if (!Owner.characterRenderer.CheckHigherNoWeapon(NoWeaponReasonNames.SubWeapon))
                {
                    base.OnAnimatorSubWeaponStateExit();
                }

                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// Not an override. It calls the base class's sub-weapon exit directly, skipping this
        /// class's override, so OverdriveEnd gets no renderer reset and no second base call.
        /// </summary>
        protected void OnAnimatorOverdriveStateExit()
        {
            base.OnAnimatorSubWeaponStateExit();
        }

        /// <summary>
        /// The renderer switches to its skill look when a skill state begins.
        /// </summary>
        protected override void OnAnimatorSkillStateEnter()
        {
            base.OnAnimatorSkillStateEnter();
            Owner.characterRenderer.SkillRenderer();
        }

        /// <summary>
        /// Steps the skill order after each skill state ends, so the skills registered in sequence
        /// fire in turn.
        /// </summary>
        protected override void OnAnimatorSkillStateExit()
        {
            base.OnAnimatorSkillStateExit();

            // 마지막 스킬 순서인지 여부
            if (Owner.attackSystem.CheckLastSkillOrder())
            {
                // 첫번째 스킬 순서 재생하기
                UpdateAnimatorSkillOrderParameter(0);
                Owner.attackSystem.SetFirstSkillOrder();
            }
            else
            {
                // 스킬 순서 증가 (순차적으로 등록된 스킬을 발동하게 됨)
                Owner.attackSystem.NextCurrentSkillOrder();

                int order = Owner.attackSystem.SkillAttackOrder.current;
                Owner.characterAnimator.UpdateAnimatorSkillOrderParameter(order);
            }
            // Runs in both branches, after the order has been updated.
            Owner.attackSystem.OnSkillAnimationEnd();

            // Only Chainsaw and Blade skill FX are removed here. Chainsaw removes both the Riptide
            // and ChainsawSkill FX, and other weapons remove nothing.
            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Chainsaw:
                    DespawnCharacterFX(CharacterFXTypes.Riptide);
                    DespawnCharacterFX(CharacterFXTypes.ChainsawSkill);
                    break;
                case WeaponNames.Blade:
                    DespawnCharacterFX(CharacterFXTypes.BladeSkill);
                    break;
                default:
                    break;
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_END);
        }

        /// <summary>
        /// Spawns a charge FX chosen by the current weapon, then broadcasts the charge start for
        /// every weapon.
        /// </summary>
        protected override void OnAnimatorChargeStateEnter()
        {
            base.OnAnimatorChargeStateEnter();

            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Chainsaw:

                    // 체인 그라인더 강화를 사용하지 않을 때만 차지 이펙트 적용
                    if (!GameApp.data.enhance.Contains(EnhanceNames.ChainGrinder))
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.ChainsawCharge);
                    }
                    break;
                case WeaponNames.Axe:
                    SpawnWeaponCoreFX(CharacterFXTypes.AxeCharge);
                    break;
                case WeaponNames.Gun:
                    SpawnWeaponCoreFX(CharacterFXTypes.GunCharge);
                    break;
                case WeaponNames.Blade:
                    SpawnWeaponCoreFX(CharacterFXTypes.BladeCharge);
                    break;
                default:
                    break;
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_CHARGE_ANIMATION_START);
        }

        /// <summary>
        /// Only broadcasts. The charge FX stays until the charge attack exit or
        /// AnimationResetCharge removes it.
        /// </summary>
        protected override void OnAnimatorChargeStateExit()
        {
            base.OnAnimatorChargeStateExit();
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_CHARGE_ANIMATION_END);
        }

        /// <summary>
        /// Broadcasts the charge attack start after the base enter.
        /// </summary>
        protected override void OnAnimatorChargeAttackStateEnter()
        {
            base.OnAnimatorChargeAttackStateEnter();
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_START);
        }

        /// <summary>
        /// Removes the charge FX for Axe, Gun and Blade. Chainsaw's charge FX is not removed in
        /// this switch.
        /// </summary>
        protected override void OnAnimatorChargeAttackStateExit()
        {
            base.OnAnimatorChargeAttackStateExit();

            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Axe:
                    DespawnCharacterFX(CharacterFXTypes.AxeCharge);
                    break;
                case WeaponNames.Gun:
                    DespawnCharacterFX(CharacterFXTypes.GunCharge);
                    break;
                case WeaponNames.Blade:
                    DespawnCharacterFX(CharacterFXTypes.BladeCharge);
                    break;
                default:
                    break;
            }

            // 버프 제거
            Owner.buffSystem.Remove(BuffNames.PlayerCharge);
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_END);
        }

        /// <summary>
        /// Uses the same skill renderer look as an ordinary skill.
        /// </summary>
        protected override void OnAnimatorChargeSkillStateEnter()
        {
            base.OnAnimatorChargeSkillStateEnter();
            Owner.characterRenderer.SkillRenderer();
        }

        /// <summary>
        /// Ends the skill on the attack system and broadcasts the skill end, but leaves the skill
        /// order unchanged, unlike the ordinary skill exit.
        /// </summary>
        protected override void OnAnimatorChargeSkillStateExit()
        {
            base.OnAnimatorChargeSkillStateExit();
            Owner.attackSystem.OnSkillAnimationEnd();
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_END);
        }

        /// <summary>
        /// Does not call the base. It hides the weapon and spawns the dive jump FX. The weapon
        /// comes back only in OnAnimatorDiveAttackEndStateExit, at the end of the three-state dive
        /// sequence.
        /// </summary>
        protected override void OnAnimatorDiveAttackStartStateEnter()
        {
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }

            SpawnCharacterFX(CharacterFXTypes.DiveJump);
        }

        /// <summary>
        /// The empty body replaces the base behavior for the middle dive state.
        /// </summary>
        protected override void OnAnimatorDiveAttackStateEnter()
        {
        }

        /// <summary>
        /// Does not call the base. It only spawns the dive landing FX.
        /// </summary>
        protected override void OnAnimatorDiveAttackEndStateEnter()
        {
            SpawnCharacterFX(CharacterFXTypes.DiveAttack);
        }

        /// <summary>
        /// Leaving the start state begins the dive on the ability system and the attack system,
        /// each only if present.
        /// </summary>
        protected override void OnAnimatorDiveAttackStartStateExit()
        {
            base.OnAnimatorDiveAttackStartStateExit();
            if (Owner.abilitySystem != null)
            {
                Owner.abilitySystem.DoDiveAttack();
            }

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.DoDiveAttack();
            }
        }

        /// <summary>
        /// Leaving the middle state applies the ability's dive effect and stops the attack system's
        /// dive.
        /// </summary>
        protected override void OnAnimatorDiveAttackStateExit()
        {
            base.OnAnimatorDiveAttackStateExit();
            if (Owner.abilitySystem != null)
            {
                Owner.abilitySystem.EffectDiveAttack();
            }

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopDiveAttack();
            }
        }

        /// <summary>
        /// Leaving the end state shows the weapon again and resets the ability's dive state.
        /// </summary>
        protected override void OnAnimatorDiveAttackEndStateExit()
        {
            base.OnAnimatorDiveAttackEndStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }

            if (Owner.abilitySystem != null)
            {
                Owner.abilitySystem.ResetDiveAttack();
            }
        }

        /// <summary>
        /// The weapon is hidden during knockback and shown again on exit.
        /// </summary>
        protected override void OnAnimatorKnockbackStateEnter()
        {
            base.OnAnimatorKnockbackStateEnter();

            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorKnockbackStateExit()
        {
            base.OnAnimatorKnockbackStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// The Equip entry in the playing-animation set keeps the input lock balanced. A repeat
        /// enter while Equip is already tracked does not lock again, and the exit unlocks only if
        /// Equip is still tracked.
        /// </summary>
        protected override void OnAnimatorEquipStateEnter()
        {
            base.OnAnimatorEquipStateEnter();
            if (!CheckPlayingAnimation(PlayingAnimationStates.Equip))
            {
                AddPlayingAnimation(PlayingAnimationStates.Equip);
                GameOption.LockCharacterInput();
            }
        }

        protected override void OnAnimatorEquipStateExit()
        {
            base.OnAnimatorEquipStateExit();
            if (CheckPlayingAnimation(PlayingAnimationStates.Equip))
            {
                RemovePlayingAnimation(PlayingAnimationStates.Equip);
                GameOption.UnlockCharacterInput();
            }
        }

        /// <summary>
        /// Core states hide the weapon, and their exit shows it again.
        /// </summary>
        protected override void OnAnimatorCoreStateEnter()
        {
            base.OnAnimatorCoreStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorCoreStateExit()
        {
            base.OnAnimatorCoreStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// Active core states hide the weapon, and their exit shows it again.
        /// </summary>
        protected override void OnAnimatorActiveCoreStateEnter()
        {
            base.OnAnimatorActiveCoreStateEnter();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.SetNoWeapon();
            }
        }

        protected override void OnAnimatorActiveCoreStateExit()
        {
            base.OnAnimatorActiveCoreStateExit();
            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.ResetNoWeapon();
            }
        }

        /// <summary>
        /// Every Try* call writes a new block list into the shared _ignoreAnimations field, and
        /// writes any state it finds to _playingAnimation. After a false return, _playingAnimation
        /// holds the state that blocked the action. Jump is blocked by Spawn, Die, SubWeapon,
        /// Receive, Core and Damage, so it stays open during attacks, skills and charges.
        /// </summary>
        public override bool TryJump()
        {
            _ignoreAnimations = new PlayingAnimationStates[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Die,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Core,
                PlayingAnimationStates.Damage,
            };
            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attack is refused while any attack, charge, skill, sub-weapon, spawn, damage or receive
        /// animation plays. This stops a new attack from starting over a running one.
        /// </summary>
        public override bool TryAttack()
        {
            _ignoreAnimations = new PlayingAnimationStates[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Receive,
            };
            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dash is refused during spawn, sub-weapon, skill, charge skill, receive and damage, but
        /// is allowed during normal attacks and charges.
        /// </summary>
        public override bool TryDash()
        {
            _ignoreAnimations = new PlayingAnimationStates[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Receive,
                PlayingAnimationStates.Damage,
            };
            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A buff that blocks the damage animation is checked before the state list. The list
        /// includes Damage, so a hit during an ongoing damage animation does not start a new one,
        /// and dive attacks and skills are not interrupted either.
        /// </summary>
        public override bool TryDamage()
        {
            if (Owner.IsBlockedState(BuffState.DamageAnimation))
            {
                return false;
            }

            _ignoreAnimations = new PlayingAnimationStates[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.DiveAttack,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Receive,
            };
            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same block list as TryAttack.
        /// </summary>
        public override bool TryHyperCore()
        {
            _ignoreAnimations = new PlayingAnimationStates[]
            {
                PlayingAnimationStates.Spawn,
                PlayingAnimationStates.SubWeapon,
                PlayingAnimationStates.Attack,
                PlayingAnimationStates.Charge,
                PlayingAnimationStates.ChargeAttack,
                PlayingAnimationStates.Skill,
                PlayingAnimationStates.ChargeSkill,
                PlayingAnimationStates.Damage,
                PlayingAnimationStates.Receive,
            };
            if (CheckPlayingAnimations(_ignoreAnimations, out _playingAnimation))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the air attack start broadcast after the base animation call.
        /// </summary>
        public override void AnimationAirAttack()
        {
            base.AnimationAirAttack();

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START);
        }

        /// <summary>
        /// The attack order parameter is set before the start event is broadcast with the same
        /// order.
        /// </summary>
        public override void AnimationAttack(int order)
        {
            base.AnimationAttack(order);

            UpdateAnimatorAttackOrderParameter(order);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_START, order);
        }

        /// <summary>
        /// The skill FX is chosen by the current weapon name and spawns only when an FX controller
        /// exists. The skill start is broadcast either way.
        /// </summary>
        public override void AnimationSkill()
        {
            base.AnimationSkill();

            if (FXController != null)
            {
                FXController.SpawnSkillFX(GameApp.data.weapon.CurrentWeaponName);
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_START);
        }

        /// <summary>
        /// Removes the same weapon charge FX as the charge attack exit, but does not remove the
        /// PlayerCharge buff.
        /// </summary>
        public override void AnimationResetCharge()
        {
            base.AnimationResetCharge();

            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Axe:
                    DespawnCharacterFX(CharacterFXTypes.AxeCharge);
                    break;
                case WeaponNames.Gun:
                    DespawnCharacterFX(CharacterFXTypes.GunCharge);
                    break;
                case WeaponNames.Blade:
                    DespawnCharacterFX(CharacterFXTypes.BladeCharge);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The dash FX spawns only when an FX controller exists, and the dash start is broadcast
        /// either way.
        /// </summary>
        public override void AnimationDash()
        {
            base.AnimationDash();

            if (FXController != null)
            {
                FXController.SpawnFX(CharacterFXTypes.Dash);
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_START);
        }

        /// <summary>
        /// Adds the sub-weapon start broadcast after the base animation call.
        /// </summary>
        public override void AnimationSubWeaponFire()
        {
            base.AnimationSubWeaponFire();
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SUBWEAPON_ANIMATION_START);
        }

        /// <summary>
        /// The barrier animation also plays on the owner's drone animator, when a drone system and
        /// a drone both exist.
        /// </summary>
        public override void AnimationBarrier()
        {
            base.AnimationBarrier();

            if (Owner.droneSystem != null && Owner.droneSystem.MyDrone != null)
            {
                Owner.droneSystem.MyDrone.characterAnimator.AnimationBarrier();
            }
        }

        /// <summary>
        /// The attack that matches the weapon's maximum attack order gets the power FX, and every
        /// other order gets the normal one. For example, with max 3, orders 1 and 2 spawn
        /// ChainsawAttack and order 3 spawns ChainsawPowerAttack. Weapons outside the four cases
        /// spawn nothing.
        /// </summary>
        protected override void OnAttackAnimationEvent(int order)
        {
            base.OnAttackAnimationEvent(order);

            // Uses an exact comparison, so an order above max also counts as a normal attack.
            bool isMaxOrder = Owner.attackSystem.WeaponAttackOrder.max == order;

            switch (GameApp.data.weapon.CurrentWeaponName)
            {
                case WeaponNames.Chainsaw:
                    if (isMaxOrder)
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.ChainsawPowerAttack);
                    }
                    else
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.ChainsawAttack);
                    }
                    break;
                case WeaponNames.Axe:
                    if (isMaxOrder)
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.AxePowerAttack);
                    }
                    else
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.AxeAttack);
                    }
                    break;
                case WeaponNames.Gun:
                    if (isMaxOrder)
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.GunPowerFire);
                    }
                    else
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.GunFire);
                    }
                    break;
                case WeaponNames.Blade:
                    if (isMaxOrder)
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.BladePowerAttack);
                    }
                    else
                    {
                        SpawnWeaponCoreFX(CharacterFXTypes.BladeAttack);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
