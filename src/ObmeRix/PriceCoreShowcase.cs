/*
 * Runs a reusable upgrade station for one core type. It spawns only when the player already owns
 * that core; otherwise its light, sensor and collider stay off. Operating it while grounded turns
 * the player toward PlayerFacingRight and opens the UpgradeCore dialog with just the CoreType.
 * Closing the dialog clears _isOperated and respawns the sensor interaction, so the station can be
 * used again. A move to the next, bonus or custom stage deletes this core's purchase count and its
 * three picked-core GamePrefs keys.
 */
using UnityEngine.Experimental.Rendering.Universal;

namespace ObmeRix {

    public class PriceCoreShowcase : MapObject {

        public CoreTypes CoreType;
        public XSpriteAnimator AcquireCore;
        public Light2D PointLight;

        public override DialogNames DialogName => DialogNames.UpgradeCore;

        #region

        public override void AutoGetComponents() {
            PointLight = GetComponentInChildren<Light2D>();
            AcquireCore = GetComponentInChildren<XSpriteAnimator>();
        }

        protected override void OnStart() {
            base.OnStart();

            // The station spawns only if the player's cores include this CoreType.
            if ( CheckContainsCore() ) {
                Spawn();
                return;
            }

            Deactive();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            // The custom-stage event carries an int, so it needs the one-argument overload of
            // OnStageMoved.
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }

        #endregion

        private void OnStageMoved() {
            UnregisterPurchaseCount();
            UnregisterPickedCores();
        }

        /// <summary>
        /// The stage ID is ignored; the cleanup is the same as for the other stage moves.
        /// </summary>
        private void OnStageMoved(int stageTID) {
            UnregisterPurchaseCount();
            UnregisterPickedCores();
        }

        private bool CheckContainsCore() {
            return GameApp.data.core.Contains(CoreType);
        }

        private void Deactive() {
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
            if ( !character.collisionController.IsGrounded ) { return false; }

            if ( base.TryOperate(character) ) {
                // The facing is forced only after the base check succeeds, so a refused operate
                // leaves the player's flip as it was.
                character.ForceSetFlip(PlayerFacingRight);
                return true;
            }
            return false;
        }

        public override void Operate() {
            base.Operate();

            StartOpenDialog();
        }

        #endregion

        public void SetCoreType(CoreTypes coreType) {
            CoreType = coreType;
        }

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
            // The dialog gets only the core type; this class computes no candidates.
            dialogParams = new object[] { CoreType };
        }

        protected override void OnClosedDialog() {
            base.OnClosedDialog();
            // Clearing _isOperated after each dialog lets the same station be operated again.
            _isOperated = false;

            // The interaction is respawned only if the sensor agrees it can spawn.
            if ( _sensor != null && _sensor.TrySpawnInteraction() ) {
                _sensor.SpawnInteraction();
            }
        }

        #region 내부 로직

        private void UnregisterPurchaseCount() {
            // The key is built from the enum name. For example, CoreType Frozen gives
            // "UpgradeFrozenCorePurchaseCount", so a deletion works only when that exact name was
            // used to store the key.
            string prefsKey = string.Format("Upgrade{0}CorePurchaseCount", CoreType.ToString());
            GamePrefs.Delete(prefsKey);
        }

        private void UnregisterPickedCores() {
            // The same pattern with a 1 to 3 suffix gives "UpgradeFrozenCore1" through
            // "UpgradeFrozenCore3" for Frozen.
            string prefsKey1 = string.Format("Upgrade{0}Core1", CoreType.ToString());
            string prefsKey2 = string.Format("Upgrade{0}Core2", CoreType.ToString());
            string prefsKey3 = string.Format("Upgrade{0}Core3", CoreType.ToString());
            GamePrefs.Delete(prefsKey1);
            GamePrefs.Delete(prefsKey2);
            GamePrefs.Delete(prefsKey3);
        }

        #endregion

    }

}
