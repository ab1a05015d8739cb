using System;
using UnityEngine;

namespace ObmeRix.Data
{
    /// <summary>
    /// 리소스(Resources) 경로 관리자
    /// </summary>
    public static class PathManager
    {
        // 에셋 경로 목록 파일 (한 줄에 하나의 Resources 경로)
        private const string kAssetPathListPath = "Assets/AssetPaths";

        // 이미지 경로 (Resources/Images/파일 이름)
        private const string kImagePathFormat = "Images/{0}";

        /// <summary>
        /// AssetManager 가 불러올 모든 에셋의 Resources 경로
        /// </summary>
        public static string[] FindAllAssetPath()
        {
            // The path has no extension and is relative to a Resources folder. Load returns null
            // when nothing is found there.
            TextAsset textAsset = Resources.Load<TextAsset>(kAssetPathListPath);
            if (textAsset == null)
            {
                Log.Error("에셋 경로 목록을 불러오지 못했습니다. {0}", kAssetPathListPath);
                // Returns an empty array rather than null, so callers can iterate without a check.
                return new string[0];
            }

            // Splitting on both '\r' and '\n' handles LF and CRLF files alike. RemoveEmptyEntries
            // drops the blanks that CRLF and empty lines would otherwise leave. Entries are not
            // trimmed.
            return textAsset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 이미지 파일 이름의 Resources 경로
        /// </summary>
        public static string FindImagePath(string fileName)
        {
            // Null or empty returns null instead of a bare "Images/" path.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // For example, "Icon" gives "Images/Icon".
            return string.Format(kImagePathFormat, fileName);
        }
    }
}
