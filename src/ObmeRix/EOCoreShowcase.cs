/*
 * Runs a paid core pedestal that opens the EnhanceCore dialog with weapon core candidates for its
 * CoreType. It refuses when the player already holds a weapon-attack core or is airborne.
 * Operating charges Currency at Price; when that fails, it presses the sensor's price interaction
 * and stops. Closing the dialog plays the gain effects, clears the core and broadcasts
 * CORE_SHOWCASE_OPERATED. Lock and Unlock are passed on to the sensor as well.
 */
using UnityEngine.Experimental.Rendering.Universal;

namespace ObmeRix {

    public class EOCoreShowcase : MapObject {

        public CoreTypes CoreType;
        public XSpriteAnimator AcquireCore;
        public Light2D PointLight;

        public override DialogNames DialogName => DialogNames.EnhanceCore;

        #region Model

        public override void AutoGetComponents() {
            PointLight = GetComponentInChildren<Light2D>();
            AcquireCore = GetComponentInChildren<XSpriteAnimator>();
        }

        public override void Lock() {
            base.Lock();

            if ( _sensor != null ) {
                // The sensor is locked along with the pedestal, so its interaction follows the
                // pedestal's lock state.
                _sensor.Lock();
            }
        }

        public override void Unlock() {
            base.Unlock();

            if ( _sensor != null ) {
                _sensor.Unlock();
            }
        }

        #endregion

        /// <summary>
        /// Only the visuals are refreshed here; this class does not turn the sensor or collider on
        /// after spawning.
        /// </summary>
        public override void OnAnimatorSpawnStateExit() {
            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
            StartAcqireCoreHitEffect();
        }

        #region

        public override bool TryOperate(Character character) {
            // Owning a weapon core blocks this pedestal before the grounding and base checks.
            if ( CheckContainsWeaponCore() ) { return false; }
            if ( !character.collisionController.IsGrounded ) { return false; }

            if ( base.TryOperate(character) ) {
                return true;
            }
            return false;
        }

        public override void Operate() {
            // A failed payment returns before _isOperated is set, so the player can try again.
            if ( !GameApp.data.currency.TryUseWithUI(Currency, Price) ) {
                if ( _sensor != null ) {
                    _sensor.PressPriceInteraction();
                }
                return;
            }

            GameApp.data.currency.Use(Currency, Price);
            base.Operate();

            _isOperated = true;

            // 코어 타입
            GlobalEvent<CoreTypes>.Send(GlobalEventType.CORE_SHOWCASE_OPERATE, CoreType);

            // CharacterFlip 해제
            CharacterManager.playerCharacter.ForceSetFlip(true);

            // 캐릭터 연출
            CharacterManager.playerCharacter.characterAnimator.AnimationSelectCore();

            // 코어 획득 팝업 열기
            StartOpenDialog();
        }

        public override void Operated() {
            // This has no effect until _isOperated is true; after that it clears the core and its
            // visuals.
            if ( !_isOperated ) { return; }
            base.Operated();

            ResetCoreType();

            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
        }

        public void OnOperatedAnotherShowcase() {
            // An already operated pedestal is skipped; otherwise _isOperated is set first so that
            // Operated runs.
            if ( IsOperated ) { return; }

            _isOperated = true;
            Operated();
        }

        #endregion

        public void SetCoreType(CoreTypes coreType) {
            CoreType = coreType;
        }

        public void ResetCoreType() {
            CoreType = CoreTypes.None;
        }

        #region 연출

        private void RefreshPointLightColor() {
            if ( PointLight != null ) {
                // The light is shown only for a non-None core, but its colour is assigned either
                // way.
                PointLight.gameObject.SetActive(CoreType != CoreTypes.None);
                PointLight.color = CoreType.ToEmissionColor();
            }
        }

        private void RefreshCoreAnimatorParameter() {
            if ( AcquireCore != null ) {
                int coreType = CoreType.Enum32ToInt();
                AcquireCore.xAnimator.UpdateAnimatorFloat("CoreType", coreType);
            }
        }

        private void StartAcqireCoreHitEffect() {
            if ( CoreType != CoreTypes.None ) {
                AcquireCore.xRenderer.StartHitEffect();
            }
        }

        private bool CheckContainsWeaponCore() {
            // This checks whether any owned core has the Weapon attack method.
            return GameApp.data.core.Contains(CoreAttackMethods.Weapon);
        }

        #endregion

        protected override void SetDialogParams() {
            var pickCoreCandidates = CoreEx.PickWeaponCoreCandidateNames(CoreType);
            // The two true values sit where CoreShowcaseWithRisk passes its double level-up and
            // danger-extra flags.
            dialogParams = new object[] { CoreType, pickCoreCandidates, true, true };
        }

        protected override void OnClosedDialog() {
            base.OnClosedDialog();

            OnAddCore();
        }

        #region 내부 로직

        protected void OnAddCore() {
            _isOperated = true;

            DespawnSensorInteractions();

            // The gain effects read CoreType before Operated resets it to None.
            PlayGainCoreAnimation();

            Operated();

            // Other CoreShowcase instances that hear this broadcast mark themselves operated.
            GlobalEvent.Send(GlobalEventType.CORE_SHOWCASE_OPERATED);
        }

        private void PlayGainCoreAnimation() {
            Character character = CharacterManager.playerCharacter;
            if ( character != null ) {
                character.characterAnimator.AnimationGainCore();
                character.FXController.SpawnFXWithIndex(CharacterFXTypes.GetCore, CoreType.Enum32ToInt() - 1);
            }
        }

        #endregion

    }

}
