/*
 * Bundles a stage prefab, its audio clips and a StageAssetData block, and answers questions about
 * the stage from that data. The TID key and the cinematic settings are computed from Data on each
 * read rather than stored, and every Check method only reads Data.StageType or one of its flags.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "StageAsset", menuName = "ObmeRix/Stage/StageAsset", order = 1)]
    public class StageAsset : ScriptableObject
    {
        public GameObject stagePrefab;
        public AudioClip DefaultBGM;
        public AudioClip BattleBGM;
        public AudioClip ResultBGM;
        public AudioClip SceneOpeningSFX;

        [Space]
        public StageAssetData Data;

        /// <summary>
        /// Derived from Data.StageName on each read, so editing the stage name in the inspector
        /// changes the key this asset reports.
        /// </summary>
        public int TID
        {
            get { return Data.StageName.Enum32ToInt(); }
        }

        public ProCamera.CinematicInfo Cinematic
        {
            get
            {
                // Each read starts from EnterStageCinematic and then overwrites its delay,
                // durations, amounts and HUD settings with the values in Data.
                ProCamera.CinematicInfo cinematic = ProCamera.CinematicInfo.EnterStageCinematic();
                cinematic.DelayTime = Data.CinematicDelayTime;
                cinematic.TweenDuration = Data.CinematicTweenDuration;
                cinematic.CinematicDuration = Data.CinematicDuration;
                cinematic.StartAmount = Data.CinematicStartAmount;
                cinematic.TargetAmount = Data.CinematicTargetAmount;
                cinematic.EndAmount = Data.CinematicEndAmount;
                cinematic.IsLinkedHUD = Data.CinematicIsLinkedHUD;
                cinematic.AppearType = Data.CinematicHUDAppearType;
                return cinematic;
            }
        }

        public bool CheckStageType(StageTypes stageType)
        {
            return Data.StageType == stageType;
        }

        /// <summary>
        /// IngameStage, IngameStageBoss and IngameShop count as ingame; CheckIngameBattleStage
        /// below drops IngameShop, so a shop stage is ingame but not a battle stage.
        /// </summary>
        public bool CheckIngameStage()
        {
            if (Data.StageType == StageTypes.IngameStage)
            {
                return true;
            }
            if (Data.StageType == StageTypes.IngameStageBoss)
            {
                return true;
            }
            if (Data.StageType == StageTypes.IngameShop)
            {
                return true;
            }
            return false;
        }

        public bool CheckIngameBattleStage()
        {
            if (Data.StageType == StageTypes.IngameStage)
            {
                return true;
            }
            if (Data.StageType == StageTypes.IngameStageBoss)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only OutgameShop and OutgameWeapon count as outgame; any other stage type outside the
        /// ingame list is neither ingame nor outgame by these checks.
        /// </summary>
        public bool CheckOutgameStage()
        {
            if (Data.StageType == StageTypes.OutgameShop)
            {
                return true;
            }
            if (Data.StageType == StageTypes.OutgameWeapon)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This and the three checks below each return one boolean flag from Data unchanged.
        /// </summary>
        public bool CheckStageToMeetingPlace()
        {
            if (Data.IsStageToMeetingPlace)
            {
                return true;
            }
            return false;
        }

        public bool CheckStagesToAirCraft()
        {
            if (Data.IsStagesToAirCraft)
            {
                return true;
            }
            return false;
        }

        public bool CheckStageToBoss()
        {
            if (Data.IsStageToBoss)
            {
                return true;
            }
            return false;
        }

        public bool CheckStageToDoor()
        {
            if (Data.IsStageToDoor)
            {
                return true;
            }
            return false;
        }
    }
}
