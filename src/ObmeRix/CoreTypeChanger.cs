/*
 * Rerolls the core type shown by the parent CoreShowcase a limited number of times. The allowed
 * count comes from the player's RefreshCoreType stat until a reroll has been stored. After that it
 * is read from the GamePrefs key RefreshCoreTypeCount, and the rolled type is saved under
 * RefreshCoreTypeResult. When the player character spawns, the changer locks or unlocks itself and
 * restores the saved type to its owner. Each reroll draws a type different from the current one,
 * refreshes the owner's visuals and pushes the remaining count to the owner's second interaction
 * display.
 */
namespace ObmeRix {

    /// <summary>
    /// 코어 속성 변경기
    /// </summary>
    public class CoreTypeChanger : MapObjectSecondOperation {

        /// <summary>
        /// This is found among the parents by AutoGetComponents; Operate, reload and lock logic all
        /// dereference it.
        /// </summary>
        public CoreShowcase Owner;

        #region Mono

        public override void AutoGetComponents() {
            Owner = ComponentEx.FindFirstParentCompnent<CoreShowcase>(this);
        }

        protected override void OnDisabled() {
            base.OnDisabled();

            // Disabling deletes the saved result key but leaves the count key.
            UnregisterRefreshCoreType();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        #endregion Mono

        #region Key

        protected void OnPlayerCharacterSpawned() {
            SetWhetherToLockSecondOperation();
            LoadRefreshedCoreType();
        }

        #endregion Key

        public override bool TrySpawnInteraction() {
            // The prompt spawns only while rerolls remain, and its displayed count is refreshed
            // each time it does.
            if ( LoadRefreshCoreTypeCount() > 0 && base.TrySpawnInteraction() ) {
                RefreshSecondInteractionValue();
                return true;
            }
            return false;
        }

        public override void Lock() {
            base.Lock();
            if ( Owner != null ) {
                // Locking also removes the owner's reroll prompt.
                Owner.DespawnSecondInteraction();
            }
        }

        #region 연출

        public override bool TryOperate(Character character) {
            if ( LoadRefreshCoreTypeCount() <= 0 ) { return false; }
            return base.TryOperate(character);
        }

        public override void Operate() {
            base.Operate();

            var deck = new Deck<CoreTypes>(new CoreTypes[] {
                CoreTypes.Electric,
                CoreTypes.Ignition,
                CoreTypes.Frozen,
                CoreTypes.Toughness,
            });

            // The current type is removed before drawing, so a reroll always changes it. For
            // example, with Frozen current, the draw is among Electric, Ignition and Toughness.
            deck.Remove(Owner.CoreType);
            deck.Shuffle();
            CoreTypes coreType = deck.Get(0);
            Owner.SetCoreType(coreType);
            Owner.RefreshAcqireCoreType();

            // The count is read before it is lowered; a count of 2 stores 1.
            int count = LoadRefreshCoreTypeCount();
            RegisterRefreshCoreTypeCount(count - 1);
            RegisterRefreshedCoreType(coreType);


            if ( count <= 0 ) {
                Lock();
            }

            // The owner's displayed value is refreshed from the newly stored count.
            RefreshSecondInteractionValue();
        }

        #endregion

        #region 내부 로직

        private void SetWhetherToLockSecondOperation() {
            // The changer locks when no rerolls remain or when the owner has already been
            // operated, and unlocks otherwise.
            if ( LoadRefreshCoreTypeCount() == 0 ) {
                Lock();
            }
            else if ( Owner.IsOperated ) {
                Lock();
            }
            else {
                Unlock();
            }
        }

        private void LoadRefreshedCoreType() {
            // Both keys must exist, so a saved type is restored only once a reroll has been
            // recorded.
            if ( !GamePrefs.HasKey("RefreshCoreTypeCount") ) { return; }
            if ( !GamePrefs.HasKey("RefreshCoreTypeResult") ) { return; }

            int coreType = GamePrefs.GetInt("RefreshCoreTypeResult");
            Owner.SetCoreType(coreType);
            Owner.RefreshAcqireCoreType();
        }

        private int LoadRefreshCoreTypeCount() {
            int count = StatEx.FindPlayerValueToInt(StatNames.RefreshCoreType);
            // The stored count is used only when the stat is positive. For example, stat 2 with
            // stored 1 gives 1, while stat 0 gives 0 whatever is stored.
            if ( count > 0 && GamePrefs.HasKey("RefreshCoreTypeCount") ) {
                count = GamePrefs.GetInt("RefreshCoreTypeCount");
            }
            return count;
        }

        public void RefreshSecondInteractionValue() {
            int value = LoadRefreshCoreTypeCount();
            Owner.SetSecondInteractionValue(value);
        }

        private void RegisterRefreshedCoreType(CoreTypes coreType) {
            GamePrefs.SetInt("RefreshCoreTypeResult", coreType.Enum32ToInt());
            GamePrefs.AddLocalKey("RefreshCoreTypeResult");
        }

        private void RegisterRefreshCoreTypeCount(int statValue) {
            GamePrefs.SetInt("RefreshCoreTypeCount", statValue);
            GamePrefs.AddLocalKey("RefreshCoreTypeCount");
        }

        private void UnregisterRefreshCoreType() {
            GamePrefs.Delete("RefreshCoreTypeResult");
        }

        #endregion

    }

}
