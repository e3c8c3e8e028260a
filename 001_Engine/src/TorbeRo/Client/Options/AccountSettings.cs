/*
 * Per-provider account settings that XmlSerializer stores. Secrets are serialized only as cipher
 * text in an element carrying the secret's name, while an XmlIgnore property exposes the plain
 * value through Settings.Encrypt and Decrypt. GoogleSettings adds an interactive sign-in event and
 * a Clone that detaches listeners and the shared list. Most classes here add no fields and only
 * name their CloudType.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// A folder of the local file system (or a network share) used as storage.
    /// </summary>
    public class PhysicalFileSettings : Settings
    {
        /// <summary>
        /// Adds nothing to the base fields; its CloudType is the only thing that marks it as
        /// file-system storage.
        /// </summary>
        public override CloudType CloudType
        {
            get { return CloudType.FileSystem; }
        }
    }

    public class AzureSettings : Settings
    {
        public string Account { get; set; }

        /// <summary>
        /// The XML element keeps the name SharedKey but holds the cipher text; code reads and
        /// writes the plain key through SharedKey below, which is not serialized.
        /// </summary>
        [XmlElement("SharedKey")]
        public string SharedKeyEncrypted { get; set; }

        [XmlIgnore]
        public string SharedKey
        {
            // Goes through Settings.Decrypt and Encrypt, so a null or empty key is stored as an
            // empty string and read back as empty, not null.
            get { return Decrypt(SharedKeyEncrypted); }
            set { SharedKeyEncrypted = Encrypt(value); }
        }

        public string ServicePoint { get; set; }

        public bool UseSSL { get; set; }

        public bool IsDevStoreAccount { get; set; }

        public override CloudType CloudType
        {
            get { return CloudType.MicrosoftAzure; }
        }

        /// <summary>
        /// Azure accounts are identified by the account name rather than the generated ID.
        /// </summary>
        public override string UniqueName
        {
            get { return Account; }
        }
    }

    /// <summary>
    /// Implements IGoogleSettings, so CloudConnection.Authenticate treats it as an account that can
    /// sign in interactively.
    /// </summary>
    public class GoogleSettings : Settings, IGoogleSettings
    {
        public string ProjectID { get; set; }

        public string AccessKey { get; set; }

        [XmlElement("SecretKey")]
        public string SecretKeyEncrypted { get; set; }

        [XmlIgnore]
        public string SecretKey
        {
            // Same encrypted-element pattern as the Azure shared key; RefreshToken below and the
            // GDocs SecretKey use it too.
            get { return Decrypt(SecretKeyEncrypted); }
            set { SecretKeyEncrypted = Encrypt(value); }
        }

        public bool UseSSL { get; set; }

        /// <summary>
        /// Deep-copied in Clone so a copy's list can change without touching the original's.
        /// </summary>
        public StringCollection SharedToMe { get; set; }

        public GoogleAuthType AuthType { get; set; }

        public GoogleOAuth20AppType OAuth20AppType { get; set; }

        public string ServiceAccountEMail { get; set; }

        [XmlElement("RefreshToken")]
        public string RefreshTokenEncrypted { get; set; }

        [XmlIgnore]
        public string RefreshToken
        {
            get { return Decrypt(RefreshTokenEncrypted); }
            set { RefreshTokenEncrypted = Encrypt(value); }
        }

        /// <summary>
        /// The service account's private key, stored encrypted (base64 of the key bytes).
        /// </summary>
        [XmlElement("PrivateKey")]
        public string PrivateKeyEncrypted { get; set; }

        [XmlIgnore]
        public byte[] PrivateKey
        {
            get
            {
                string key = Decrypt(PrivateKeyEncrypted);
                // An empty decrypted string gives null, so null round-trips: setting null stores
                // an empty string and reading it returns null, while bytes {1,2,3} are kept as the
                // encrypted form of the base64 text "AQID".
                return key.Length == 0 ? null : Convert.FromBase64String(key);
            }
            set { PrivateKeyEncrypted = Encrypt(value == null ? null : Convert.ToBase64String(value)); }
        }

        public event EventHandler InteractiveAuthenticationProceeded;

        /// <summary>
        /// CloudConnection.Authenticate calls this with an AuthenticationResultArgs carrying the
        /// token; with no handlers attached nothing happens.
        /// </summary>
        public void OnInteractiveAuthenticationProceeded(EventArgs e)
        {
            if (InteractiveAuthenticationProceeded != null)
                InteractiveAuthenticationProceeded(this, e);
        }

        public override CloudType CloudType
        {
            get { return CloudType.GoogleStorage; }
        }

        public override string UniqueName
        {
            // Google storage accounts are identified by project ID.
            get { return ProjectID; }
        }

        public override object Clone()
        {
            var clone = (GoogleSettings)base.Clone();
            // MemberwiseClone in the base copies the event delegate, so it is cleared here to keep
            // the original's listeners from being called by the copy.
            clone.InteractiveAuthenticationProceeded = null;
            if (SharedToMe != null)
            {
                clone.SharedToMe = new StringCollection();
                foreach (string item in SharedToMe)
                    clone.SharedToMe.Add(item);
            }
            return clone;
        }
    }

    /// <summary>
    /// Has no UniqueName override, so the base one returns the account's ID.
    /// </summary>
    public class GDocsSettings : Settings
    {
        public GDocAccountType AccountType { get; set; }

        public GoogleAuthType AuthType { get; set; }

        public string AccessKey { get; set; }

        [XmlElement("SecretKey")]
        public string SecretKeyEncrypted { get; set; }

        [XmlIgnore]
        public string SecretKey
        {
            get { return Decrypt(SecretKeyEncrypted); }
            set { SecretKeyEncrypted = Encrypt(value); }
        }

        public bool UseSSL { get; set; }

        public bool ConvertGoogleDocs { get; set; }

        public override CloudType CloudType
        {
            get { return CloudType.GoogleDocs; }
        }
    }

    /// <summary>
    /// This and the classes below add no fields and only name their CloudType, so they store just
    /// the base ID, Name and SGSettings and use the ID as UniqueName.
    /// </summary>
    public class AmazonGlacierSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.AmazonGlacier; }
        }
    }

    public class ClodoSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Clodo; }
        }
    }

    public class CloudWattSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.CloudWatt; }
        }
    }

    public class ContainerSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Container; }
        }
    }

    public class HaylixSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Haylix; }
        }
    }

    public class HitachiSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Hitachi; }
        }
    }

    public class HPCloudSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.HPCloud; }
        }
    }

    public class HPHelionSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.HPHelion; }
        }
    }

    public class LeoNovusSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.LeoNovus; }
        }
    }

    public class MandicSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Mandic; }
        }
    }

    public class NirvanixSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Nirvanix; }
        }
    }

    public class OpenStackSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.OpenStack; }
        }
    }

    public class RackSpaceSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.RackSpace; }
        }
    }

    public class S3ContainerSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.S3Container; }
        }
    }

    public class SoftLayerSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.SoftLayer; }
        }
    }

    public class SunSettings : Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.Sun; }
        }
    }
}
