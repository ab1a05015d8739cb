/*
 * Static entry point that holds the save data and stage port, and turns global command events into
 * stage or scene changes. Initialize creates the GameDataManager, loads the slot 0 save if the
 * file exists, sets up assets, options and achievements, and then registers the handlers. Each
 * stage-move handler asks data.stage to move, and only on success does MoveStage clear the
 * progress flags, save and reload GameMain. Scene-level commands go straight to ChangeScene, which
 * clears character input before loading.
 */
using System.IO;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObmeRix
{
    //
    // 게임 앱. 세이브 데이터(GameDataManager)를 가지고, 게임 시작시 데이터, 에셋, 옵션을 불러오며
    // 스테이지 이동과 씬 이동 명령(COMMAND_*)을 처리합니다.
    //
    //  Splash → Title → GameMain (GameMain 씬은 data.stage의 현재 스테이지를 띄웁니다.)
    //
    public static class GameApp
    {
        /// <summary>
        /// These names are passed to SceneManager.LoadScene, so they must match the names of scenes
        /// included in the build.
        /// </summary>
        public const string SPLASH_SCENE_NAME = "Splash";
        public const string TITLE_SCENE_NAME = "Title";
        public const string GAME_MAIN_SCENE_NAME = "GameMain";

        public static GameDataManager dataManager;
        public static StagePort port;

        /// <summary>
        /// This is null until Initialize has created the manager, and the handlers below read
        /// data.stage and data.progress without a null check, so they depend on Initialize having
        /// run.
        /// </summary>
        public static GameData data
        {
            get { return dataManager != null ? dataManager.Data : null; }
        }

        /// <summary>
        /// 게임 시작: 세이브 데이터를 불러오고(없으면 기본 데이터), 에셋과 옵션을 초기화합니다.
        /// </summary>
        public static void Initialize()
        {
            dataManager = new GameDataManager();

            // Only slot 0 is read, and when no file exists the manager keeps whatever data it was
            // created with.
            string saveFilePath = GameDataManager.GetSaveFilePath(0);
            if (File.Exists(saveFilePath))
            {
                dataManager.LoadAndSetup(saveFilePath);
            }

            AssetManager.Load();
            GameOption.Initialize();
            SteamAchievements.Initialize();

            // Unregistering before registering keeps a repeated Initialize call from adding the
            // same handlers a second time.
            UnregisterGlobalEvent();
            RegisterGlobalEvent();
        }

        /// <summary>
        /// This does nothing before Initialize has created the manager.
        /// </summary>
        public static void SaveGameData()
        {
            if (dataManager != null)
            {
                dataManager.Save();
            }
        }

        #region GlobalEvent

        private static void RegisterGlobalEvent()
        {
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveNextStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveBonusStage);
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveCustomStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMovePrevStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_RESTART_SCENE, OnRestartScene);
            GlobalEvent.Register(GlobalEventType.COMMAND_GO_TO_TITLE_SCENE, OnGoToTitleScene);
            GlobalEvent.Register(GlobalEventType.COMMAND_GO_TO_RESULT_SCENE, OnGoToResultScene);
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, OnPlayerCharacterDespawned);
        }

        private static void UnregisterGlobalEvent()
        {
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveNextStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveBonusStage);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveCustomStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMovePrevStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_RESTART_SCENE, OnRestartScene);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_GO_TO_TITLE_SCENE, OnGoToTitleScene);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_GO_TO_RESULT_SCENE, OnGoToResultScene);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, OnPlayerCharacterDespawned);
        }

        /// <summary>
        /// Each move handler reloads only when data.stage reports that the move happened, and a
        /// false result leaves the current scene running.
        /// </summary>
        private static void OnMoveNextStage()
        {
            if (data.stage.MoveNextStage())
            {
                MoveStage();
            }
        }

        private static void OnMoveBonusStage()
        {
            if (data.stage.MoveDoorStage())
            {
                MoveStage();
            }
        }

        private static void OnMoveCustomStage(int stageTID)
        {
            if (data.stage.MoveCustomStage(stageTID))
            {
                MoveStage();
            }
        }

        private static void OnMovePrevStage()
        {
            if (data.stage.MovePrevStage())
            {
                MoveStage();
            }
        }

        private static void OnRestartScene()
        {
            // Restarting goes through ChangeScene, so character input is cleared here too.
            ChangeScene(XGameApp.ActiveSceneName);
        }

        private static void OnGoToTitleScene()
        {
            ChangeScene(TITLE_SCENE_NAME);
        }

        private static void OnGoToResultScene()
        {
            // 결과는 GameMain 씬의 게임 결과 창입니다.
            if (UI.DialogManager.Instance != null && UI.DialogManager.Instance.OpenedDialog == null)
            {
                UI.XDialog dialog = UI.DialogManager.Instance.Get(DialogNames.GameResult);
                if (dialog != null)
                {
                    dialog.Open();
                    dialog.Setup(new object[0]);
                    dialog.ResetClosedCallback();
                }
            }
        }

        /// <summary>
        /// 마지막 죽음(부활할 수 없는 죽음): PlayerCharacter.OnDie가 인게임 데이터를 지우며 돌아갈 스테이지를 정했습니다.
        /// 게임 포기처럼 그 스테이지로 GameMain 씬을 다시 불러옵니다.
        /// </summary>
        private static void OnPlayerCharacterDespawned()
        {
            // No data.stage move call comes before this, so GameMain reloads on whatever stage
            // data.stage holds at this point.
            MoveStage();
        }

        #endregion GlobalEvent

        /// <summary>
        /// 이동한 스테이지의 진행 상태를 새로 시작하고, 저장한 다음 GameMain 씬을 다시 불러옵니다.
        /// (GameMainScene이 새 스테이지를 띄우고 StageSystem.StartStage()를 호출합니다.)
        /// </summary>
        private static void MoveStage()
        {
            // Clearing every flag and setting BattleType to 0 lets the reloaded scene see a stage
            // that has not started yet.
            GameDataProgress progress = data.progress;
            progress.IsStageStart = false;
            progress.IsBattleReady = false;
            progress.IsBattleStart = false;
            progress.IsBattleEnd = false;
            progress.IsGetReward = false;
            progress.IsStageEnd = false;
            progress.BattleType = 0;

            // The save comes before the scene load, so the file on disk already holds the new
            // stage and the cleared flags.
            SaveGameData();
            ChangeScene(GAME_MAIN_SCENE_NAME);
        }

        public static void ChangeScene(string sceneName)
        {
            // 스테이지 이동 연출(문, 텔레포트...)에서 잠근 캐릭터 조작은 새 씬에서 풀어줍니다.
            GameOption.ClearCharacterInput();

            // This goes to Debug directly, so Log's level setting does not silence it.
            Debug.LogFormat("Load scene: {0}", sceneName);
            // LoadScene with only a name replaces all loaded scenes, and the load finishes on a
            // later frame, not during this call.
            SceneManager.LoadScene(sceneName);
        }
    }
}
