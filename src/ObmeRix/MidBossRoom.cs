/*
 * Mid-boss room built on XBossRoom that, unlike BossRoom, fires the sequence start event when the
 * wave starts and always uses the shared talk box manager. After the talk box closes it plays a
 * zero-duration, HUD-linked disappear cinematic and calls StartedBattle right away rather than on
 * the cinematic's end.
 */
namespace ObmeRix {
    using UnityEngine;
    using ObmeRix.ProCamera;
    using ObmeRix.UI;

    public class MidBossRoom : XBossRoom {
        public override BattleTypes BattleType {
            get { return BattleTypes.MidBoss; }
        }

        public override void StartBattle() {
            base.StartBattle();

            if (TrySetupTalkBox()) {
                PlayStartBattleCinematicWithTalkbox();
            } else {
                PlayStartBattleCinematicWithoutTalkbox();
            }
        }

        public override void StartedBattle() {
            base.StartedBattle();

            // Progress is recorded and BATTLE_STARTED is sent only while the battle is not already
            // marked as ended.
            if (!GameApp.data.progress.IsBattleEnd) {
                GameApp.data.progress.OnStartBattle();
                SendGlobalEventBattleStarted();
            }
        }

        public override void StartWave() {
            base.StartWave();

            EnterBattleBoundaries();
            CallStartBattleCallback();
        }

        protected override void OpenTalkBoxOnBossSpawned() {
            UITalkBoxManager.Instance.Open(OnOpenTalkBoxOnBossSpawned, OnCloseTalkBoxOnBossSpawned);
        }

        protected void OnOpenTalkBoxOnBossSpawned() {
            if (OnOpenTalkBox != null) {
                OnOpenTalkBox.Invoke();
            }
        }

        protected override void OnCloseTalkBoxOnBossSpawned() {
            if (OnCloseTalkBox != null) {
                OnCloseTalkBox.Invoke();
            }

            CinematicInfo info = CinematicInfo.DisappearCinematic();
            info.CinematicDuration = 0.0f;
            info.IsLinkedHUD = true;
            // AppearType Appear is set explicitly for the HUD linked to this cinematic.
            info.AppearType = HUDCanvas.AppearTypes.Appear;
            XMainCamera.Instance.PlayCinematic(info);

            StartedBattle();
        }
    }
}
