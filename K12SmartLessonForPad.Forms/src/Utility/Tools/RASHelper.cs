using System;
using System.Security.Cryptography;
using System.Text;

namespace K12SmartLessonForPad.Utility.Tools
{
    public static class RASHelper
    {
        /// <summary>
        /// Encrypts the UTF-8 text with the RSA public key given as XML (PKCS#1 v1.5 padding) and
        /// returns it as Base64.
        /// </summary>
        public static string RASEncryption(string source, string xmlPublicKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlPublicKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(source), false));
            }
        }
    }
}
