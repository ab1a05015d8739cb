/*
 * Holds the whole save state as one serializable object with one field per game area, plus a
 * version number used to decide whether a loaded save must be migrated. A new save comes from
 * CreateDefault, which builds every section from its own default factory. After deserialization,
 * OnLoaded must run before anything touches the sections, because it replaces any section missing
 * from the file with a default one. RemoveIngameData then resets the run-specific parts of a save,
 * either by replacing whole sections or by asking each section to clear itself, and ends by
 * writing the save through GameApp.
 */
using System;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameData
    {
        /// <summary>
        /// Loaded saves whose version is lower than this value go through the migration steps in
        /// GameDataManager.LoadAndSetup, which then raise their version to this value.
        /// </summary>
        public const int DevVersion = 94; // 해당 버전 이전에 데이터가 있다면 데이터를 갱신합니다.

        /// <summary>
        /// Written by CreateDefault and by the loader's migration; a save that lacks the field
        /// deserializes as 0 and so counts as older than every migration threshold.
        /// </summary>
        public int version;

        public GameDataAbility ability;
        public GameDataAchievements achievements;
        public GameDataAffinity affinity;
        public GameDataTrait trait;
        public GameDataCharacter character;
        public GameDataCore core;
        public GameDataCooking cooking;
        public GameDataCurrency currency;
        public GameDataDice dice;
        public GameDataDrone drone;
        public GameDataDroneWeapon droneWeapon;
        public GameDataGear gear;
        public GameDataSetting setting;
        public GameDataStage stage;
        public GameDataStageReward stageReward;
        public GameDataStatistics statistics;
        public GameDataTutorial tutorial;
        public GameDataVital vital;
        public GameDataWeapon weapon;
        public GameDataEnhance enhance;

        //! Ingame
        public GameDataInput input;
        /// <summary>
        /// Unlike the sections above, input is refilled by OnLoaded but is not touched by
        /// RemoveIngameData.
        /// </summary>
        public GameDataProgress progress;
        public GameDataResult result;
        public GameDataResurrection resurrection;

        /// <summary>
        /// 세이브 데이터에서 인게임 데이터를 제거합니다.
        /// </summary>
        public void RemoveIngameData()
        {
            // Every field is dereferenced here, so this must run only after OnLoaded or
            // CreateDefault has filled the sections. Ability, achievements, affinity, trait,
            // setting, tutorial and input are left as they are.
            character.RemoveIngameData();
            core.RemoveIngameData();
            // Cooking, dice and droneWeapon are swapped for fresh default objects instead of being
            // cleared in place, so any outside reference to the old objects no longer reaches the
            // save.
            cooking = GameDataCooking.CreateDefault();
            gear.RemoveIngameData();
            dice = GameDataDice.CreateDefault();
            drone.RemoveIngameData();
            droneWeapon = GameDataDroneWeapon.CreateDefault();
            vital.RemoveIngameData();
            stage.RemoveIngameData();
            stageReward.RemoveIngameData();
            weapon.RemoveIngameData();
            enhance.RemoveIngameData();
            currency.RemoveIngameData();
            statistics.RemoveIngameData();
            result.RemoveIngameData();
            progress.RemoveIngameData();
            resurrection.RemoveIngameData();
            GamePrefs.RemoveIngameData();
            // Saving comes last so that the written file already holds every reset above.
            GameApp.SaveGameData();
        }

        /// <summary>
        /// A save written before a section existed has no value for it, and the deserializer leaves
        /// that field null. Each check below supplies a default so that later code can read every
        /// section without null checks. Sections that are present are kept unchanged.
        /// </summary>
        public void OnLoaded()
        {
            if (achievements == null)
            {
                achievements = GameDataAchievements.CreateDefault();
            }

            if (ability == null)
            {
                ability = GameDataAbility.CreateDefault();
            }

            if (affinity == null)
            {
                affinity = GameDataAffinity.CreateDefault();
            }

            if (trait == null)
            {
                trait = GameDataTrait.CreateDefault();
            }

            if (character == null)
            {
                character = GameDataCharacter.CreateDefault();
            }

            if (core == null)
            {
                core = GameDataCore.CreateDefault();
            }

            if (cooking == null)
            {
                cooking = GameDataCooking.CreateDefault();
            }

            if (currency == null)
            {
                currency = GameDataCurrency.CreateDefault();
            }

            if (dice == null)
            {
                dice = GameDataDice.CreateDefault();
            }

            if (drone == null)
            {
                drone = GameDataDrone.CreateDefault();
            }

            if (droneWeapon == null)
            {
                droneWeapon = GameDataDroneWeapon.CreateDefault();
            }

            if (gear == null)
            {
                gear = GameDataGear.CreateDefault();
            }

            if (setting == null)
            {
                setting = GameDataSetting.CreateDefault();
            }

            if (stage == null)
            {
                stage = GameDataStage.CreateDefault();
            }

            if (stageReward == null)
            {
                // This is the only section filled with a parameterless constructor rather than its
                // CreateDefault factory.
                stageReward = new GameDataStageReward();
            }

            if (statistics == null)
            {
                statistics = GameDataStatistics.CreateDefault();
            }

            if (tutorial == null)
            {
                tutorial = GameDataTutorial.CreateDefault();
            }

            if (vital == null)
            {
                vital = GameDataVital.CreateDefault();
            }

            if (weapon == null)
            {
                weapon = GameDataWeapon.CreateDefault();
            }

            if (enhance == null)
            {
                enhance = GameDataEnhance.CreateDefault();
            }

            if (input == null)
            {
                input = GameDataInput.CreateDefault();
            }

            if (progress == null)
            {
                progress = GameDataProgress.CreateDefault();
            }

            if (result == null)
            {
                result = GameDataResult.CreateDefault();
            }

            if (resurrection == null)
            {
                resurrection = GameDataResurrection.CreateDefault();
            }
        }

        /// <summary>
        /// Starts a new save at the current DevVersion, so LoadAndSetup does not migrate it when it
        /// is loaded again.
        /// </summary>
        public static GameData CreateDefault()
        {
            var gameData = new GameData
            {
                version = DevVersion,
                character = GameDataCharacter.CreateDefault(),
                ability = GameDataAbility.CreateDefault(),
                affinity = GameDataAffinity.CreateDefault(),
                achievements = GameDataAchievements.CreateDefault(),
                trait = GameDataTrait.CreateDefault(),
                core = GameDataCore.CreateDefault(),
                cooking = GameDataCooking.CreateDefault(),
                currency = GameDataCurrency.CreateDefault(),
                dice = GameDataDice.CreateDefault(),
                drone = GameDataDrone.CreateDefault(),
                droneWeapon = GameDataDroneWeapon.CreateDefault(),
                gear = GameDataGear.CreateDefault(),
                setting = GameDataSetting.CreateDefault(),
                stage = GameDataStage.CreateDefault(),
                stageReward = GameDataStageReward.CreateDefault(),
                statistics = GameDataStatistics.CreateDefault(),
                tutorial = GameDataTutorial.CreateDefault(),
                vital = GameDataVital.CreateDefault(),
                weapon = GameDataWeapon.CreateDefault(),
                enhance = GameDataEnhance.CreateDefault(),
                input = GameDataInput.CreateDefault(),
                progress = GameDataProgress.CreateDefault(),
                result = GameDataResult.CreateDefault(),
                resurrection = GameDataResurrection.CreateDefault()
            };

            return gameData;
        }
    }
} // namespace ObmeRix.Data.Game
