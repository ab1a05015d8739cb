using UnityEngine;
using ObmeRix.ProCamera;

namespace ObmeRix
{
    /// <summary>
    /// As a struct, assigning it copies every field. Changes made to a copy are never written back
    /// to where it came from.
    /// </summary>
    [System.Serializable]
    public struct StageAssetData
    {
        #region Stage

        public ChapterNames ChapterName;
        public StageNames StageName;

        public StageTypes StageType;

        public StageNames PrevStageName;

        // 문 선택시 == Door A, Door B
        // 그 외(보스 등장, 모임터, 비행기) == None
        public StageNames[] DoorStageNames;

        // 이 스테이지의 Stage Port들입니다.
        // Stage Port는 스테이지에 등장하는 스테이지 이동 포트입니다.
        public StageNames[] PortStageNames;

        public bool IsStageToDoor;
        public bool IsStageToBoss;
        public bool IsStageToMeetingPlace;  // 모임터

        public bool IsStagesToAirCraft;

        public bool IsDoorStageReward;
        public StageRewardTypes RewardType;

        #endregion // Stage

        #region Battle

        // 스테이지에서 전투 설정입니다.
        public bool StopRiskLevelTimer;

        // 지형 등 스테이지 타입에 관계없이 스테이지를 특정 시간 이후 종료시킵니다.
        public bool UseAutoNextSceneTimer;
        public float AutoNextSceneWaitTime;

        // 이벤트 설정
        public BattleTypes BattleType;
        public float BattleDelayTime;
        public float BattleDuration;

        public float WaveInervalTime;

        #endregion // Battle

        #region Camera

        // 카메라 줌인(최소가 1, 높아질수록 줌아웃 수준 증가)
        public float CameraSize;
        public bool UseCameraPlayerFollow;

        // 카메라 오프셋: 카메라 경계와 별도로 동작하며, 경계를 지유하는 동안 오프셋은 카메라 조정이 가능합니다.
        // 경계를 제외한 오프셋으로 적용함.
        public Vector2 CameraOffset;
        public Vector2 CameraSmoothness;

        public bool UseCinematicCameraOffset;
        public Vector2 CinematicOriginCameraOffset;
        public Vector2 CinematicTargetCameraOffset;
        public float CinematicCameraOffsetDuration;

        // 카메라 경계
        public bool UseCameraBoundaries;
        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;
        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;

        #endregion // Camera

        #region HUD

        public bool HideTopHUD;
        public bool HideBottomHUD;
        public bool HideRightHUD;

        #endregion // HUD

        public bool ShowStageName;

        #region Cinematic

        public CinematicInfo.CinematicTypes CinematicType;
        public bool UseStageEnterCinematic;
        public float CinematicDelayTime;
        public float CinematicTweenDuration;
        public float CinematicDuration;
        public float CinematicStartAmount;  // 시네마틱 연출 시작시 어둡기 설정값
        public float CinematicTargetAmount; // 시네마틱 연출 중 어둡기 설정값
        public float CinematicEndAmount;    // 시네마틱 연출 종료시 어둡기 설정값
        public bool CinematicIsLinkedHUD;   // 시네마틱 연출과 함께 HUD 표시
        public HUDCanvas.AppearTypes CinematicHUDAppearType;
        public float CinematicFadeDuration;

        #endregion // Cinematic

        #region Private

        /// <summary>
        /// Linear scan over PortStageNames. The array must be assigned. An empty array gives false.
        /// </summary>
        public bool ContainsPortStage(StageNames stageName)
        {
            for (int i = 0; i < PortStageNames.Length; i++)
            {
                if(PortStageNames[i] == stageName)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion // Private

        #region Public

        // 이 스테이지에서 출력할 스테이지 포트를 임의로 추출합니다.
        public StageNames PickPortStage()
        {
            // An empty list yields StageNames.None. A single port is returned directly without
            // using a random draw.
            if (PortStageNames.Length == 0)
            {
                return StageNames.None;
            }
            else if (PortStageNames.Length == 1)
            {
                return PortStageNames[0];
            }

            // The index must stay below PortStageNames.Length, so RandomEx.Range has to treat the
            // upper bound as exclusive here.
            int idx = RandomEx.Range(0, PortStageNames.Length);
            return PortStageNames[idx];
        }

        #endregion // Public
    }
}
