using System;
using System.Security.Cryptography;
using System.Text;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// 邀请码：讨论组 Id 经 AES 加密后的 Base64 文本
    /// </summary>
    public static class EncryptUtils
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("LaunchPadInvite!LaunchPadInvite!");
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("LaunchPad.Invite");

        /// <summary>
        /// 讨论组 Id 加密为邀请码
        /// </summary>
        public static string AES(string plain)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 邀请码解密为讨论组 Id，无法解密时返回 string.Empty
        /// </summary>
        public static string AESDecrypt(string cipher)
        {
            try
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
                {
                    byte[] data = Convert.FromBase64String(cipher.Trim());
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
