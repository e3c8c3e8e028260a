/*
 * Settings types for Amazon S3 and S3-compatible services. S3SettingsBase holds the service point,
 * key pair and SSL flag shared by all of them. Each subclass only names its CloudType, except
 * S3Settings, which adds a GovCloud flag that S3ChineseSettings inherits. The secret is serialized
 * only in encrypted form.
 */
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Settings of Amazon S3 and every S3-compatible service (a service point and a key pair).
    /// </summary>
    public abstract class S3SettingsBase : Settings
    {
        public string ServicePoint { get; set; }

        public string AWSKey { get; set; }

        /// <summary>
        /// Serialized under the element name AWSSecret but holding cipher text; callers use
        /// AWSSecret below, which XmlSerializer skips.
        /// </summary>
        [XmlElement("AWSSecret")]
        public string AWSSecretEncrypted { get; set; }

        [XmlIgnore]
        public string AWSSecret
        {
            // Decrypt and Encrypt map null or empty to an empty string, so a cleared secret reads
            // back empty, not null.
            get { return Decrypt(AWSSecretEncrypted); }
            set { AWSSecretEncrypted = Encrypt(value); }
        }

        public bool UseSSL { get; set; }

        public override string UniqueName
        {
            // The access key identifies the account, so two settings objects with the same key
            // share a UniqueName even though their IDs differ.
            get { return AWSKey; }
        }
    }

    public class S3Settings : S3SettingsBase
    {
        /// <summary>
        /// Only S3Settings and its subclass carry this flag; the other services derive from
        /// S3SettingsBase.
        /// </summary>
        public bool IsGovCloudAccount { get; set; }

        public override CloudType CloudType
        {
            get { return CloudType.AmazonS3; }
        }
    }

    /// <summary>
    /// Derives from S3Settings, not the base, so it keeps IsGovCloudAccount and only changes
    /// CloudType.
    /// </summary>
    public class S3ChineseSettings : S3Settings
    {
        public override CloudType CloudType
        {
            get { return CloudType.AmazonS3China; }
        }
    }

    /// <summary>
    /// This and the classes below differ only in CloudType; they share the base's service point,
    /// key pair and SSL flag.
    /// </summary>
    public class ArubaSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Aruba; }
        }
    }

    public class CloudianSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Cloudian; }
        }
    }

    public class ConnectriaSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Connectria; }
        }
    }

    public class ConstantSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Constant; }
        }
    }

    public class DreamObjectsSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.DreamObjects; }
        }
    }

    public class DunkelSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Dunkel; }
        }
    }

    public class EasyStorageSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.EasyStorage; }
        }
    }

    public class GreenQloudSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.GreenQloud; }
        }
    }

    public class HavenCoSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.HavenCo; }
        }
    }

    public class HostEuropeSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.HostEurope; }
        }
    }

    public class IDCFrontierSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.IDCFrontier; }
        }
    }

    public class MezeoSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Mezeo; }
        }
    }

    /// <summary>
    /// The generic choice among these types; its fields are the same as every other service's here.
    /// </summary>
    public class S3CompatibleSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.S3Compatible; }
        }
    }

    public class ScalitySettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Scality; }
        }
    }

    public class SeewebSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Seeweb; }
        }
    }

    public class ThinkOnSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.ThinkOn; }
        }
    }

    public class TiscaliSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Tiscali; }
        }
    }

    /// <summary>
    /// Last of the bare S3 types; like the rest it takes its UniqueName from AWSKey.
    /// </summary>
    public class WalrusSettings : S3SettingsBase
    {
        public override CloudType CloudType
        {
            get { return CloudType.Walrus; }
        }
    }
}
