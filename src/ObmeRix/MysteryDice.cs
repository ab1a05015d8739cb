/*
 * A map object that offers one buff dice gear and one debuff dice gear, each with a random level,
 * shown in a details panel while the player is in range. Spawn loads any choice saved in GamePrefs
 * and picks whatever is still zero, saving it, so the same dice last until they are cleared.
 * Operating adds both gears to the game's gear data, saves the game, clears the saved dice, locks
 * the object and notifies the parent IndiJones. Moving to any stage also clears the saved dice.
 */
using UnityEngine;
namespace ObmeRix {
    public class MysteryDice : MapObject {
        public IndiJones Swindler;
        public Transform DetailsPoint;
        //------------------------------------------------------------------------
        private UI.UIDiceDetails details;
        private int _buffDiceGearTID;
        private int _debuffDiceGearTID;
        private int _buffDiceGearLevel;
        private int _debuffDiceGearLevel;
        public override void AutoGetComponents() {
            // Swindler is the nearest IndiJones parent; DetailsPoint falls back to this transform
            // when no DetailsPoint child is found.
            Swindler = this.FindFirstParentCompnent<IndiJones>();
            DetailsPoint =
                this.FindComponent<Transform>("DetailsPoint");
            if (DetailsPoint == null) {
                DetailsPoint = transform;
            }
        }
        public override void AutoSetting() {
            // Clears any saved dice so an earlier choice does not carry over.
            DeleteDices();
        }
        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            // All three stage moves drop the saved dice; the int overload ignores the stage id.
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }
        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }
        protected void OnStageMoved() {
            DeleteDices();
        }
        protected void OnStageMoved(int stageTID) {
            DeleteDices();
        }
        public override void OnEnterPlayerSensor() {
            base.OnEnterPlayerSensor();
            // Once the object is operated the sensor no longer shows or hides the panel, because
            // Operate has already removed it.
            if (!IsOperated) {
                SpawnDiceDetails();
            }
        }
        public override void OnExitPlayerSensor() {
            base.OnExitPlayerSensor();
            if (!IsOperated) {
                DespawnDiceDetails();
            }
        }
        // Event --------------------------------------------------------------
        private void OnOperateForSwindler() {
            if (Swindler != null) {
                Swindler.OnOperate();
            }
        }
        // MapObject Interface -------------------------------------------------
        public override void Spawn() {
            base.Spawn();

            // Loading first lets saved values fill the fields; SetDices then picks only the fields
            // that are still zero.
            LoadDices();
            SetDices();
        }
        public override void Operate() {
            base.Operate();

            // The gears are added before DeleteDices, which clears only the stored keys; the
            // fields keep their values.
            AddDices();
            DespawnDiceDetails();
            DeleteDices();
            PlayOperateAnimation();
            // Lock sets the locked flag, so TryOperate rejects any further use.
            Lock();

            OnOperateForSwindler();
        }
        // Methods -------------------------------------------------------------
        private void SetDices() {
            // A zero TID or level means "not chosen yet"; each new pick is saved at once, and its
            // key is registered through AddLocalKey.
            if (_buffDiceGearTID == 0) {
                GearDeck deck = new GearDeck();
                deck.GearType = GearTypes.DiceBuff;
                _buffDiceGearTID = deck.PickCandidateTID();
                GamePrefs.SetInt("DiceBuff", _buffDiceGearTID);
                GamePrefs.AddLocalKey("DiceBuff");
            }

            if (_debuffDiceGearTID == 0) {
                GearDeck deck = new GearDeck();
                deck.GearType = GearTypes.DiceDebuff;
                // Before picking, the debuff deck is told to ignore the chosen buff gear and to
                // treat it as incompatible.
                deck.AddIgnoreGearName(_buffDiceGearTID);
                deck.AddIncompatibleGearName(_buffDiceGearTID);
                _debuffDiceGearTID = deck.PickCandidateTID();
                GamePrefs.SetInt("DiceDebuff", _debuffDiceGearTID);
                GamePrefs.AddLocalKey("DiceDebuff");
            }

            if (_buffDiceGearLevel == 0) {
                _buffDiceGearLevel = RandomEx.Range(1, 100);
                GamePrefs.SetInt("DiceBuffLevel", _buffDiceGearLevel);
                GamePrefs.AddLocalKey("DiceBuffLevel");
            }

            if (_debuffDiceGearLevel == 0) {
                _debuffDiceGearLevel = RandomEx.Range(1, 100);
                GamePrefs.SetInt("DiceDebuffLevel", _debuffDiceGearLevel);
                GamePrefs.AddLocalKey("DiceDebuffLevel");
            }
        }
        /// <summary>
        /// Unlike SetDices, this rerolls all four values unconditionally and overwrites the saved
        /// keys; an open details panel is rebuilt with the new dice, while a closed one stays
        /// closed.
        /// </summary>
        public void RerollDices() {
            // 랜덤 기어
            {
                GearDeck deck = new GearDeck();
                deck.GearType = GearTypes.DiceBuff;
                _buffDiceGearTID = deck.PickCandidateTID();
                _buffDiceGearLevel = RandomEx.Range(1, 100);
            }

            {
                GearDeck deck = new GearDeck();
                deck.GearType = GearTypes.DiceDebuff;
                deck.AddIgnoreGearName(_buffDiceGearTID);
                deck.AddIncompatibleGearName(_buffDiceGearTID);
                _debuffDiceGearTID = deck.PickCandidateTID();
                _debuffDiceGearLevel = RandomEx.Range(1, 100);
            }

            GamePrefs.SetInt("DiceBuff", _buffDiceGearTID);
            GamePrefs.SetInt("DiceDebuff", _debuffDiceGearTID);
            GamePrefs.SetInt("DiceBuffLevel", _buffDiceGearLevel);
            GamePrefs.SetInt("DiceDebuffLevel", _debuffDiceGearLevel);

            if (details != null) {
                DespawnDiceDetails();
                SpawnDiceDetails();
            }
        }
        /// <summary>
        /// Missing keys leave the fields untouched, so after DeleteDices the fields keep whatever
        /// they held in memory.
        /// </summary>
        private void LoadDices() {
            if (GamePrefs.HasKey("DiceBuff")) {
                _buffDiceGearTID = GamePrefs.GetInt("DiceBuff", 0);
            }
            if (GamePrefs.HasKey("DiceBuffLevel")) {
                _buffDiceGearLevel = GamePrefs.GetInt("DiceBuffLevel", 0);
            }
            if (GamePrefs.HasKey("DiceDebuff")) {
                _debuffDiceGearTID = GamePrefs.GetInt("DiceDebuff", 0);
            }
            if (GamePrefs.HasKey("DiceDebuffLevel")) {
                _debuffDiceGearLevel = GamePrefs.GetInt("DiceDebuffLevel", 0);
            }
        }
        private void DeleteDices() {
            GamePrefs.Delete("DiceBuff");
            GamePrefs.Delete("DiceBuffLevel");
            GamePrefs.Delete("DiceDebuff");
            GamePrefs.Delete("DiceDebuffLevel");
        }
        private void AddDices() {
            GameApp.data.gear.Add(_buffDiceGearTID, _buffDiceGearLevel);
            GameApp.data.gear.Add(_debuffDiceGearTID, _debuffDiceGearLevel);
            GameApp.SaveGameData();
        }
        private void SpawnDiceDetails() {
            // Creates the panel only once; calling again while it is shown does nothing.
            if (details == null) {
                details = ResourcesManager.SpawnDiceDetails(DetailsPoint);
                details.Setup(_buffDiceGearTID, _buffDiceGearLevel, _debuffDiceGearTID, _debuffDiceGearLevel);
            }
        }
        private void DespawnDiceDetails() {
            if (details != null) {
                ResourcesManager.Despawn(details.gameObject, 0f);
                details = null;
            }
        }
        /// <summary>
        /// Only plays the "Reroll" state; RerollDices does the actual reroll.
        /// </summary>
        public void PlayRerollAnimation() {
            if (_animator != null) {
                _animator.Play("Reroll");
            }
        }
        private void PlayOperateAnimation() {
            if (_animator != null) {
                _animator.Play("Operate");
            }
        }
    }
}
