/*
 * Static logger that drops messages below a settable level and formats their arguments before
 * handing them to UnityEngine.Debug. The level starts at Progress, the most verbose level.
 */
using UnityEngine;

namespace ObmeRix
{
    //
    // 게임 로그. UnityEngine.Debug 로 출력하며 로그 레벨로 걸러냅니다.
    //
    public static class Log
    {
        private enum Levels
        {
            Off = 0,
            Error = 1,
            Warning = 2,
            Info = 3,
            Progress = 4,
        }

        /// <summary>
        /// Levels are ordered, and a message passes when s_level is at or above the message's own
        /// level.
        /// </summary>
        private static Levels s_level = Levels.Progress;

        public static void SetLogLevelOff()
        {
            s_level = Levels.Off;
        }

        public static void SetLogLevelError()
        {
            s_level = Levels.Error;
        }

        public static void SetLogLevelWarning()
        {
            s_level = Levels.Warning;
        }

        public static void SetLogLevelInfo()
        {
            s_level = Levels.Info;
        }

        public static void SetLogLevelProgress()
        {
            s_level = Levels.Progress;
        }

        public static void Error(string format, params object[] args)
        {
            // Error is level 1, so only Off filters it out.
            if (s_level < Levels.Error)
            {
                return;
            }

            Debug.LogError(Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            if (format == null)
            {
                return string.Empty;
            }

            // 인자가 없으면 문자열 그대로 (보간 문자열의 중괄호 보호)
            if (args == null || args.Length == 0)
            {
                return format;
            }

            // string.Format throws FormatException when a placeholder index is beyond the argument
            // count, for example "{1}" with a single argument.
            return string.Format(format, args);
        }
    }
}
