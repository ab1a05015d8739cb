/*
 * Sends error messages to the Unity console, optionally rich-text styled: bold wraps the message
 * in b tags first, then a non-empty color wraps that, so ("Hit", "red", true) logs
 * <color=red><b>Hit</b></color>.
 */
using UnityEngine;

namespace ObmeRix
{
    //
    // 색과 굵기를 지정하는 에러 로그. (리치 텍스트)
    //
    public static class XDebug
    {
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        public static void LogError(string message, string color, bool isBold)
        {
            string text = isBold ? string.Format("<b>{0}</b>", message) : message;
            if (!string.IsNullOrEmpty(color))
            {
                text = string.Format("<color={0}>{1}</color>", color, text);
            }
            Debug.LogError(text);
        }
    }
}
