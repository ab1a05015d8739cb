/*
 * Runs the core pedestal that shows a core type and lets the player take it. On start, a developer
 * showcase spawns at once and one whose progress reward is already taken despawns. Any other
 * showcase is left with its light, sensor and collider off. Operating it sends the core type,
 * plays the select animation and opens the SelectCore dialog with candidate core IDs and a
 * double-level-up roll. Closing the dialog plays the gain effects, clears the core and broadcasts
 * CORE_SHOWCASE_OPERATED. Other non-developer showcases listen for that broadcast and mark
 * themselves operated too. A second operation can reroll CoreType until this showcase is operated.
 */
using UnityEngine.Experimental.Rendering.Universal;

namespace ObmeRix {

    public class CoreShowcase : MapObject {

        public int Index;
        public CoreTypes CoreType;
        public XSpriteAnimator AcquireCore;
        public Light2D PointLight;
        /// <summary>
        /// When true, the showcase spawns on start whatever the reward progress is, and it does not
        /// react to other showcases being taken.
        /// </summary>
        public bool IsDeveloper;

        public override DialogNames DialogName => DialogNames.SelectCore;

        #region Mono

        public override void AutoSetting() {
            PointLight = GetComponentInChildren<Light2D>();
            AcquireCore = GetComponentInChildren<XSpriteAnimator>();
        }

        protected override void OnStart() {
            base.OnStart();

            // The developer check comes before the reward check, so a developer showcase spawns
            // even after the reward was collected.
            if ( IsDeveloper ) {
                Spawn();
                return;
            }

            bool isGetReward = GameApp.data.progress.IsGetReward;
            if ( isGetReward ) {
                Despawn();
                return;
            }

            // Reward not taken and not developer: it stays hidden and cannot be used until
            // OnAnimatorSpawnStateExit turns the sensor and collider back on.
            Deactivate();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            if ( !IsDeveloper ) {
                GlobalEvent.Register(GlobalEventType.CORE_SHOWCASE_OPERATED, OnOperatedAnotherShowcase);
            }
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            if ( !IsDeveloper ) {
                GlobalEvent.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATED, OnOperatedAnotherShowcase);
            }
        }

        #endregion Mono

        #region Generate

        /// <summary>
        /// The sensor and collider are enabled only when the spawn animation ends, so interaction
        /// becomes possible after the core visuals are refreshed.
        /// </summary>
        public override void OnAnimatorSpawnStateExit() {
            RefreshAcqireCoreType();

            if ( _sensor != null ) {
                _sensor.gameObject.SetActive(true);
            }
            if ( _boxCollider2D != null ) {
                _boxCollider2D.enabled = true;
            }
        }

        #endregion Generate

        #region MapObject

        public override bool TryOperate(Character character) {
            // Operating requires the character to be on the ground; when airborne, the base check
            // is never reached.
            if ( !character.collisionController.IsGrounded ) { return false; }
            if ( base.TryOperate(character) ) {
                return true;
            }
            return false;
        }

        public override void Operate() {
            // The _isOperated guard makes the selection run once even if the showcase is pressed
            // again before the dialog closes.
            if ( _isOperated ) { return; }
            base.Operate();

            // Ends the reroll step and locks the second operation so CoreType cannot change once
            // it has been chosen.
            SecondaryOperated();
            if ( SecondOperation != null ) {
                SecondOperation.Lock();
            }

            _isOperated = true;

            // 코어 타입
            GlobalEvent<CoreTypes>.Send(GlobalEventType.CORE_SHOWCASE_OPERATE, CoreType);

            // 캐릭터 연출
            CharacterManager.playerCharacter.characterAnimator.AnimationSelectCore();

            // 코어 & 보상 타입 연출
            GameApp.data.stageReward.CancelCoreType();
            // Reward data is advanced here, at operate time, before the dialog opens rather than
            // when it closes.
            GameApp.data.stageReward.NextRewardType();

            // 코어 획득 팝업 열기

            StartOpenDialog();

            // 미션
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.Reward);
        }

        public override void Operated() {
            // Operated does nothing until _isOperated is set, which is why every caller sets it
            // first.
            if ( !_isOperated ) { return; }
            base.Operated();

            // Resetting to None turns the light off and sets the animator's CoreType value to
            // None's integer.
            ResetCoreType();

            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
        }

        public override bool TrySpawnSecondInteraction() {
            // Once operated, the reroll prompt is neither spawned nor usable.
            return !IsOperated && base.TrySpawnSecondInteraction();
        }

        public override bool TrySecondaryOperate(Character character) {
            return !IsOperated && base.TrySecondaryOperate(character);
        }

        #endregion MapObject

        #region Core

        public void SetCoreType(int coreTypeTID) {
            // This overload converts a stored integer ID to the enum, as when CoreTypeChanger
            // restores a saved result from GamePrefs.
            SetCoreType(BitConvert.IntToEnum32<CoreTypes>(coreTypeTID));
        }

        public void SetCoreType(CoreTypes coreType) {
            CoreType = coreType;
        }

        public void ResetCoreType() {
            CoreType = CoreTypes.None;
        }

        /// <summary>
        /// 얻을 수 있는 코어 타입의 색 갱신
        /// </summary>
        public void RefreshAcqireCoreType() {
            // It is called after spawn and after each reroll, so the light colour, the animator
            // value and the hit flash follow the current CoreType.
            RefreshPointLightColor();
            RefreshCoreAnimatorParameter();
            StartAcqireCoreHitEffect();
        }

        #endregion

        protected override void SetDialogParams() {
            int[] pickCoreCandidates = PickCoreCandidates();
            bool isDoubleLevelUp = GetDoubleLevelUp();
            // The array order is core type, candidate TIDs, then the double level-up flag.
            dialogParams = new object[] { CoreType, pickCoreCandidates, isDoubleLevelUp };
        }

        protected override void OnClosedDialog() {
            base.OnClosedDialog();

            OnAddCore();
        }

        #region 내부 로직

        private void Deactivate() {
            if ( PointLight != null ) {
                PointLight.gameObject.SetActive(false);
            }
            if ( _sensor != null ) {
                _sensor.gameObject.SetActive(false);
            }
            if ( _boxCollider2D != null ) {
                _boxCollider2D.enabled = false;
            }
        }

        /// <summary>
        /// 선택되지 않았으면 선택 처리
        /// </summary>
        private void OnOperatedAnotherShowcase() {
            // The showcase that sent the broadcast is already operated and returns here, so only
            // the other showcases are switched off. _isOperated must be set before Operated, which
            // otherwise returns early.
            if ( IsOperated ) { return; }

            _isOperated = true;
            Operated();
            SecondaryOperated();
        }

        private void RefreshPointLightColor() {
            if ( PointLight != null ) {
                // With a None core the light is hidden instead of being coloured.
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

        private bool GetDoubleLevelUp() {
            float value = StatEx.FindPlayerValue(StatNames.DoubleCoreChance);
            // A zero DoubleCoreChance skips the roll and gives false.
            if ( value.IsZero() ) {
                return false;
            }
            // The stat is compared to a random float. For example, a chance of 0.3 against a draw
            // of 0.2 gives true, and against 0.5 gives false.
            return value > RandomEx.GetFloatValue();
        }

        private int[] PickCoreCandidates() {
            // 단일 코어Tag 가 존재하면
            if ( CheckSoloCore() ) {
                // With the SoloCore risk trait and a winning coin flip, the dialog gets one
                // candidate; otherwise it gets three.
                return CoreEx.PickCoreCandidateTIDs(CoreType, 1);
            }
            return CoreEx.PickCoreCandidateTIDs(CoreType, 3);
        }

        private void OnAddCore() {
            _isOperated = true;

            DespawnSensorInteractions();

            // The gain animation must run before Operated, because Operated resets CoreType to
            // None and the FX index is read from CoreType.
            PlayGainCoreAnimation();

            Operated();

            // The broadcast goes out last, after this showcase is marked operated, so its own
            // handler returns early.
            GlobalEvent.Send(GlobalEventType.CORE_SHOWCASE_OPERATED);
        }

        private void PlayGainCoreAnimation() {
            Character character = CharacterManager.playerCharacter;
            if ( character != null ) {
                character.characterAnimator.AnimationGainCore();

                // The effect index is the core's integer value minus one.
                int coreIndex = CoreType.Enum32ToInt() - 1;
                character.FXController.SpawnFXWithIndex(CharacterFXTypes.GetCore, coreIndex);
            }
        }

        #endregion
        private bool CheckSoloCore() {
            // Both conditions must hold: the stage has the SoloCore trait and the random bool
            // comes up true.
            return GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.SoloCore) && RandomEx.GetBoolValue();
        }
    }

}
