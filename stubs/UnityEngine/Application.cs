// Stands in for Unity's UnityEngine.Application.
//   persistentDataPath   the env var OBMERIX_DATA_PATH, else <working dir>/save (created when asked for)
//   temporaryCachePath   <persistentDataPath>/cache (created when asked for)
//   version              the env var OBMERIX_VERSION, else "1.0.0"
//   systemLanguage       the env var OBMERIX_LANGUAGE (a SystemLanguage name), else English
//   Quit()               sets EngineLoop.QuitRequested, which the host reads
//   OpenURL(url)         logs the address
//   logMessageReceived   raised by every Debug.Log* call
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
        Hungarian = 18
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static int s_TargetFrameRate = -1;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("OBMERIX_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                path = Path.GetFullPath(path).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("OBMERIX_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string name = Environment.GetEnvironmentVariable("OBMERIX_LANGUAGE");
                if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out language)) return language;
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// Always true in this stub, as in a player build; in the Unity Editor, Unity returns false
        /// outside Play Mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            // The setter here only stores the value, while in Unity setting it also asks the
            // engine to render at that frame rate.
            set { s_TargetFrameRate = value; }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { EngineLoop.QuitRequested = true; }
    }
}
