using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Base of every storage account's settings. Stored by XmlSerializer through Accounts (every
    /// derived class must be listed in Accounts.Types). Secrets are kept encrypted in the file.
    /// </summary>
    public abstract class Settings : ICloneable
    {
        private static readonly byte[] Key = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes("TorbeRo.Client.Options.Settings"));

        protected Settings()
        {
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public SGSettings SGSettings { get; set; }

        [XmlIgnore]
        public abstract CloudType CloudType { get; }

        /// <summary>
        /// Identity of the account at the provider (key, account or project); the ID by default.
        /// </summary>
        [XmlIgnore]
        public virtual string UniqueName
        {
            get { return ID; }
        }

        public SGSettings CreateSGSettingsObject(string accountId, string user, string password, string endpoint)
        {
            return new SGSettings { AccountID = accountId, User = user, Password = password, EndPoint = endpoint };
        }

        /// <summary>
        /// A copy under a new ID; callers that edit an existing account copy the ID back.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Settings)MemberwiseClone();
            clone.ID = Guid.NewGuid().ToString();
            if (SGSettings != null)
                clone.SGSettings = (SGSettings)SGSettings.Clone();
            return clone;
        }

        /// <summary>
        /// Encrypts a secret for the settings files (AES, base64). Null or empty gives "".
        /// </summary>
        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(text);
                using (var encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    byte[] result = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(result, 0);
                    cipher.CopyTo(result, aes.IV.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Reverses Encrypt. Null or empty gives "".
        /// </summary>
        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            byte[] data = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }
    }

    /// <summary>
    /// Access data of an account handed out by the MBS service (see AccountBackupService).
    /// </summary>
    public class SGSettings : ICloneable
    {
        public string AccountID { get; set; }

        public string BucketName { get; set; }

        public string OwnerID { get; set; }

        public string User { get; set; }

        public string EndPoint { get; set; }

        [XmlElement("Password")]
        public string PasswordEncrypted { get; set; }

        [XmlIgnore]
        public string Password
        {
            get { return Settings.Decrypt(PasswordEncrypted); }
            set { PasswordEncrypted = Settings.Encrypt(value); }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class SettingsCollection : System.Collections.Generic.List<Settings>
    {
    }

    /// <summary>
    /// Google settings that sign in interactively; the sign-in code raises
    /// InteractiveAuthenticationProceeded (with an AuthenticationResultArgs) through
    /// OnInteractiveAuthenticationProceeded.
    /// </summary>
    public interface IGoogleSettings
    {
        string ServiceAccountEMail { get; set; }

        string RefreshToken { get; set; }

        event EventHandler InteractiveAuthenticationProceeded;

        void OnInteractiveAuthenticationProceeded(EventArgs e);
    }

    public enum GoogleAuthType
    {
        AccessSecretKey,
        Encrypted,
        OAuth20,
        [XmlIgnore] OAuth2 = OAuth20
    }

    public enum GoogleOAuth20AppType
    {
        InstalledApp,
        Assigned
    }

    public enum GDocAccountType
    {
        Standard,
        Apps,
        GoogleDriveExplorer
    }

    public enum AccountType
    {
        Unknown,
        UsBased,
        UkBased
    }

    public enum SoftLayerRegion
    {
        Unknown,
        USDallas,
        Amsterdam,
        Singapore
    }
}
