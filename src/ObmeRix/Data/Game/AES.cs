using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ObmeRix.Data.Game
{
    /// <summary>
    /// 세이브 데이터 암호화 (AES-256, CBC, PKCS7).
    /// 키 문자열에서 키와 IV를 만들기 때문에 같은 키, 같은 문자열은 항상 같은 결과가 됩니다.
    /// (GameDataManager는 AES.Encrypt(식별자, "pub")의 결과를 다시 키로 사용합니다.)
    /// </summary>
    public static class AES
    {
        /// <summary>
        /// Output size is the UTF-8 length padded by PKCS7 up to the next multiple of 16. For
        /// example, 16 bytes become 32, which is 44 Base64 characters. A null plainText throws in
        /// GetBytes.
        /// </summary>
        public static string Encrypt(string plainText, string key)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

            using (Aes aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                return Convert.ToBase64String(cipherBytes);
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            // Input that is not valid Base64 throws here. A wrong key or a damaged block throws on
            // the padding check in TransformFinalBlock.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            using (Aes aes = CreateAes(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                return Encoding.UTF8.GetString(plainBytes);
            }
        }

        private static Aes CreateAes(string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);

            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // SHA-256 gives 32 bytes, which selects AES-256 for any key length.
            aes.Key = SHA256.HashData(keyBytes);
            // MD5 gives 16 bytes, matching the AES block size that CBC needs for the IV.
            aes.IV = MD5.HashData(keyBytes);
            return aes;
        }
    }
} // namespace ObmeRix.Data.Game
