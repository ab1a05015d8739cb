using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace ObmeRix
{
    //
    // 앱 정보: 현재 씬 이름, 기기 식별자, 게임 공용 식별자.
    //
    public static class XGameApp
    {
        /// <summary>
        /// 모든 기기에서 같은 게임 식별자. (세이브 파일 암호화 키를 만듭니다.)
        /// </summary>
        public const string GameSymmetricIdentifier = "ObmeRix";

        /// <summary>
        /// Built on first read and cached for the rest of the process.
        /// </summary>
        private static string s_deviceUniqueIdentifier;

        public static string ActiveSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// 기기마다 다른 식별자. (예전 세이브 파일의 암호화 키를 만듭니다.)
        /// </summary>
        public static string DeviceUniqueIdentifier
        {
            get
            {
                if (s_deviceUniqueIdentifier == null)
                {
                    // The same machine name, user name and platform always give the same
                    // identifier. Changing any of them changes it.
                    string device = string.Format("{0}/{1}/{2}", Environment.MachineName, Environment.UserName, Environment.OSVersion.Platform);
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(device));
                    // SHA-1 gives 20 bytes, which become 40 lowercase hex characters.
                    s_deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }

                return s_deviceUniqueIdentifier;
            }
        }
    }
}
