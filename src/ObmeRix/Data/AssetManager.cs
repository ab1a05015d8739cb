/*
 * Keeps the game's data assets in static fields, filled by Load or DevLoad and read through static
 * getters. PathManager supplies the paths, and each path goes to the Load* methods in a fixed
 * order. Each loader checks the path for its keyword, loads the asset through Resources.Load, and
 * then either stores it and returns true or returns false so the next loader gets the path. Assets
 * that exist once sit in single fields, where the last load wins. Keyed assets go into
 * dictionaries by TID, where the first one wins. Nothing is cleared between loads, so this state
 * lasts for the whole run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data
{
    public class AssetManager
    {
        /// <summary>
        /// Single assets: each later load of the same kind replaces the earlier one, with no
        /// warning.
        /// </summary>
        private static PrefabAsset Prefab;
        private static AudioAsset Audio;
        private static DesignatedStageAsset DesignatedStage;
        private static LogSettingAsset LogSetting;

        /// <summary>
        /// Keyed by each asset's own TID. A second asset whose TID is already present is not added,
        /// and its loader returns false.
        /// </summary>
        private static Dictionary<int, HitmarkAsset> Hitmarks = new Dictionary<int, HitmarkAsset>();
        private static Dictionary<int, BuffStateAsset> BuffStates = new Dictionary<int, BuffStateAsset>();
        private static Dictionary<int, BlinkAsset> Blinks = new Dictionary<int, BlinkAsset>();
        private static Dictionary<int, ChapterAsset> Chapters = new Dictionary<int, ChapterAsset>();
        private static Dictionary<int, StageAsset> Stages = new Dictionary<int, StageAsset>();

        /// <summary>
        /// Keyed by FontAsset.TID, but GetFontAsset looks it up with a GameLanguages value
        /// converted to int, so a font's TID must equal its language's enum number.
        /// </summary>
        private static Dictionary<int, FontAsset> Fonts = new Dictionary<int, FontAsset>();

        private static CookingAsset Cooking;
        private static DiceAsset Dice;

        /// <summary>
        /// 에셋을 초기화 한다.
        /// </summary>
        public static void DevLoad()
        {
            int loadCount = 0;
            string[] paths = PathManager.FindAllAssetPath();

            // The first loader that returns true ends the chain for that path, so order matters. A
            // Stage path passes nine earlier checks before LoadStage sees it. A path that matches
            // a keyword but holds another asset type, or repeats a known TID, falls through to the
            // later loaders.
            for (int i = 0; i < paths.Length; i++)
            {
                DisplayProgressBar(paths[i], i, paths.Length);

                if (LoadDesignatedStage(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadPrefab(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadAudio(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadLogSetting(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadCooking(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadDice(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadFont(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadBlink(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadChapters(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadStage(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadBuff(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadHitmark(paths[i]))
                {
                    loadCount += 1;
                }
                else
                {
                    // Reached when no loader accepted the path: no keyword matched, every matching
                    // load returned null, or a keyed asset's TID was already registered.
                    Log.Error("Failed to load asset. {0}", paths[i]);
                }
            }

            ClearProgressBar();
        }

        /// <summary>
        /// 에셋을 초기화 한다.
        /// </summary>
        public static void Load()
        {
            int loadCount = 0;
            string[] paths = PathManager.FindAllAssetPath();

            // Uses the same loader chain and order as DevLoad, but with no progress calls and no
            // log for paths that no loader accepted.
            for (int i = 0; i < paths.Length; i++)
            {
                if (LoadDesignatedStage(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadPrefab(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadAudio(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadLogSetting(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadCooking(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadDice(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadFont(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadBlink(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadChapters(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadStage(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadBuff(paths[i]))
                {
                    loadCount += 1;
                }
                else if (LoadHitmark(paths[i]))
                {
                    loadCount += 1;
                }
            }
        }

        /// <summary>
        /// 로드가 되어 있다면 true
        /// </summary>
        public static bool CheckLoaded()
        {
            // Returns true as soon as any one field or dictionary holds something, so true does
            // not mean every kind was loaded. Cooking and Dice are not among the checks.
            if (Prefab != null)
            {
                return true;
            }

            if (Audio != null)
            {
                return true;
            }

            if (DesignatedStage != null)
            {
                return true;
            }

            if (LogSetting != null)
            {
                return true;
            }

            if (Hitmarks.Count > 0)
            {
                return true;
            }

            if (BuffStates.Count > 0)
            {
                return true;
            }

            if (Blinks.Count > 0)
            {
                return true;
            }

            if (Chapters.Count > 0)
            {
                return true;
            }

            if (Stages.Count > 0)
            {
                return true;
            }

            if (Fonts.Count > 0)
            {
                return true;
            }

            return false;
        }

        private static void DisplayProgressBar(string fileName, int index, int length)
        {
        }

        private static void ClearProgressBar()
        {
        }

        //============
        // 히트마크
        //============

        private static bool LoadHitmark(string filePath)
        {
            // Plain case-sensitive substring test on the whole path, so the keyword in a folder
            // name also qualifies.
            if (!filePath.Contains("Hitmark"))
            {
                return false;
            }

            // Resources.Load gives null when nothing of type HitmarkAsset is at the path. This
            // loader is last in the chain, so such a path ends up in DevLoad's error branch.
            var hitmark = Resources.Load<HitmarkAsset>(filePath);
            if (hitmark == null)
            {
                return false;
            }

            // A repeated TID keeps the first asset and returns false.
            if (!Hitmarks.ContainsKey(hitmark.TID))
            {
                Hitmarks.Add(hitmark.TID, hitmark);
                return true;
            }

            return false;
        }

        public static bool ContainsKeyHitmark(int hitmarkTID)
        {
            return Hitmarks.ContainsKey(hitmarkTID);
        }

        /// <summary>
        /// Converts the enum to its int TID with Enum32ToInt and defers to the int overload.
        /// </summary>
        public static bool ContainsKeyHitmark(HitmarkNames hitmarkName)
        {
            int hitmarkTID = hitmarkName.Enum32ToInt();
            return ContainsKeyHitmark(hitmarkTID);
        }

        /// <summary>
        /// Hands out the live dictionary itself, so a caller that adds or removes entries changes
        /// what every later lookup sees.
        /// </summary>
        public static Dictionary<int, HitmarkAsset> GetAllHitmarks()
        {
            return Hitmarks;
        }

        /// <summary>
        /// Never returns null. An empty dictionary or an unknown TID each log an error and yield a
        /// new default HitmarkAssetData, so a miss cannot be detected by a null check.
        /// </summary>
        public static HitmarkAssetData FindHitmarkData(int hitmarkTID)
        {
            if (Hitmarks == null || Hitmarks.Count == 0)
            {
                Log.Error("모든 히트마크 에셋을 읽어오지 못했습니다.");
                return new HitmarkAssetData();
            }

            if (Hitmarks.ContainsKey(hitmarkTID))
            {
                // Returns the stored asset's Data as is; no Clone call is made here.
                return Hitmarks[hitmarkTID].Data;
            }
            // The TID is turned back into a HitmarkNames value only to print a readable name in
            // the log.
            Log.Error("히트마크 에셋 데이터를 읽어오지 못했습니다. {0}",
                hitmarkTID.IntToEnum32<HitmarkNames>().ToLogString());
            return new HitmarkAssetData();
        }

        /// <summary>
        /// Converts the enum to its TID and returns whatever FindHitmarkData returns for it.
        /// </summary>
        public static HitmarkAssetData FindHitmarkDataClone(HitmarkNames hitmarkName)
        {
            int hitmarkTID = hitmarkName.Enum32ToInt();
            return FindHitmarkData(hitmarkTID);
        }

        /// <summary>
        /// Returns the stored HitmarkAsset. If none are loaded or the name is unknown, it logs an
        /// error and returns a newly created HitmarkAsset instead.
        /// </summary>
        public static HitmarkAsset FindHitmarkClone(HitmarkNames hitmarkName)
        {
            if (Hitmarks == null || Hitmarks.Count == 0)
            {
                Log.Error("모든 히트마크 에셋을 읽어오지 못했습니다.");
                return new HitmarkAsset();
            }

            int hitmarkTID = hitmarkName.Enum32ToInt();
            if (Hitmarks.ContainsKey(hitmarkTID))
            {
                return Hitmarks[hitmarkTID];
            }

            Log.Error("히트마크 에셋을 읽어오지 못했습니다. {0}",
                hitmarkTID.IntToEnum32<HitmarkNames>().ToLogString());

            return new HitmarkAsset();
        }

        //==========
        // 버프
        //==========

        private static bool LoadBuff(string filePath)
        {
            if (!filePath.Contains("Buff"))
            {
                return false;
            }

            var unit = Resources.Load<BuffStateAsset>(filePath);
            if (unit == null)
            {
                return false;
            }

            // Runs before the duplicate check, so it is applied even when the TID is already
            // registered and the method returns false.
            unit.RefreshStateName();

            if (!BuffStates.ContainsKey(unit.TID))
            {
                BuffStates.Add(unit.TID, unit);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the stored asset's State, or null with no log when the TID is unknown.
        /// </summary>
        public static BuffState GetBuffStateClone(int buffTID)
        {
            if (BuffStates.ContainsKey(buffTID))
            {
                return BuffStates[buffTID].State;
            }
            return null;
        }

        //==========
        // 스테이지
        //==========

        private static bool LoadDesignatedStage(string filePath)
        {
            // This loader is first in the chain, so a path containing both "Designated" and
            // "Stage" is claimed here and never reaches LoadStage.
            if (!filePath.Contains("Designated"))
            {
                return false;
            }

            var asset = Resources.Load<DesignatedStageAsset>(filePath);
            if (asset != null)
            {
                DesignatedStage = asset;
                return true;
            }

            return false;
        }

        private static bool LoadChapters(string filePath)
        {
            // Matches "Chapters" including the s, so a path that contains only "Chapter" is not
            // taken here.
            if (!filePath.Contains("Chapters"))
            {
                return false;
            }

            var asset = Resources.Load<ChapterAsset>(filePath);
            if (asset != null)
            {
                if (!Chapters.ContainsKey(asset.TID))
                {
                    Chapters.Add(asset.TID, asset);
                    return true;
                }
            }

            return false;
        }

        private static bool LoadStage(string filePath)
        {
            // Any path containing "Stage" that earlier loaders passed on lands here. If it is not
            // a StageAsset, it returns false and continues to LoadBuff and LoadHitmark.
            if (!filePath.Contains("Stage"))
            {
                return false;
            }

            var asset = Resources.Load<StageAsset>(filePath);
            if (asset != null)
            {
                if (!Stages.ContainsKey(asset.TID))
                {
                    Stages.Add(asset.TID, asset);
                    return true;
                }
            }

            return false;
        }

        private static bool LoadBlink(string filePath)
        {
            if (!filePath.Contains("Blink"))
            {
                return false;
            }

            var blinkAsset = Resources.Load<BlinkAsset>(filePath);
            if (blinkAsset != null)
            {
                if (!Blinks.ContainsKey(blinkAsset.TID))
                {
                    Blinks.Add(blinkAsset.TID, blinkAsset);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 현재 지정된 테스트 스테이지 에셋
        /// </summary>
        public static DesignatedStageAsset GetDesignatedStageAsset()
        {
            return DesignatedStage;
        }

        public static ChapterAsset GetChapterAsset(ChapterNames chapterName)
        {
            int chapterTID = chapterName.Enum32ToInt();
            return GetChapterAsset(chapterTID);
        }

        /// <summary>
        /// Returns null with no log when the TID is unknown.
        /// </summary>
        public static ChapterAsset GetChapterAsset(int chapterTID)
        {
            if (Chapters.ContainsKey(chapterTID))
            {
                return Chapters[chapterTID];
            }
            return null;
        }

        /// <summary>
        /// 해당 스테이지 에셋을 찾을 수 없다면 Null 반환
        /// </summary>
        public static StageAsset GetStageAsset(int stageTID)
        {
            if (Stages.ContainsKey(stageTID))
            {
                return Stages[stageTID];
            }
            return null;
        }

        public static StageAsset GetStageAsset(StageNames stageName)
        {
            int stageTID = stageName.Enum32ToInt();
            return GetStageAsset(stageTID);
        }

        /// <summary>
        /// 현재 스테이지 에셋을 가져옵니다.
        /// </summary>
        public static StageAsset GetCurrentStageAsset()
        {
            // Reads the current TID from GameApp.data.stage, so that data must exist before this
            // call. Returns null when no StageAsset has that TID.
            int stageTID = GameApp.data.stage.CurrentStageTID;
            return GetStageAsset(stageTID);
        }

        //==========
        // 폰트
        //==========

        private static bool LoadFont(string filePath)
        {
            if (!filePath.Contains("Font"))
            {
                return false;
            }

            var fontAsset = Resources.Load<FontAsset>(filePath);
            if (fontAsset != null)
            {
                if (!Fonts.ContainsKey(fontAsset.TID))
                {
                    Fonts.Add(fontAsset.TID, fontAsset);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logs an error and returns null when no font was registered under this language's number.
        /// </summary>
        public static FontAsset GetFontAsset(GameLanguages language)
        {
            int languageTID = language.Enum32ToInt();
            if (Fonts.ContainsKey(languageTID))
            {
                return Fonts[languageTID];
            }
            else
            {
                Log.Error("폰트를 찾을 수 없습니다. 폰트 에셋을 불러오지 못했습니다. {0}", language);
            }
            return null;
        }

        /// <summary>
        /// 블링크 에셋 TID로 에셋을 가져옴.
        /// </summary>
        public static BlinkAsset GetBlinkAsset(int blinkTID)
        {
            // Returns null with no log on a miss.
            if (Blinks.ContainsKey(blinkTID))
            {
                return Blinks[blinkTID];
            }
            return null;
        }

        public static BlinkAsset GetBlinkAsset(BlinkNames blinkName)
        {
            int blinkTID = blinkName.Enum32ToInt();
            return GetBlinkAsset(blinkTID);
        }

        //==========
        // 프리팹
        //==========

        private static bool LoadPrefab(string filePath)
        {
            if (!filePath.Contains("Prefab"))
            {
                return false;
            }

            var asset = Resources.Load<PrefabAsset>(filePath);
            if (asset != null)
            {
                Prefab = asset;
                // Setup runs on every successful prefab load, so a replacing asset is prepared
                // before GetPrefab or ContainsPrefab query it.
                Prefab.Setup();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 프리팹을 찾을 수 없다면 Null 반환
        /// </summary>
        public static GameObject GetPrefab(string prefabName)
        {
            // A null or empty name returns null without logging; only a missing prefab asset is
            // logged.
            if (string.IsNullOrEmpty(prefabName))
            {
                return null;
            }

            if (Prefab == null)
            {
                Log.Error("프리펩 에셋을 찾을 수 없습니다. 프리펩 에셋을 불러오지 못했습니다.");
                return null;
            }

            return Prefab.Find(prefabName);
        }

        /// <summary>
        /// Uses the same guards as GetPrefab, returning false where GetPrefab returns null.
        /// </summary>
        public static bool ContainsPrefab(string prefabName)
        {
            if (string.IsNullOrEmpty(prefabName))
            {
                return false;
            }

            if (Prefab == null)
            {
                Log.Error("프리펩 에셋을 찾을 수 없습니다. 프리펩 에셋을 불러오지 못했습니다.");
                return false;
            }

            return Prefab.Contains(prefabName);
        }

        //==========
        // 오디오
        //==========

        private static bool LoadAudio(string filePath)
        {
            if (!filePath.Contains("Audio"))
            {
                return false;
            }

            var asset = Resources.Load<AudioAsset>(filePath);
            if (asset != null)
            {
                Audio = asset;
                // Builds the AudioAsset's name index. AudioAsset.Find reads that index, so
                // GetAudio depends on this call having run.
                Audio.Load();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null on either failure: no audio asset loaded, which is logged here, or an
        /// unknown clip name, which AudioAsset.Find logs.
        /// </summary>
        public static AudioAssetData GetAudio(string AudioName)
        {
            if (Audio == null)
            {
                Log.Error("오디오를 찾을 수 없습니다. 오디오 에셋을 불러오지 못했습니다.");
                return null;
            }

            return Audio.Find(AudioName);
        }

        public static void InitializeAudio()
        {
        }

        //==========
        // 로그 세팅
        //==========

        private static bool LoadLogSetting(string filePath)
        {
            // Shortest keyword in the chain. Any remaining path containing "Log" is tried as a
            // LogSettingAsset, and if it is not one it moves on to the later loaders.
            if (!filePath.Contains("Log"))
            {
                return false;
            }

            var logSetting = Resources.Load<LogSettingAsset>(filePath);
            if (logSetting != null)
            {
                LogSetting = logSetting;
                return true;
            }

            return false;
        }

        public static LogSettingAsset GetLogSettingAsset()
        {
            return LogSetting;
        }

        /// <summary>
        /// 지정한 로그 정보 유형이 표시 중인 상태인지 확인
        /// </summary>
        /// <param name="infoType"></param>
        /// <returns></returns>
        public static bool CheckLogOn(LogTags infoType)
        {
            // With no LogSetting loaded, every tag reads as off.
            return LogSetting != null && LogSetting.Find(infoType);
        }

        //==========
        // 요리
        //==========

        private static bool LoadCooking(string filePath)
        {
            if (!filePath.Contains("Cooking"))
            {
                return false;
            }

            var data = Resources.Load<CookingAsset>(filePath);
            if (data != null)
            {
                Cooking = data;
                return true;
            }

            return false;
        }

        public static CookingAssetData GetCookingAssetDataClone()
        {
            if (Cooking != null)
            {
                // Returns the result of Data.Clone() rather than the stored Data object. With no
                // asset loaded, a new default CookingAssetData is returned.
                return Cooking.Data.Clone();
            }
            return new CookingAssetData();
        }

        //=========
        // 주사위
        //=========

        private static bool LoadDice(string filePath)
        {
            if (!filePath.Contains("Dice"))
            {
                return false;
            }

            var data = Resources.Load<DiceAsset>(filePath);
            if (data != null)
            {
                Dice = data;
                return true;
            }

            return false;
        }

        public static DiceAssetData GetDiceAssetDataClone()
        {
            if (Dice != null)
            {
                // Follows the same pattern as cooking: Data.Clone() when loaded, otherwise a new
                // default DiceAssetData.
                return Dice.Data.Clone();
            }
            return new DiceAssetData();
        }
    }
}
