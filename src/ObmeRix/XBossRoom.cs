/*
 * Shared boss room behaviour: it listens for the boss death event, drives the intro cinematics and
 * talk boxes, and sets up the fight once the intro ends. BossWave is the room's first wave, and
 * StartedBattle readies it, resets the camera offset, enables the section collision and announces
 * the boss battle. Subclasses override the talk-box open and close hooks and choose between
 * PlayStartBattleCinematicWithTalkbox and PlayStartBattleCinematicWithoutTalkbox. The callbacks of
 * those two methods call StartWave, then either StartedBattle or the talk box.
 */
namespace ObmeRix {
    using UnityEngine;
    using ObmeRix.ProCamera;
    using ObmeRix.UI;

    /// <summary>
    /// 보스 방 공통 기능 
    /// </summary>
    public class XBossRoom : XRoom {
        public NpcNames TalkCharacterName;
        public string TalkCharacterNameString;
        public TutorialNames TutorialName;
        public string TutorialNameString;
        public bool UseTalk;
        public TalkController TalkController;
        public bool UseCinematicWithTalkBox;
        public CinematicController AppearCinematicWithTalkBox;
        public CinematicController DisappearCinematicWithTalkBox;
        public bool UseCinematicWithoutTalkBox;
        public CinematicController CinematicWithoutTalkBox;
        public GameObject PrefabParts;
        public Transform PointParts;
        public float BlackAndWhiteCameraDuration = 1.5f;

        public XEvent OnOpenTalkBox;
        public XEvent OnCloseTalkBox;

        /// <summary>
        /// Null when there are no waves, or when the first wave is not a BossWave, since the as
        /// cast then yields null.
        /// </summary>
        public BossWave BossWave {
            get { return (Waves != null && Waves.Length > 0) ? (Waves[0] as BossWave) : null; }
        }

        public override void AutoGetComponents() {
            TalkController = GetComponentInChildren<TalkController>();
        }

        /// <summary>
        /// Copies the enum names into the string fields, so the strings mirror TutorialName and
        /// TalkCharacterName.
        /// </summary>
        public override void AutoSetting() {
            TutorialNameString = TutorialName.ToString();
            TalkCharacterNameString = TalkCharacterName.ToString();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        /// <summary>
        /// Reacts to any boss death event, since bossSID is not compared with this room's boss. The
        /// black-and-white effect lasts BlackAndWhiteCameraDuration, 1.5 seconds by default.
        /// </summary>
        protected virtual void OnBossCharacterDied(SID bossSID) {
            ActivateBlackNWhiteCamera();
            DoSlowmotionOnBossDied();
            SpawnPartsOnBossDespawned();
        }

        /// <summary>
        /// Does not call the base method. The order is camera offset, boss wave ready, section
        /// collision, then the BOSS_ROOM_STARTED event with this room's BattleType.
        /// </summary>
        public override void StartedBattle() {
            XCameraManager.Instance.ApplyDefaultOffset();

            if (BossWave != null) {
                BossWave.SetBattleReady();
            }

            ActivateSection();
            SendGlobalEventOnBossBattleStart();
        }

        protected void ActivateBlackNWhiteCamera() {
            XCameraManager.Instance.ActivateBlackNWhiteCamera(BlackAndWhiteCameraDuration);
        }

        protected void DoSlowmotionOnBossDied() {
            // Slow motion runs only when the time manager allows the BossDie type.
            if (XTimeManager.Instance.TrySlowMotion(SlowDownTypes.BossDie)) {
                XTimeManager.Instance.DoSlowMotion(SlowDownTypes.BossDie);
            }
        }

        /// <summary>
        /// 보스에게 파츠 효과 연출을 한다.
        /// </summary>
        protected void SpawnPartsOnBossDespawned() {
            if (PrefabParts != null) {
                if (PointParts != null) {
                    ResourcesManager.Instantiate(PrefabParts, PointParts.position, true);
                } else {
                    // Without PointParts, the parts spawn at this room's own position.
                    ResourcesManager.Instantiate(PrefabParts, position, true);
                }
            }
        }

        protected void EnterBattleBoundaries() {
            if (XCameraManager.Instance != null) {
                XCameraManager.Instance.EnterCustomBoundaries();
            }
        }

        protected bool TrySetupTalkBox() {
            // The condition short-circuits, so TalkController.Setup runs only when UseTalk is set
            // and a controller exists. A failed Setup sends the caller down the path without a
            // talk box.
            if (UseTalk && TalkController != null && TalkController.Setup()) {
                return true;
            }
            return false;
        }

        protected virtual void OpenTalkBoxOnBossSpawned() { }

        protected virtual void OnCloseTalkBoxOnBossSpawned() { }

        protected void OpenTalkBoxWithDrone() {
            if (BossWave.SpawnedCharacter == null) {
                return;
            }

            UITalkBoxManager.Instance.SetNPC(TalkCharacterName);
            UITalkBoxManager.Instance.SetAffinity(0);
            UITalkBoxManager.Instance.SetCompleted(false);

            // The tutorial is attached only while TutorialName is not yet completed; after that,
            // None is passed.
            if (!GameApp.data.tutorial.CheckCompleted(TutorialName)) {
                UITalkBoxManager.Instance.SetTutorial(TutorialName);
            } else {
                UITalkBoxManager.Instance.SetTutorial(TutorialNames.None);
            }

            // If the talk box cannot be set up, the close handler runs directly, so the steps
            // after the talk still happen.
            if (UITalkBoxManager.Instance.Setup()) {
                UITalkBoxManager.Instance.Open(OnCloseTalkBoxWithDrone);
            } else {
                OnCloseTalkBoxWithDrone();
            }
        }

        protected virtual void OnCloseTalkBoxWithDrone() { }

        protected void PlayStartBattleCinematicWithTalkbox() {
            if (UseCinematicWithTalkBox && AppearCinematicWithTalkBox != null) {
                // StartWave runs when the cinematic starts and the talk box opens when it ends.
                // Without the cinematic, both happen at once in that order.
                AppearCinematicWithTalkBox.Cinematic.OnStartCallback += StartWave;
                AppearCinematicWithTalkBox.Cinematic.OnEndCallback += OpenTalkBoxOnBossSpawned;
                AppearCinematicWithTalkBox.StartCinematic();
            } else {
                StartWave();
                OpenTalkBoxOnBossSpawned();
            }
        }

        protected void PlayDisappearCinematic() {
            if (UseCinematicWithTalkBox && DisappearCinematicWithTalkBox != null) {
                DisappearCinematicWithTalkBox.StartCinematic();
            }
        }

        protected void PlayStartBattleCinematicWithoutTalkbox() {
            if (UseCinematicWithoutTalkBox && CinematicWithoutTalkBox != null) {
                // Here StartedBattle and ActivateSection wait for the cinematic to end instead of
                // for a talk box.
                CinematicWithoutTalkBox.Cinematic.OnStartCallback += StartWave;
                CinematicWithoutTalkBox.Cinematic.OnEndCallback += StartedBattle;
                CinematicWithoutTalkBox.Cinematic.OnEndCallback += ActivateSection;
                CinematicWithoutTalkBox.StartCinematic();
            } else {
                StartWave();
                StartedBattle();
                ActivateSection();
            }
        }
    }
}
