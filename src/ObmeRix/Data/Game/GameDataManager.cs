/*
 * Owns the live GameData and moves it to and from disk. Saving serializes the data to indented
 * JSON, encrypts it with AES, and writes it to a numbered file under persistentDataPath. A write
 * is skipped when the JSON matches the last text written. Loading decrypts with the symmetric key
 * and falls back to the device-derived key, then deserializes, fills missing sections, and runs
 * version-gated migrations before raising the version. Save() writes slot 0 every time, and after
 * a set number of successful writes also writes slot 1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    public class GameDataManager
    {
        /// <summary>
        /// The number of slots DeleteLocalSaveFile clears: indices 0 through 2.
        /// </summary>
        private const int GAME_DATA_COUNT = 3;
        /// <summary>
        /// The number of successful writes after which Save() also writes slot 1.
        /// </summary>
        private const int GAME_DATA_SAVE_INTERVAL_COUNT = 3;

        public GameData Data = new GameData();

        /// <summary>
        /// The plain JSON from the last successful write, compared before encrypting so that
        /// unchanged data is not written again.
        /// </summary>
        private string m_storedChunk;
        private string m_publicKey;
        private string m_symmetricKey;
        private int m_saveCount;

        private JsonSerializerSettings m_serializeSettings;
        private JsonSerializerSettings m_deserializeSettings;

        public GameDataManager()
        {
            m_saveCount = 0;
            m_serializeSettings = new JsonSerializerSettings() { ContractResolver = new OrderedContractResolver() };
            m_deserializeSettings = new JsonSerializerSettings() { ContractResolver = new PrivateSetterContractResolver() };

            // Both keys are derived once, at construction, by encrypting an identifier. Decrypt
            // tries the symmetric key first and then this device-based key, while every save is
            // encrypted with the symmetric key.
            m_publicKey = AES.Encrypt(XGameApp.DeviceUniqueIdentifier, "pub");
            m_symmetricKey = AES.Encrypt(XGameApp.GameSymmetricIdentifier, "pub");

            // Until LoadAndSetup succeeds, Data holds a fresh default save.
            Data = GameData.CreateDefault();
        }

        private static string GetPrevSaveFilePath(int index)
        {
            // The file number is index + 1, so index 0 maps to a file ending in 1.dat under
            // temporaryCachePath.
            return string.Format("{0}{1}{2}.dat", Application.temporaryCachePath, "/Blade Assault", index + 1);
        }

        public static string GetSaveFilePath(int index)
        {
            return string.Format("{0}{1}{2}.dat", Application.persistentDataPath, "/Blade Assault", index + 1);
        }

        public static string GetSaveJsonFilePath(int index)
        {
            return string.Format("{0}{1}{2}.json", Application.persistentDataPath, "/Blade Assault", index + 1);
        }

        /// <summary>
        /// Data starts non-null in the constructor and is replaced only by a successfully loaded
        /// save, so this is false only if a caller sets it to null.
        /// </summary>
        public bool CheckExistGameData()
        {
            return Data != null;
        }

        public bool LoadAndSetup(string saveFilePath)
        {
            GameData loadData = LoadGameData(saveFilePath);
            if (loadData != null)
            {
                Data = loadData;
                // OnLoaded must run before the migrations, because they dereference sections such
                // as input, character, stage and statistics.
                Data.OnLoaded();

                // 각 버전에 맞는 예외처리 작업을 합니다.
                ResetInputData();
                // These checks read the version loaded from the file before it is raised below. A
                // version-92 save, for example, keeps its input, has its level re-initialized, and
                // has its difficulty and clear times reset. RefreshDifficulty runs on every load.
                ResetCharacterLevel();
                ResetDifficulty();
                RefreshDifficulty();

                // For an older save, the run data is cleared and saved, and all PlayerPrefs are
                // deleted. After that, the version matches DevVersion and the next load skips all
                // of this.
                if (Data.version < GameData.DevVersion)
                {
                    Data.version = GameData.DevVersion;
                    Data.RemoveIngameData(); // 예외 처리 : 인게임 데이터를 정리합니다.
                    PlayerPrefs.DeleteAll(); // 예외 처리 : PlayerPrefs 정리
                }

                return true;
            }

            return false;
        }

        public string Save()
        {
            string result = Save(0);
            // Slot 1 is written only when slot 0 was written, and only once the counter has
            // reached the interval. The counter is reset afterwards whatever Save(1) returns. For
            // example, the third changed save also writes slot 1.
            if (!string.IsNullOrEmpty(result) && m_saveCount >= GAME_DATA_SAVE_INTERVAL_COUNT)
            {
                Save(1);
                m_saveCount = 0;
            }

            return result;
        }

        /// <summary>
        /// Returns the JSON that was written, or null when serialization failed, the data was
        /// unchanged, or the write failed.
        /// </summary>
        public string Save(int index)
        {
            string chunk = null;
            if (Data != null)
            {
                // The save time is stamped before serializing, so it is recorded in Data even when
                // the write is later skipped.
                Data.statistics.RegisterSaveTime();
                chunk = SerializeObject(Data);
            }

            if (string.IsNullOrEmpty(chunk))
            {
                return null;
            }
            else
            {
                // Identical JSON is not written again, and the counter is not advanced.
                if (m_storedChunk == chunk)
                {
                    return null;
                }
            }

            string saveFilePath = GameDataManager.GetSaveFilePath(index);
            // If Encrypt fails it returns null, which is what Write then receives.
            string chunkAES = Encrypt(chunk);
            if (Write(saveFilePath, chunkAES))
            {
                // The stored chunk and the counter are updated only after a successful write, so a
                // failed write is attempted again on the next save.
                m_storedChunk = chunk;
                m_saveCount++;
                return chunk;
            }

            return null;
        }

        /// <summary>
        /// 개발용 로컬 저장 파일 입니다. 암호화를 하지 않은 text 파일입니다.
        /// </summary>
        private string DevSave(int index)
        {
            string chunk = null;
            if (Data != null)
            {
                Data.statistics.RegisterSaveTime();
                chunk = SerializeObject(Data);
            }

            if (string.IsNullOrEmpty(chunk))
            {
                return null;
            }
            else
            {
                if (m_storedChunk == chunk)
                {
                    return null;
                }
            }

            string saveFilePath = GameDataManager.GetSaveJsonFilePath(index);
            if (Write(saveFilePath, chunk))
            {
                m_storedChunk = chunk;
                m_saveCount++;
                return chunk;
            }

            return null;
        }

        private GameData LoadGameData(string saveFilePath)
        {
            // A missing file returns null without logging, and LoadAndSetup then leaves the
            // default data in place.
            if (!File.Exists(saveFilePath))
            {
                return null;
            }

            string json;
            string chunkAES = File.ReadAllText(saveFilePath);
            // A file that decrypts with either key is accepted. Because Save always encrypts with
            // the symmetric key, a file that only opened with the device key is rewritten under
            // the symmetric key on its next save.
            json = Decrypt(chunkAES);

            if (!string.IsNullOrEmpty(json))
            {
                GameData gameData = Deserialize(json);
                if (gameData != null)
                {
                    return gameData;
                }
            }

            // Reached when decryption or deserialization produced nothing usable. The caller keeps
            // the default data.
            Debug.LogErrorFormat("세이브 파일을 불러오지 못했습니다. 새로운 세이브 파일을 생성합니다. Path: {0}", saveFilePath);

            return null;
        }

        /// <summary>
        /// IO errors are logged and turned into a false result instead of being thrown.
        /// </summary>
        private bool Write(string saveFilePath, string chunkAES)
        {
            try
            {
                File.WriteAllText(saveFilePath, chunkAES);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            return false;
        }

        private string SerializeObject(GameData gameData)
        {
            try
            {
                return JsonConvert.SerializeObject(gameData, Formatting.Indented, m_serializeSettings);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            return null;
        }

        private string Encrypt(string chunk)
        {
            try
            {
                return AES.Encrypt(chunk, m_symmetricKey);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Each key failure is logged separately, so a file that opens only with the second key
        /// still logs one error. Null means neither key worked.
        /// </summary>
        private string Decrypt(string chunkAES)
        {
            try
            {
                return AES.Decrypt(chunkAES, m_symmetricKey);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            try
            {
                return AES.Decrypt(chunkAES, m_publicKey);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Parse errors are logged along with the full JSON text, and null is returned.
        /// </summary>
        private GameData Deserialize(string chunk)
        {
            try
            {
                if (!string.IsNullOrEmpty(chunk))
                {
                    GameData gameData = JsonConvert.DeserializeObject<GameData>(chunk, m_deserializeSettings);
                    return gameData;
                }

                Debug.LogError("게임 데이터의 chunk가 null이어서 Deserialize를 할 수 없습니다.");
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                Debug.LogError(chunk);
            }

            return null;
        }

        /// <summary>
        /// Input settings from saves older than version 92 are replaced with defaults.
        /// </summary>
        private void ResetInputData()
        {
            if (Data.version < 92)
            {
                Data.input = GameDataInput.CreateDefault();
            }
        }

        private void ResetCharacterLevel()
        {
            if (Data.version < 93)
            {
                Data.character.InitializeLevel();
            }
        }

        private void ResetDifficulty()
        {
            if (Data.version < 94)
            {
                Data.stage.ResetDifficulty();
                Data.statistics.ClearGameClearTimes();
            }
        }

        /// <summary>
        /// Runs on every load, regardless of version.
        /// </summary>
        private void RefreshDifficulty()
        {
            Data.stage.RefreshDifficulty();
        }

        /// <summary>
        /// Removes only the .json files for indices 0 through 2. The encrypted .dat saves are left
        /// alone.
        /// </summary>
        public void DeleteLocalSaveFile()
        {
            for (int i = 0; i < GAME_DATA_COUNT; i++)
            {
                string saveFilePath = GetSaveJsonFilePath(i);
                if (File.Exists(saveFilePath))
                {
                    File.Delete(saveFilePath);
                }
            }
        }
    }
} // namespace ObmeRix.Data.Game
