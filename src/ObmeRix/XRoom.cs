/*
 * Base battle room that owns a list of waves and runs them one after another. It uses a
 * BattleSequence for the start and end events and switches the collision of a StageSection.
 * StartWave starts the wave at currentWave and advances the index. OnEndWave starts the next wave
 * or, when none remain, calls EndBattle, which fires the end event, disables the section collision
 * and sends BATTLE_ENDED.
 */
namespace ObmeRix {
    using UnityEngine;

    public class XRoom : XBehaviour {
        public IWave[] Waves;
        public BattleSequence Sequence;
        public StageSection Section;

        protected StageAssetData assetData;
        protected int currentWave;

        public virtual BattleTypes BattleType {
            get { return BattleTypes.None; }
        }

        /// <summary>
        /// Reads assetData, so Setup must have run first.
        /// </summary>
        public float BattleDelayTime {
            get { return assetData.BattleDelayTime; }
        }

        protected override void OnInit() {
            base.OnInit();

            // Waves are gathered once, at init, from this object and its children.
            Waves = GetComponentsInChildren<IWave>();
        }

        public void Setup(StageAssetData assetData) {
            this.assetData = assetData;
        }

        public virtual bool TryStartBattleOnStartStage() {
            return false;
        }

        public virtual void StartBattle() {
        }

        public virtual void StartedBattle() {
        }

        public virtual void EndBattle() {
            CallEndBattleCallback();
            DeactivateSection();
            SendGlobalEventBattleEnded();
        }

        public virtual void StartWave() {
            if (Waves != null) {
                // Past the last wave this does nothing. The post-increment leaves currentWave
                // equal to the number of waves started.
                if (currentWave < Waves.Length) {
                    Waves[currentWave++].StartWave();
                }
            } else {
                Log.Error("XRoom::StartWave() Waves is null.");
            }
        }

        /// <summary>
        /// With 3 waves, StartWave starts wave 0 and currentWave becomes 1. The next two OnEndWave
        /// calls start waves 1 and 2, and the third finds 3 not below 3 and calls EndBattle. With
        /// no waves, the first call ends the battle.
        /// </summary>
        public virtual void OnEndWave() {
            if (Waves != null) {
                if (currentWave < Waves.Length) {
                    StartWave();
                    return;
                }

                EndBattle();
            } else {
                Log.Error("XRoom::OnEndWave() Waves is null.");
            }
        }

        protected void SendGlobalEventOnBossBattleStart() {
            GlobalEvent<BattleTypes>.Send(GlobalEventType.BOSS_ROOM_STARTED, BattleType);
        }

        protected void SendGlobalEventBattleStarted() {
            GlobalEvent.Send(GlobalEventType.BATTLE_STARTED);
        }

        protected void SendGlobalEventBattleEnded() {
            GlobalEvent.Send(GlobalEventType.BATTLE_ENDED);
        }

        public void CallStartBattleCallback() {
            if (Sequence != null) {
                Sequence.CallStartSequenceCallback();
            }
        }

        public void CallEndBattleCallback() {
            if (Sequence != null) {
                Sequence.CallEndSequenceCallback();
            }
        }

        protected void ActivateSection() {
            if (Section != null) {
                Section.ActivateCollision();
            }
        }

        protected void DeactivateSection() {
            if (Section != null) {
                Section.DeactivateCollision();
            }
        }
    }
}
