using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TorbeRo.Base
{
    /// <summary>
    /// Master-password protection of exported account secrets, and masking of secrets in text
    /// that leaves the machine (diagnostic archives).
    /// </summary>
    public static class PasswordCipher
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("TorbeRo.Box.Export");

        // Elements of the accounts file that hold secrets.
        private static readonly string[] SecretElements = { "AWSSecret", "SharedKey", "SecretKey", "PrivateKey", "RefreshToken", "Password" };

        /// <summary>
        /// Decrypts base64 text that was encrypted (AES, key and IV derived from the master
        /// password) when the accounts were exported.
        /// </summary>
        public static string Decrypt(string cipherText, string masterPassword)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;
            using (var kdf = new Rfc2898DeriveBytes(masterPassword, Salt, 1000))
            using (var aes = Aes.Create())
            {
                aes.Key = kdf.GetBytes(32);
                aes.IV = kdf.GetBytes(16);
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] data = Convert.FromBase64String(cipherText);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }

        /// <summary>
        /// Returns the XML text with the content of every secret element (the usual ones plus the
        /// given extra names) replaced by asterisks.
        /// </summary>
        public static string MaskSecrets(string text, List<string> extra)
        {
            var names = new List<string>(SecretElements);
            if (extra != null)
                names.AddRange(extra);
            foreach (string name in names)
            {
                text = Regex.Replace(text, "(<" + Regex.Escape(name) + "(\\s[^>]*)?>)[^<]*(</" + Regex.Escape(name) + ">)", "$1*****$3");
            }
            return text;
        }
    }
}
