/*
 * Runs one stage scene from entry to end. StartStage loads the StageAsset for StageName, records
 * the entry in progress data, places and spawns the player, configures the camera and HUD, room
 * and monster spawners, and decides the stage port's lock state and whether a boss battle starts
 * at once. It then starts audio and finally sends STAGE_STARTED, and the first-stage and
 * game-start events when they apply, after the spawn delay and three more frames. Global events
 * drive the rest: operating the port starts battle, boss death or BATTLE_ENDED ends battle and
 * stage, and reward pickups unlock teleport depending on stage type and door progress. _stageAsset
 * and _stageAssetData are assigned only by LoadStageAsset, and nearly every handler reads them.
 */
using System.Collections;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.ProCamera;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.Setting;
using ObmeRix.Audio;
using TMPro;

namespace ObmeRix
{
    public class StageSystem : XBehaviour
    {
        public StageNames StageName;
        /// <summary>
        /// Filled from the StageName enum text by AutoSetting when left empty.
        /// </summary>
        public string StageNameString;

        public AudioBGMPlayer BGMPlayer = null;
        public PlayerCharacterSpawner PlayerCharacterSpawner = null;
        public MonsterSpawnerManager MonsterSpawnerManager = null;
        /// <summary>
        /// Not gathered by AutoGetComponents. Position 0 is the normal entry point and position 1
        /// is used when arriving from a port stage.
        /// </summary>
        public PositionGroup PlayerCharacterSpawnerPositionGroup = null;

        // Map Objects
        public StagePort StagePort = null;

        public XRoom Room = null;
        public NPC NPCOutside = null;
        /// <summary>
        /// Not gathered by AutoGetComponents. When it is null, the reward flow falls back to the
        /// boss-stage check.
        /// </summary>
        public NPC StoryNPC = null;

        // Data
        private StageAsset _stageAsset;
        private StageAssetData _stageAssetData;
        private DesignatedStageAsset _designatedAsset;
        /// <summary>
        /// Computed by RefreshGameStart and read at the end of StartStage and when STAGE_STARTED is
        /// sent.
        /// </summary>
        private bool _isGameStart;
        private bool _isFirstStage;

        /// <summary>
        /// Seconds that character input stays locked on stages that are neither battle nor
        /// cinematic stages.
        /// </summary>
        private const float LOCK_CHARACTER_INPUT_DURATION = 2f;

        #region Sound

        private void PlayBGM(AudioClip clip)
        {
            if (BGMPlayer != null && clip != null)
            {
                BGMPlayer.PlayFadeIn(clip);
            }
        }

        private void PlaySFX(AudioClip clip)
        {
            if (clip != null)
            {
                AudioManager.PlaySFXOneShot(clip);
            }
        }

        /// <summary>
        /// A null clip stops the current BGM with a fade, so a missing ResultBGM silences music
        /// when a battle ends.
        /// </summary>
        private void ChangeBGM(AudioClip clip)
        {
            if (BGMPlayer != null)
            {
                if (clip != null)
                {
                    BGMPlayer.ChangeClipWithFade(clip);
                }
                else
                {
                    BGMPlayer.StopFadeOut();
                }
            }
        }

        #endregion

        #region Camera

        /// <summary>
        /// Reads _stageAssetData, so it must run after LoadStageAsset succeeds. Boundaries are set
        /// last, after size and offset.
        /// </summary>
        private void SetupCamera()
        {
            SetCameraSize(_stageAssetData.CameraSize);
            SetFollowSmoothness(_stageAssetData.CameraSmoothness);
            StartCinematicFade(_stageAssetData.CinematicFadeDuration);

            UpdateCameraOffset(_stageAssetData);

            SetStageDefaultCameraBoundaries();
        }

        private void StartStageEnterCinematic()
        {
            if (_stageAsset.Data.UseStageEnterCinematic)
            {
                XMainCamera.Instance.PlayCinematic(_stageAsset.Cinematic);
            }

            if (HUDCanvas.Instance != null)
            {
                if (_stageAsset.Data.HideTopHUD)
                {
                    HUDCanvas.Instance.HideTopHUD();
                }

                if (_stageAsset.Data.HideBottomHUD)
                {
                    HUDCanvas.Instance.HideBottomHUD();
                }

                if (_stageAsset.Data.HideRightHUD)
                {
                    HUDCanvas.Instance.HideRightHUD();
                }

                if (_stageAsset.CheckIngameStage())
                {
                    HUDCanvas.Instance.FadeInStageRisk();
                    HUDCanvas.Instance.AppearStageRiskHUD();
                }
            }
        }

        private void StartRewardCinematics(Transform target)
        {
            if (target != null)
            {
                XMainCamera.Instance.PlayRewardCinematic(target);
            }
        }

        private void SetCameraPosition(Vector3 cameraPosition)
        {
            XMainCamera.Instance.SetCameraPosition(cameraPosition);
        }

        /// <summary>
        /// A zero size in the asset means reset to the camera's default orthographic size instead
        /// of applying 0.
        /// </summary>
        private void SetCameraSize(float cameraSize)
        {
            if (ValueTypeEx.IsZero(cameraSize))
            {
                XCameraManager.Instance.ResetOrthographicSize();
            }
            else
            {
                XCameraManager.Instance.SetOrthographicSize(cameraSize);
            }
        }

        private void UpdateCameraOffset(StageAssetData assetData)
        {
            if (assetData.UseCinematicCameraOffset)
            {
                SetCinematicCameraOffset(assetData.CameraOffset, assetData.CinematicOriginCameraOffset, assetData.CinematicTargetCameraOffset, assetData.CinematicCameraOffsetDuration);
            }
            else
            {
                SetCameraOffset(assetData.CameraOffset);
            }
        }

        /// <summary>
        /// The default offset is set first, then the offset is animated from the origin to the
        /// target over the given duration.
        /// </summary>
        private void SetCinematicCameraOffset(Vector3 cameraOffset, Vector3 from, Vector3 to, float duration)
        {
            XCameraManager.Instance.SetDefaultOffset(cameraOffset);
            XCameraManager.Instance.StartApplyOffset(from, to, duration);
        }

        private void SetCameraOffset(Vector3 cameraOffset)
        {
            XCameraManager.Instance.ApplyOffset(cameraOffset);
        }

        /// <summary>
        /// A zero smoothness vector leaves the camera's current follow smoothness unchanged.
        /// </summary>
        private void SetFollowSmoothness(Vector2 smoothness)
        {
            if (VectorEx.IsZero(smoothness) == false)
            {
                XMainCamera.Instance.SetFollowSmoothness(smoothness);
            }
        }

        /// <summary>
        /// Does nothing when the duration is 0 or negative. Otherwise it sets the fade color to
        /// black before calling FadeOut.
        /// </summary>
        private void StartCinematicFade(float duration)
        {
            if (duration > 0f && UICinematicManager.Instance != null)
            {
                UICinematicManager.Instance.Fade.SetColor(Color.black);
                UICinematicManager.Instance.Fade.FadeOut(duration);
            }
        }

        /// <summary>
        /// 스테이지 기본 카메라 경계
        /// </summary>
        private void SetStageDefaultCameraBoundaries()
        {
            // The boundaries come from the whole asset data, not from a single field.
            XCameraManager.Instance.SetDefaultBoundaries(_stageAssetData);
        }

        #endregion

        #region Base

        /// <summary>
        /// NPCOutside is first set to any HankOutside, then overwritten by an EOOutside if one
        /// exists, so EOOutside wins when both are present.
        /// </summary>
        public override void AutoGetComponents()
        {
            BGMPlayer = GetComponentInChildren<AudioBGMPlayer>();
            Room = GetComponentInChildren<XRoom>();
            NPCOutside = GetComponentInChildren<HankOutside>();
            StagePort = GetComponentInChildren<StagePort>();
            PlayerCharacterSpawner = GetComponentInChildren<PlayerCharacterSpawner>();
            MonsterSpawnerManager = GetComponentInChildren<MonsterSpawnerManager>();

            var hankOutside = GetComponentInChildren<HankOutside>();
            if (hankOutside != null)
            {
                NPCOutside = hankOutside;
            }

            var eoOutside = GetComponentInChildren<EOOutside>();
            if (eoOutside != null)
            {
                NPCOutside = eoOutside;
            }
        }

        public override void AutoSetting()
        {
            if (string.IsNullOrEmpty(StageNameString))
            {
                StageNameString = StageName.ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        #endregion

        #region Global Event

        /// <summary>
        /// Every registration here must have a matching Unregister in UnregisterGlobalEvent with
        /// the same handler.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            GlobalEvent.Register(GlobalEventType.STAGE_PORT_OPERATE, OnBattleStarted);
            GlobalEvent.Register(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
            GlobalEvent<BattleTypes>.Register(GlobalEventType.BOSS_ROOM_STARTED, OnBossRoomStarted);
            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
            GlobalEvent.Register(GlobalEventType.CORE_SHOWCASE_OPERATED, OnStageRewardOperated);
            GlobalEvent.Register(GlobalEventType.TREASUREBOX_OPERATED, OnStageRewardOperated);
        }

        protected override void UnregisterGlobalEvent()
        {
            GlobalEvent.Unregister(GlobalEventType.STAGE_PORT_OPERATE, OnBattleStarted);
            GlobalEvent.Unregister(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
            GlobalEvent<BattleTypes>.Unregister(GlobalEventType.BOSS_ROOM_STARTED, OnBossRoomStarted);
            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
            GlobalEvent.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATED, OnStageRewardOperated);
            GlobalEvent.Unregister(GlobalEventType.TREASUREBOX_OPERATED, OnStageRewardOperated);
        }

        private void SendGlobalEventOnStageStart()
        {
            StartXCoroutine(ProcessSendStageStart());
        }

        /// <summary>
        /// STAGE_STARTED goes out no earlier than the spawner's delay plus three end-of-frame
        /// waits. A delay of about 0 skips the timed wait, but the three frames remain.
        /// </summary>
        private IEnumerator ProcessSendStageStart()
        {
            if (PlayerCharacterSpawner != null &&
                Mathf.Approximately(0f, PlayerCharacterSpawner.SpawnDelayTime) == false)
            {
                yield return new WaitForSeconds(PlayerCharacterSpawner.SpawnDelayTime);
            }

            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // STAGE_STARTED is always sent first, before the optional first-stage and game-start
            // events.
            GlobalEvent.Send(GlobalEventType.STAGE_STARTED);

            if (_isFirstStage)
            {
                GlobalEvent.Send(GlobalEventType.STAGE_FIRST_STARTED);
            }

            if (_isGameStart)
            {
                GlobalEvent.Send(GlobalEventType.GAME_STARTED);
            }
        }

        private void SendGlobalEventOnStageEnd()
        {
            GlobalEvent.Send(GlobalEventType.STAGE_ENDED);
        }

        /// <summary>
        /// The boss SID is ignored. Unlike OnBattleEnded, there is no IsBattleEnd check before
        /// ending.
        /// </summary>
        private void OnBossCharacterDied(SID bossSID)
        {
            EndBattle();
            EndStage();
        }

        /// <summary>
        /// Boss stages only unlock the teleport. For an IngameStage, the teleport may unlock when
        /// all door stages are cleared, and Hank's spawn and OnGetReward happen on every call.
        /// Other stage types do nothing.
        /// </summary>
        private void OnStageRewardOperated()
        {
            if (_stageAsset.CheckStageType(StageTypes.IngameStageBoss))
            {
                UnlockStageTeleport();
            }
            else if (_stageAsset.CheckStageType(StageTypes.IngameStage))
            {
                if (GameApp.data.stage.CheckClearedAllDoorStage())
                {
                    // If this stage leads to the final door, nothing is unlocked here.
                    if (_stageAsset.CheckStageToDoor() == false)
                    {
                        // 마지막 문 스테이지가 아닐 때
                        if (StoryNPC != null)
                        {
                            // First reward with an unfinished tutorial: the NPC is unlocked and
                            // marked complete, and the teleport opens only when the NPC is
                            // operated.
                            if (StoryNPC.CheckCompleteTutorial() == false)
                            {
                                // 튜토리얼이 완료되지 않았을 때
                                StoryNPC.Unlock();
                                StoryNPC.CompleteTutorial();
                                StoryNPC.RegisterOperatedEvent(UnlockStageTeleport);
                            }
                            else
                            {
                                UnlockStageTeleport();
                            }
                        }
                        else
                        {
                            // 보스 스테이지가 아닐 때
                            if (_stageAsset.CheckStageToBoss() == false)
                            {
                                // Without a story NPC, stages that lead to the boss stage do not
                                // unlock the teleport here.
                                UnlockStageTeleport();
                            }
                        }
                    }
                    else
                    {
                        // 마지막 문 스테이지라면, 마지막 문을 여는 동작은 StageDoor에서 하게 됩니다.
                    }
                }

                SpawnHankInStage();
                GameApp.data.progress.OnGetReward();
            }
        }

        private void OnBattleStarted()
        {
            StartBattle();

            if (_stageAsset.BattleBGM != null)
            {
                ChangeBGM(_stageAsset.BattleBGM);
            }
        }

        private void OnBossRoomStarted(BattleTypes battleType)
        {
            if (_stageAsset.BattleBGM != null)
            {
                ChangeBGM(_stageAsset.BattleBGM);
            }
        }

        /// <summary>
        /// Returns early if progress already shows the battle ended, so EndBattle and EndStage run
        /// once per battle along this path.
        /// </summary>
        private void OnBattleEnded()
        {
            if (GameApp.data.progress.IsBattleEnd)
            {
                return;
            }

            EndBattle();
            EndStage();
        }

        #endregion

        #region Input

        private void StartLockCharacterInput()
        {
            // 스테이지 입장 후, 캐릭터 조작 불가능
            GameOption.LockCharacterInput();

            // 2초 대기 후, 캐릭터 조작 가능
            CoroutineNextTimer(LOCK_CHARACTER_INPUT_DURATION, UnlockCharacterInput);
        }

        private void UnlockCharacterInput()
        {
            GameOption.UnlockCharacterInput();
        }

        #endregion

        private void SetupPlayer()
        {
            // 플레이어 캐릭터 위치
            SetPlayerCharacterSpawnerPosition();

            // 플레이어 캐릭터 스폰
            SpawnPlayerCharacter();
        }

        /// <summary>
        /// Both the spawner and the position group are required. Otherwise the spawner position and
        /// camera are left as they are.
        /// </summary>
        private void SetPlayerCharacterSpawnerPosition()
        {
            if (PlayerCharacterSpawner == null)
            {
                return;
            }

            if (PlayerCharacterSpawnerPositionGroup == null)
            {
                return;
            }

            // The previous stage name decides the entry point: a match in the asset's port stages
            // gives position 1, anything else gives 0.
            if (_stageAssetData.ContainsPortStage(GameApp.data.stage.PrevStageName))
            {
                // 스테이지 포트/포탈/텔레포트를 통해 입장하는 경우
                PlayerCharacterSpawner.position = PlayerCharacterSpawnerPositionGroup.FindPositionAt(1);
            }
            else
            {
                PlayerCharacterSpawner.position = PlayerCharacterSpawnerPositionGroup.FindPositionAt(0);
            }

            // 스테이지 입장 시, 카메라 위치를 플레이어 위치로 설정
            SetCameraPosition(PlayerCharacterSpawner.position);
        }

        private void SpawnPlayerCharacter()
        {
            if (PlayerCharacterSpawner != null)
            {
                PlayerCharacterSpawner.StartSpawn();
            }
        }

        /// <summary>
        /// 일정 조건을 만족시 스테이지 포트 자동 언락
        /// </summary>
        private void AutoUnlockStagePort()
        {
            // Checks run in a fixed order: battle ready, battle started, reward taken, battle
            // ended, and otherwise lock. For example, a battle stage with no MonsterSpawnerManager
            // gets IsBattleReady set in StartStage first, so its port is unlocked on entry.
            if (StagePort != null)
            {
                if (GameApp.data.progress.IsBattleReady)
                {
                    StagePort.Unlock();
                }
                else if (GameApp.data.progress.IsBattleStart)
                {
                    StagePort.Unlock();
                }
                else if (GameApp.data.progress.IsGetReward)
                {
                    if (GameApp.data.stage.CheckClearedAllDoorStage())
                    {
                        // Once all door stages are cleared, door and boss stages keep the port
                        // forced operated with the lock animation. Any other stage also unlocks
                        // the teleport.
                        if (_stageAsset.CheckStageToDoor())
                        {
                            // 마지막 문 스테이지에서 포탈을 강제 작동
                            StagePort.ForceOperated();
                            StagePort.PlayLockAnimation();
                        }
                        else if (_stageAsset.CheckStageToBoss())
                        {
                            // 보스 스테이지의 포탈을 작동
                            StagePort.ForceOperated();
                            StagePort.PlayLockAnimation();
                        }
                        else
                        {
                            StagePort.ForceOperated();
                            UnlockStageTeleport();
                        }
                    }
                    else
                    {
                        StagePort.ForceOperated();
                        StagePort.PlayLockAnimation();
                    }
                }
                else if (GameApp.data.progress.IsBattleEnd)
                {
                    StagePort.ForceOperated();
                    StagePort.PlayLockAnimation();
                }
                else
                {
                    StagePort.Lock();
                }
            }
        }

        /// <summary>
        /// A teleporter is spawned only for stages leading to the aircraft or meeting place.
        /// StartUnlockAnotherMapObject runs whenever a port exists.
        /// </summary>
        private void UnlockStageTeleport()
        {
            if (StagePort != null)
            {
                if (_stageAsset.CheckStagesToAirCraft())
                {
                    StagePort.SpawnTeleporter();
                }
                else if (_stageAsset.CheckStageToMeetingPlace())
                {
                    StagePort.SpawnTeleporter();
                }

                StagePort.StartUnlockAnotherMapObject();
            }
        }

        /// <summary>
        /// If the asset is missing, the method returns before any data, player or camera setup. The
        /// result of LoadDesignatedStageAsset is not checked.
        /// </summary>
        public void StartStage()
        {
            if (LoadStageAsset() == false)
            {
                return;
            }

            LoadDesignatedStageAsset();

            // Entry is registered after LoadStageAsset has computed _isGameStart and
            // _isFirstStage, which read entered-stage data. The current entry therefore does not
            // count against them.
            RegisterEnterStageInData();
            SetupProgressOnStartStage();
            SetupPlayer();
            SetupCamera();
            StartStageEnterCinematic();
            SetupRoom();

            SetupMonsterSpawners();

            if (_stageAsset.CheckIngameBattleStage())
            {
                // Marking ready before AutoUnlockStagePort is what lets a stage without spawners
                // open its port right away.
                if (MonsterSpawnerManager == null)
                {
                    // 별도의 몬스터스포너가 없을 경우
                    // 전투가 시작 가능한 상태로 변경
                    GameApp.data.progress.IsBattleReady = true;
                }
                AutoUnlockStagePort();
                StartBattleOnStartStage();
            }
            else if (_stageAsset.CheckStageType(StageTypes.Cinematic))
            {
                // 시네마틱 스테이지는 조작불가 상태를 시네마틱에서 설정.
            }
            else
            {
                StartLockCharacterInput();
            }

            PlayBGM(_stageAsset.DefaultBGM);
            PlaySFX(_stageAsset.SceneOpeningSFX);

            // Resurrection data is reset only on the stage that starts a new game.
            if (_isGameStart)
            {
                GameApp.data.resurrection.Reset();
                GameApp.data.progress.OnStartGame();
            }

            GameApp.data.progress.OnStartStage();
            SendGlobalEventOnStageStart();
        }

        /// <summary>
        /// STAGE_ENDED is sent before the clear and difficulty data is written. OnEndStage is
        /// called only if progress has not already ended the stage.
        /// </summary>
        private void EndStage()
        {
            SendGlobalEventOnStageEnd();

            RegisterClearStageInData();
            SetMaxDifficultyInData();

            if (GameApp.data.progress.IsStageEnd == false)
            {
                GameApp.data.progress.OnEndStage();
            }
        }

        /// <summary>
        /// A battle starts at once only on an IngameStageBoss stage that has a Room whose
        /// TryStartBattleOnStartStage returns true.
        /// </summary>
        private void StartBattleOnStartStage()
        {
            if (Room == null)
            {
                return;
            }

            if (_stageAssetData.StageType != StageTypes.IngameStageBoss)
            {
                return;
            }

            if (Room.TryStartBattleOnStartStage())
            {
                Room.StartBattle();
            }
        }

        private void StartBattle()
        {
            if (Room != null)
            {
                Room.StartBattle();
            }
        }

        /// <summary>
        /// Player immunity is set before the result BGM and the progress update.
        /// </summary>
        private void EndBattle()
        {
            CharacterManager.Instance.SetPlayerPermanentalImmunity();
            ChangeBGM(_stageAsset.ResultBGM);

            GameApp.data.progress.OnEndBattle();
        }

        private bool LoadStageAsset()
        {
            StageAsset asset = AssetManager.GetStageAsset(StageName);
            if (asset != null)
            {
                GameApp.data.stage.CurrentStageTID = asset.TID;
                _stageAsset = asset;
                _stageAssetData = asset.Data;

                RefreshGameStart(asset.Data);
                RefreshFirstStageStart(asset.Data);
                return true;
            }

            Log.Error("스테이지 에셋을 찾을 수 없습니다. stageName: {0}", GameApp.data.stage.CurrentStageName);
            return false;
        }

        /// <summary>
        /// True only when the game has not started, the stage type is IngameStage, and no stage has
        /// been entered yet. Any failed check sets false.
        /// </summary>
        private void RefreshGameStart(StageAssetData data)
        {
            if (GameApp.data.progress.IsGameStart)
            {
                _isGameStart = false;
                return;
            }

            if (data.StageType != StageTypes.IngameStage)
            {
                _isGameStart = false;
                return;
            }

            if (GameApp.data.stage.CheckEnteredAnyStage())
            {
                _isGameStart = false;
                return;
            }

            _isGameStart = true;
        }

        /// <summary>
        /// When the stage has already been entered, this leaves _isFirstStage at its previous value
        /// instead of setting false.
        /// </summary>
        private void RefreshFirstStageStart(StageAssetData data)
        {
            if (GameApp.data.progress.IsStageStart)
            {
                _isFirstStage = false;
                return;
            }

            if (data.StageType != StageTypes.IngameStage)
            {
                _isFirstStage = false;
                return;
            }

            if (!GameApp.data.stage.CheckEnteredStage(data.StageName))
            {
                _isFirstStage = true;
            }
        }

        private bool LoadDesignatedStageAsset()
        {
            DesignatedStageAsset asset = AssetManager.GetDesignatedStageAsset();
            if (asset != null)
            {
                _designatedAsset = asset;
                return true;
            }

            Log.Error("지정된 스테이지 에셋을 찾을 수 없습니다.");
            return false;
        }

        private void RegisterEnterStageInData()
        {
            // 입력한 스테이지에 입장 등록
            GameApp.data.stage.RegisterEnterStage();
        }

        private void RegisterClearStageInData()
        {
            // 입력한 스테이지에 대해서 클리어 등록
            GameApp.data.stage.RegisterClearStage();
        }

        /// <summary>
        /// Used objects are cleared only when the stage TID differs from the stored one.
        /// Re-entering the same stage keeps them, so StageSectionGroup shows those sections as
        /// Completed again.
        /// </summary>
        private void SetupProgressOnStartStage()
        {
            int stageTID = BitConvert.Enum32ToInt(StageName);
            if (GameApp.data.progress.CurrentStageTID != stageTID)
            {
                GameApp.data.progress.ClearUsedObjects();
                GameApp.data.progress.SetCurrentStageTID(stageTID);
            }
        }

        /// <summary>
        /// Runs only when StageName's integer value equals GameDefine.DEFAULT_LAST_STAGE.
        /// </summary>
        private void SetMaxDifficultyInData()
        {
            // 마지막 스테이지 클리어한 경우
            if (GameDefine.DEFAULT_LAST_STAGE == BitConvert.Enum32ToInt(StageName))
            {
                // 난이도 최대치 갱신
                GameApp.data.stage.UpgradeMaxDifficulty();
                // 최대 난이도 갱신 도전과제 반영
                GameApp.data.stage.TryAddDifficultyAchievement();
            }
        }

        /// <summary>
        /// The room's battle type is stored in progress as an integer after the room is set up with
        /// the asset data.
        /// </summary>
        private void SetupRoom()
        {
            if (Room != null)
            {
                Room.Setup(_stageAssetData);
                GameApp.data.progress.BattleType = BitConvert.Enum32ToInt(Room.BattleType);
            }
        }

        private void SetupMonsterSpawners()
        {
            if (MonsterSpawnerManager != null)
            {
                MonsterSpawnerManager.Setup();
            }
        }

        #region Hank

        /// <summary>
        /// The NPC is unlocked and spawned only when its TrySpawn returns true.
        /// </summary>
        private void SpawnHankInStage()
        {
            if (NPCOutside != null)
            {
                if (NPCOutside.TrySpawn())
                {
                    NPCOutside.Unlock();
                    NPCOutside.Spawn();
                }
            }
        }

        #endregion
    }
}
