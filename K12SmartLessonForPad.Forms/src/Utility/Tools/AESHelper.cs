using System;
using System.Security.Cryptography;
using System.Text;

namespace K12SmartLessonForPad.Utility.Tools
{
    /// <summary>
    /// The encoding of the activation record files: AES-256, ECB, PKCS7 over the UTF-8 text, as
    /// Base64. The key is the program's shared key (as in ActivateManager.2.cs), padded with '0' to
    /// 32 characters.
    /// </summary>
    public static class AESHelper
    {
        private const string AesKey = "YOUR_AES_KEY_PLACEHOLDER";

        public static string EncryptAes(this string source)
        {
            using (var aes = Create())
            using (var transform = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(source);
                return Convert.ToBase64String(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string DecryptAes(this string source)
        {
            using (var aes = Create())
            using (var transform = aes.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(source);
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static Aes Create()
        {
            var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AesKey.PadRight(32, '0'));
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
