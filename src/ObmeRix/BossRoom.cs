/*
 * Boss room that opens the fight with a cinematic and an optional talk box, then marks the battle
 * as started once the talk closes. StartBattle picks the talk-box or plain cinematic path from
 * XBossRoom. StartWave starts the next wave and enters the custom camera boundaries, and
 * StartedBattle fires the sequence start event and records battle progress. The drone talk path
 * shows LinkedMapObject unlocking before returning the camera to the player.
 */
namespace ObmeRix {
    using System.Collections;
    using ObmeRix.ProCamera;
    using ObmeRix.UI;
    using UnityEngine;

    public class BossRoom : XBossRoom {
        public MapObject LinkedMapObject;
        public bool IsStartBattleOnStartStage;
        public bool IsStartWaveOnBattle;

        public override BattleTypes BattleType {
            get { return BattleTypes.Boss; }
        }

        public override bool TryStartBattleOnStartStage() {
            return IsStartBattleOnStartStage;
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
            CallStartBattleCallback();

            // Progress is updated and BATTLE_STARTED is sent only while the battle is not already
            // recorded as ended.
            if (!GameApp.data.progress.IsBattleEnd) {
                GameApp.data.progress.OnStartBattle();
                SendGlobalEventBattleStarted();
            }
        }

        public override void StartWave() {
            base.StartWave();
            EnterBattleBoundaries();
        }

        protected override void OpenTalkBoxOnBossSpawned() {
            if (TalkController != null) {
                OnOpenTalkBoxOnBossSpawned();
                // The close callback is registered before Open, so it is in place before the talk
                // box can close.
                TalkController.RegisterClosedTalkCallback(OnCloseTalkBoxOnBossSpawned);
                TalkController.Open();
            } else {
                UITalkBoxManager.Instance.Open(OnOpenTalkBoxOnBossSpawned, OnCloseTalkBoxOnBossSpawned);
            }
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
            // A zero-duration disappear cinematic linked to the HUD is played, with StartedBattle
            // attached to its end, so the battle counts as started only when that cinematic
            // finishes.
            CinematicInfo info = CinematicInfo.DisappearCinematic();
            info.CinematicDuration = 0.0f;
            info.IsLinkedHUD = true;
            info.OnEndCallback += StartedBattle;
            XMainCamera.Instance.PlayCinematic(info);
        }

        protected override void OnCloseTalkBoxWithDrone() {
            base.OnCloseTalkBoxWithDrone();

            // 카메라 타겟 변경(Chapter01)
            StartXCoroutine(ProcessChapter1CinematicTarget());
        }

        /// <summary>
        /// Focuses the camera on LinkedMapObject while it unlocks and holds for 4 seconds. It then
        /// moves the camera back to the player and plays the disappear cinematic.
        /// </summary>
        private IEnumerator ProcessChapter1CinematicTarget() {
            SetCinematicTargetToLinkedMapObject();
            PlayAnimationUnlockOfLinkedMapObject();
            yield return new WaitForSeconds(4.0f);

            SetCinematicTargetToPlayer();
            PlayDisappearCinematic();
        }

        private void SetCinematicTargetToPlayer() {
            if (XMainCamera.Instance != null && CharacterManager.playerCharacter != null) {
                XMainCamera.Instance.SetCinematicTarget(CharacterManager.playerCharacter.transform);
            }
        }

        private void SetCinematicTargetToLinkedMapObject() {
            if (XMainCamera.Instance != null && LinkedMapObject != null) {
                XMainCamera.Instance.SetCinematicTarget(LinkedMapObject.transform);
            }
        }

        private void PlayAnimationUnlockOfLinkedMapObject() {
            if (LinkedMapObject != null) {
                LinkedMapObject.Unlock();
            }
        }
    }
}
