/*
 * Runs a one-time core pedestal tied to stage danger. On stage start, a pedestal whose SID is
 * already recorded as used despawns along with its sensor interactions. Otherwise it draws a core
 * from Electric, Ignition and Frozen, then spawns. Operating it needs the danger level below its
 * maximum and a grounded character; any refusal presses the sensor's price interaction. A
 * successful operate raises danger by one, records the SID as used and opens the dialog. Closing
 * the dialog plays the gain effects and clears the core. Unlike CoreShowcase, it sends no
 * CORE_SHOWCASE_OPERATED broadcast.
 */
using UnityEngine.Experimental.Rendering.Universal;

namespace ObmeRix {

    public class CoreShowcaseWithRisk : MapObject {

        public CoreTypes CoreType;
        public XSpriteAnimator AcquireCore;
        public Light2D PointLight;

        #region Model

        protected override void OnInit() {
            base.OnInit();

            Generate();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        #endregion

        protected void OnStageStarted() {
            // 이미 완료한 이벤트이면
            if ( GameApp.data.progress.ContainsUsedObject(SID) ) {
                // The SID was recorded by an earlier Operate, so later stage starts remove the
                // pedestal instead of offering it again.
                Despawn();
                DespawnSensorInteractions();
                return;
            }

            Initialize();
        }

        private void Initialize() {
            // The core is picked before Spawn, so OnAnimatorSpawnStateExit shows the picked type.
            PickCoreType();

            Spawn();
        }

        /// <summary>
        /// Like CoreShowcase, interaction is enabled only when the spawn animation finishes.
        /// </summary>
        public override void OnAnimatorSpawnStateExit() {
            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
            StartAcqireCoreHitEffect();

            if ( _sensor != null ) {
                _sensor.gameObject.SetActive(true);
            }
            if ( _boxCollider2D != null ) {
                _boxCollider2D.enabled = true;
            }
        }

        #region

        public override bool TryOperate(Character character) {
            // Both the danger cap and grounding are checked before the base check; failing any of
            // the three falls through to the price-press feedback.
            if ( !GameApp.data.stage.CheckDangerLevelMax() && character.collisionController.IsGrounded ) {
                if ( base.TryOperate(character) ) {
                    return true;
                }
            }

            if ( _sensor != null ) {
                _sensor.PressPriceInteraction();
            }
            return false;
        }

        public override void Operate() {
            if ( _isOperated ) { return; }

            // DangerLevel 증가
            GameApp.data.stage.DangerLevelUp(1);
            // Danger is raised and the SID is recorded at operate time, before the dialog, so the
            // pedestal is treated as used from this point on.
            GameApp.data.progress.AddUsedObject(SID);
            base.Operate();

            _isOperated = true;

            // CharacterFlip 해제
            CharacterManager.playerCharacter.ForceSetFlip(true);

            // 캐릭터 연출
            CharacterManager.playerCharacter.characterAnimator.AnimationSelectCore();

            // 코어 획득 팝업 열기
            StartOpenDialog();
        }

        public override void Operated() {
            // This has no effect until _isOperated is true; after that it clears the core and
            // turns off its light and animator value.
            if ( !_isOperated ) { return; }
            base.Operated();

            ResetCoreType();

            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
        }

        #endregion

        #region

        /// <summary>
        /// Each call builds a fresh three-card deck, shuffles it and picks one card, so Toughness
        /// is never offered here.
        /// </summary>
        public void PickCoreType() {
            var deck = new Deck<CoreTypes>();

            deck.Add(CoreTypes.Electric);
            deck.Add(CoreTypes.Ignition);
            deck.Add(CoreTypes.Frozen);
            deck.Shuffle();

            CoreType = deck.Pick();
        }

        public void ResetCoreType() {
            CoreType = CoreTypes.None;
        }

        #endregion

        #region 연출

        private void RefreshPointLightColor() {
            if ( PointLight != null ) {
                if ( CoreType != CoreTypes.None ) {
                    PointLight.gameObject.SetActive(true);
                    PointLight.color = CoreType.ToEmissionColor();
                }
                else {
                    PointLight.gameObject.SetActive(false);
                }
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

        #endregion

        protected override void SetDialogParams() {
            // The candidate count is fixed at three, and both trailing flags are always false for
            // this pedestal.
            int[] pickCoreCandidates = CoreEx.PickCoreCandidateTIDs(CoreType, 3);
            bool isDoubleLevelUp = false;
            bool isDangerLevelExtra = false;
            dialogParams = new object[] { CoreType, pickCoreCandidates, isDoubleLevelUp, isDangerLevelExtra };
        }

        protected override void OnClosedDialog() {
            base.OnClosedDialog();

            OnAddCore();
        }

        #region 내부 로직

        protected void OnAddCore() {
            // As in CoreShowcase, the gain effects read CoreType before Operated resets it to
            // None.
            _isOperated = true;

            DespawnSensorInteractions();

            PlayGainCoreAnimation();

            Operated();
        }

        private void PlayGainCoreAnimation() {
            Character character = CharacterManager.playerCharacter;
            if ( character != null ) {
                character.characterAnimator.AnimationGainCore();
                // The effect index is the core's integer value minus one.
                character.FXController.SpawnFXWithIndex(CharacterFXTypes.GetCore, CoreType.Enum32ToInt() - 1);
            }
        }

        #endregion

    }

}
