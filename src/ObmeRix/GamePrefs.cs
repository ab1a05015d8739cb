/*
 * Wraps PlayerPrefs so that null or empty keys are ignored by setters and answered with defaults
 * by getters. Booleans are stored as the integers 1 and 0. A separate in-memory list records keys
 * that hold in-game data. RemoveIngameData deletes every key on that list from PlayerPrefs, so
 * keys must be registered with AddLocalKey to be cleared with it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ObmeRix
{
    public static class GamePrefs
    {
        /// <summary>
        /// Names of keys to wipe in RemoveIngameData. It lives only in memory and never holds
        /// duplicates.
        /// </summary>
        private static List<string> _inGameKeys = new List<string>();

        public static bool HasKey(string key)
        {
            return (!string.IsNullOrEmpty(key)) && PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// A missing key reads as false, and so does any stored integer other than 1.
        /// </summary>
        public static bool GetBool(string key)
        {
            return HasKey(key) && PlayerPrefs.GetInt(key) == 1;
        }

        /// <summary>
        /// A null, empty or missing key returns defaultValue. GetFloat and GetString below return 0
        /// and null in the same cases.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            if ((!string.IsNullOrEmpty(key)) && PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetInt(key);
            }
            return defaultValue;
        }

        public static float GetFloat(string key)
        {
            if ((!string.IsNullOrEmpty(key)) && PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetFloat(key);
            }
            return 0;
        }

        public static string GetString(string key)
        {
            if ((!string.IsNullOrEmpty(key)) && PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetString(key);
            }
            return null;
        }

        /// <summary>
        /// The setters drop null or empty keys silently, without writing or logging.
        /// </summary>
        public static void SetBool(string key, bool value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (value)
                {
                    PlayerPrefs.SetInt(key, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(key, 0);
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                PlayerPrefs.SetInt(key, value);
            }
        }

        public static void SetFloat(string key, float value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                PlayerPrefs.SetFloat(key, value);
            }
        }

        public static void SetString(string key, string value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                PlayerPrefs.SetString(key, value);
            }
        }

        public static void Delete(string key)
        {
            if ((!string.IsNullOrEmpty(key)) && PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
            }
        }

        /// <summary>
        /// Only records the key name; it writes no value to PlayerPrefs. Adding a key that is
        /// already listed has no effect.
        /// </summary>
        public static void AddLocalKey(string key)
        {
            if (!_inGameKeys.Contains(key))
            {
                _inGameKeys.Add(key);
            }
        }

        public static void RemoveLocalKey(string key)
        {
            if (_inGameKeys.Contains(key))
            {
                _inGameKeys.Remove(key);
            }
        }

        /// <summary>
        /// Delete skips keys that were never written, so registering a key ahead of time is
        /// harmless. The list is emptied afterwards, so each key is deleted only once.
        /// </summary>
        public static void RemoveIngameData()
        {
            for (int i = 0; i < _inGameKeys.Count; ++i)
            {
                Delete(_inGameKeys[i]);
            }
            _inGameKeys.Clear();
        }
    }
}
