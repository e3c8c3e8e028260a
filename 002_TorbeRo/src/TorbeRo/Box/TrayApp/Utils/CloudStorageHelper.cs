/*
 * Builds a registry of per-provider UI and import metadata keyed by CloudType, created on first
 * read and then reused. Each entry ties a provider to its settings class, its options control
 * type, display strings, 16- and 32-pixel images, and delegates that read account settings from
 * XML or apply command-line values. The two image-list properties walk that registry to build
 * ImageLists keyed by CloudType names. The import routines share one pattern: create the requested
 * settings type, copy the plain fields from child elements, then decrypt the stored secret. The
 * setter routines overwrite only the values that were actually supplied.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Box.TrayApp.Controls.Options.Accounts;
using TorbeRo.Box.TrayApp.Properties;

namespace TorbeRo.Box.TrayApp.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    using TorbeRo.Base;
    using TorbeRo.Box.TrayApp.Controls.Options.Accounts;
    using TorbeRo.Box.TrayApp.Properties;
    using TorbeRo.Client.Options;

    [Obfuscation]
    public class CloudStorageHelper
    {
        /// <summary>
        /// Null until StoragesResources is first read; after that it holds the one dictionary that
        /// every caller shares.
        /// </summary>
        private static Dictionary<CloudType, StorageResources> m_storagesResources;
        public static Dictionary<CloudType, StorageResources> StoragesResources
        {
            get
            {
                // The first read fills the dictionary and later reads return the same instance.
                // Dictionary.Add throws on a duplicate key, so each CloudType appears at most
                // once.
                if (m_storagesResources == null)
                {
                    m_storagesResources = new Dictionary<CloudType, StorageResources>();                    
                    // This entry and the next share the same import routine and command-line
                    // setter. Only the settings type passed to ImportS3Settings differs, and it
                    // decides which concrete instance is created.
                    m_storagesResources.Add(CloudType.AmazonS3, new StorageResources()
                    {
                        CloudType = CloudType.AmazonS3,
                        SettingsType = typeof(S3Settings),
                        SettingsControlType = typeof(S3Options),
                        DisplayName = "Amazon S3",
                        Image16 = Resources.amazon16,
                        Image32 = Resources.amazon32,
                        ImportAccountSettings = (xmlNode, masterPassword) => ImportS3Settings(xmlNode, masterPassword, typeof(S3Settings)), 
                        SetCmdAccountSettings = SetCmdS3Settings
                    });
                    m_storagesResources.Add(CloudType.AmazonS3China, new StorageResources()
                    {
                        CloudType = CloudType.AmazonS3China,
                        SettingsType = typeof(S3ChineseSettings),
                        SettingsControlType = typeof(S3OptionsChina),
                        DisplayName = "Amazon S3 (China)",
                        Image16 = Resources.amazon_china_16,
                        Image32 = Resources.amazon_china_32,
                        ImportAccountSettings = (xmlNode, masterPassword) => ImportS3Settings(xmlNode, masterPassword, typeof(S3ChineseSettings)),
                        SetCmdAccountSettings = SetCmdS3Settings
                    });
                    // This entry replaces the three bucket strings with container wording; entries
                    // that leave them unset keep the defaults from StorageResources.
                    m_storagesResources.Add(CloudType.MicrosoftAzure, new StorageResources()
                    {
                        CloudType = CloudType.MicrosoftAzure,
                        SettingsType = typeof(AzureSettings),
                        SettingsControlType = typeof(AzureOptions),
                        DisplayName = "Azure",
                        BucketNameLabel = Resources.strContainerNameLabel,
                        SpecifyBucketString = Resources.strSpecifyContainerString,
                        CreateBucketString = Resources.strCreateContainerString,
                        Image16 = Resources.azure16,
                        Image32 = Resources.azure32,
                        ImportAccountSettings = (xmlNode, masterPassword) => ImportAzureSettings(xmlNode, masterPassword, typeof(AzureSettings)),
                        SetCmdAccountSettings = SetCmdAzureSettings
                    });
                    m_storagesResources.Add(CloudType.GoogleStorage, new StorageResources()
                    {
                        CloudType = CloudType.GoogleStorage,
                        SettingsType = typeof(GoogleSettings),
                        SettingsControlType = typeof(GoogleOptions),
                        DisplayName = "Google",
                        Image16 = Resources.google_16,
                        Image32 = Resources.google_32,
                        ImportAccountSettings = (xmlNode, masterPassword) =>
                            {
                                // Name, AccessKey and UseSSL are read with the XmlNode indexer,
                                // which returns null for a missing child, so a missing element
                                // throws NullReferenceException. The later elements are optional
                                // and are read with SelectSingleNode.
                                var settings = new GoogleSettings();
                                settings.Name = xmlNode["Name"].InnerText;

                                settings.AccessKey = xmlNode["AccessKey"].InnerText;

                                // Convert.ToBoolean parses "true" or "false" in any letter case
                                // and throws FormatException on other text.
                                settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);

                                // With a master password, the stored text is first unwrapped by
                                // PasswordCipher and then by Settings.Decrypt; without one, only
                                // Settings.Decrypt applies. A missing SecretKey leaves the
                                // property at its default.
                                var xmlElm = xmlNode.SelectSingleNode("SecretKey"); if (xmlElm != null)
                                {
                                    if (!string.IsNullOrEmpty(masterPassword))
                                    {
                                        var encriptedFromMasterPassword = PasswordCipher.Decrypt(xmlElm.InnerText, masterPassword);
                                        settings.SecretKey = TorbeRo.Client.Options.Settings.Decrypt(encriptedFromMasterPassword);
                                    }
                                    else
                                    {
                                        settings.SecretKey = TorbeRo.Client.Options.Settings.Decrypt(xmlElm.InnerText);
                                    }
                                }

                                xmlElm = xmlNode.SelectSingleNode("AuthType");
                                if (xmlElm != null)
                                {
                                    TorbeRo.Client.Options.GoogleAuthType parsedValue;
                                    // The parse ignores case. Unrecognised text leaves AuthType at
                                    // its default instead of failing the import, while numeric
                                    // text parses even when it names no defined member.
                                    if (Enum.TryParse(xmlElm.InnerText, true, out parsedValue))
                                    {
                                        settings.AuthType = parsedValue;
                                    }
                                }

                                xmlElm = xmlNode.SelectSingleNode("OAuth20AppType");
                                if (xmlElm != null)
                                {
                                    TorbeRo.Client.Options.GoogleOAuth20AppType parsedValue;
                                    if (Enum.TryParse(xmlElm.InnerText, true, out parsedValue))
                                    {
                                        settings.OAuth20AppType = parsedValue;
                                    }
                                }

                                xmlElm = xmlNode.SelectSingleNode("PrivateKey");
                                if (xmlElm != null)
                                {
                                    // The private key is kept in its stored encrypted form; unlike
                                    // SecretKey, it is not decrypted during import.
                                    settings.PrivateKeyEncrypted = xmlElm.InnerText;
                                }

                                xmlElm = xmlNode.SelectSingleNode("ProjectID");
                                if (xmlElm != null)
                                {
                                    settings.ProjectID = xmlElm.InnerText;
                                }

                                return settings;
                            },
                        SetCmdAccountSettings = SetCmdGoogleSettings
                    });
                    // This entry and the next use ImportScalitySettings, which reads the base S3
                    // fields plus ServicePoint, and they share the ScalityOptions control type.
                    m_storagesResources.Add(CloudType.IDCFrontier, new StorageResources()
                    {
                        CloudType = CloudType.IDCFrontier,
                        SettingsType = typeof(IDCFrontierSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "IDC Frontier",
                        Image16 = Resources.idc_frontier_16,
                        Image32 = Resources.idc_frontier_32,
                        ImportAccountSettings = (xmlNode, masterPassword) => ImportScalitySettings(xmlNode, masterPassword, typeof(IDCFrontierSettings)),
                        SetCmdAccountSettings = SetCmdS3Settings
                    });
                    m_storagesResources.Add(CloudType.Cloudian, new StorageResources()
                    {
                        CloudType = CloudType.Cloudian,
                        SettingsType = typeof(CloudianSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Cloudian",
                        Image16 = Resources.cloudian16,
                        Image32 = Resources.cloudian32,
                        ImportAccountSettings = (xmlNode, masterPassword) => ImportScalitySettings(xmlNode, masterPassword, typeof(CloudianSettings)),
                    });
                }
                return m_storagesResources;
            }
        }

        private static ImageList m_imageList16;
        public static ImageList ImageList16
        {
            get
            {
                // Built once from StoragesResources. Each bitmap is stored under its CloudType
                // name, so CloudType.MicrosoftAzure maps to the key "MicrosoftAzure".
                if (m_imageList16 == null)
                {
                    m_imageList16 = new ImageList();
                    // The ImageList keeps every image at ImageSize; 32-bit colour depth preserves
                    // the bitmaps' alpha channel.
                    m_imageList16.ImageSize = new Size(16, 16);
                    m_imageList16.ColorDepth = ColorDepth.Depth32Bit;
                    foreach (var item in StoragesResources)
                    {
                        m_imageList16.Images.Add(item.Key.ToString(), item.Value.Image16);
                    }
                }
                return m_imageList16;
            }
        }
        
        private static ImageList m_imageList32;
        public static ImageList ImageList32
        {
            get
            {
                if (m_imageList32 == null)
                {
                    m_imageList32 = new ImageList();
                    m_imageList32.ImageSize = new Size(32, 32);
                    m_imageList32.ColorDepth = ColorDepth.Depth32Bit;
                    foreach (var item in StoragesResources)
                    {
                        // Uses the same key scheme as ImageList16, so one key string selects the
                        // same provider in either list.
                        m_imageList32.Images.Add(item.Key.ToString(), item.Value.Image32);
                        // A provider with an ImageAdd32 also gets a "<type>_add" entry.
                        if (item.Value.ImageAdd32 != null)
                            m_imageList32.Images.Add(item.Key.ToString() + "_add", item.Value.ImageAdd32);
                    }
                }
                return m_imageList32;
            }
        }

        public static Settings ImportS3Settings(XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // The cast requires settingsType to be S3Settings or a subclass with a public
            // parameterless constructor; otherwise Activator.CreateInstance or the cast throws.
            var settings = (S3Settings)Activator.CreateInstance(settingsType);
            // Name, AWSKey, UseSSL and AWSSecret are all required; a missing element makes the
            // indexer return null and the read throw.
            settings.Name = xmlNode["Name"].InnerText;

            settings.AWSKey = xmlNode["AWSKey"].InnerText;
            settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);
            // A null or empty master password means the secret carries only Settings encryption;
            // otherwise an extra master-password layer is removed first by PasswordCipher.
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var encriptedFromMasterPassword = PasswordCipher.Decrypt(xmlNode["AWSSecret"].InnerText, masterPassword);
                settings.AWSSecret = Settings.Decrypt(encriptedFromMasterPassword);
            }
            else
            {
                settings.AWSSecret = Settings.Decrypt(xmlNode["AWSSecret"].InnerText);
            }
            return settings;
        }

        public static Settings ImportS3SettingsBase(XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // Same steps as ImportS3Settings, but the cast is to S3SettingsBase, so any type
            // derived from that base is accepted; ImportScalitySettings relies on this.
            var settings = (S3SettingsBase)Activator.CreateInstance(settingsType);
            settings.Name = xmlNode["Name"].InnerText;

            settings.AWSKey = xmlNode["AWSKey"].InnerText;
            settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var encriptedFromMasterPassword = PasswordCipher.Decrypt(xmlNode["AWSSecret"].InnerText, masterPassword);
                settings.AWSSecret = Settings.Decrypt(encriptedFromMasterPassword);
            }
            else
            {
                settings.AWSSecret = Settings.Decrypt(xmlNode["AWSSecret"].InnerText);
            }
            return settings;
        }

        public static Settings ImportScalitySettings(XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // The base fields are filled first; ServicePoint is then required, and a missing
            // element throws.
            var settings = (S3SettingsBase)ImportS3SettingsBase(xmlNode, masterPassword, settingsType);
            settings.ServicePoint = xmlNode["ServicePoint"].InnerText;
            return settings;
        }

        public static Settings ImportAzureSettings(XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // Reads Account and IsDevStoreAccount instead of an access key, and SharedKey goes
            // through the same two-layer decryption as the other secrets.
            var settings = (AzureSettings)Activator.CreateInstance(settingsType);
            settings.Name = xmlNode["Name"].InnerText;

            settings.Account = xmlNode["Account"].InnerText;
            settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);
            settings.IsDevStoreAccount = Convert.ToBoolean(xmlNode["IsDevStoreAccount"].InnerText);
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var encriptedFromMasterPassword = PasswordCipher.Decrypt(xmlNode["SharedKey"].InnerText, masterPassword);
                settings.SharedKey = Settings.Decrypt(encriptedFromMasterPassword);
            }
            else
            {
                settings.SharedKey = Settings.Decrypt(xmlNode["SharedKey"].InnerText);
            }
            return settings;
        }

        /// <summary>
        /// Applies command-line overrides to an existing account: a null or empty string, or a null
        /// useSSL, keeps the current value. For example, accessKey "" with useSSL false changes
        /// only UseSSL. The casts throw InvalidCastException unless accountSettings derives from
        /// S3SettingsBase.
        /// </summary>
        public static void SetCmdS3Settings(Settings accountSettings, string accessKey, string secretKey, string servicePoint,
            string authService, string rackspaceAccountType, bool? useSSL)
        {
            if (!string.IsNullOrEmpty(accessKey))
            {
                ((S3SettingsBase)accountSettings).AWSKey = accessKey;
            }

            if (!string.IsNullOrEmpty(secretKey))
            {
                ((S3SettingsBase)accountSettings).AWSSecret = secretKey;
            }

            if (!string.IsNullOrEmpty(servicePoint))
            {
                ((S3SettingsBase)accountSettings).ServicePoint = servicePoint;
            }

            if (useSSL.HasValue)
            {
                ((S3SettingsBase)accountSettings).UseSSL = useSSL.Value;
            }

        }

        /// <summary>
        /// Maps accessKey to Account and secretKey to SharedKey under the same rule that empty
        /// means unchanged; the casts require AzureSettings.
        /// </summary>
        public static void SetCmdAzureSettings(Settings accountSettings,
            string accessKey, string secretKey, string servicePoint,
            string authService, string rackspaceAccountType, bool? useSSL)
        {
            if (!string.IsNullOrEmpty(accessKey))
            {
                ((AzureSettings)accountSettings).Account = accessKey;
            }

            if (!string.IsNullOrEmpty(secretKey))
            {
                ((AzureSettings)accountSettings).SharedKey = secretKey;
            }

            if (useSSL.HasValue)
            {
                ((AzureSettings)accountSettings).UseSSL = useSSL.Value;
            }

        }

        /// <summary>
        /// Uses the same rule for GoogleSettings. The secret given here is assigned as it is,
        /// whereas import passes the stored text through decryption.
        /// </summary>
        public static void SetCmdGoogleSettings(Settings accountSettings,
            string accessKey, string secretKey, string servicePoint,
            string authService, string rackspaceAccountType, bool? useSSL)
        {
            if (!string.IsNullOrEmpty(accessKey))
            {
                ((GoogleSettings)accountSettings).AccessKey = accessKey;
            }

            if (!string.IsNullOrEmpty(secretKey))
            {
                ((GoogleSettings)accountSettings).SecretKey = secretKey;
            }

            if (useSSL.HasValue)
            {
                ((GoogleSettings)accountSettings).UseSSL = useSSL.Value;
            }

        }

    }

    /// <summary>
    /// A mutable holder of per-provider metadata, filled by the object initializers in
    /// CloudStorageHelper.StoragesResources.
    /// </summary>
    [Obfuscation]
    public class StorageResources
    {
        /// <summary>
        /// Repeats the dictionary key, so an entry passed around on its own still identifies its
        /// provider.
        /// </summary>
        private CloudType m_cloudType;
        public CloudType CloudType
        {
            get
            {
                return m_cloudType;
            }
            set
            {
                m_cloudType = value;
            }
        }

        private Type m_settingsType;
        public Type SettingsType
        {
            get
            {
                return m_settingsType;
            }
            set
            {
                m_settingsType = value;
            }
        }

        /// <summary>
        /// Type of the options control for this provider; more than one entry can point at the same
        /// control type.
        /// </summary>
        private Type m_settingsControlType;
        public Type SettingsControlType
        {
            get
            {
                return m_settingsControlType;
            }
            set
            {
                m_settingsControlType = value;
            }
        }

        private string m_displayName;
        public string DisplayName
        {
            get
            {
                return m_displayName;
            }
            set
            {
                m_displayName = value;
            }
        }

        /// <summary>
        /// The three bucket strings default to bucket wording from resources when each instance is
        /// created; an initializer can override them for a single entry.
        /// </summary>
        private string m_bucketNameLabel = Resources.strBucketNameLabel;
        public string BucketNameLabel
        {
            get
            {
                return m_bucketNameLabel;
            }
            set
            {
                m_bucketNameLabel = value;
            }
        }

        private string m_specifyBucketString = Resources.strSpecifyBucket;
        public string SpecifyBucketString
        {
            get
            {
                return m_specifyBucketString;
            }
            set
            {
                m_specifyBucketString = value;
            }
        }

        private string m_createBucketString = Resources.strCreateNewBucket;
        public string CreateBucketString
        {
            get
            {
                return m_createBucketString;
            }
            set
            {
                m_createBucketString = value;
            }
        }

        private Bitmap m_image16;
        public Bitmap Image16
        {
            get
            {
                return m_image16;
            }
            set
            {
                m_image16 = value;
            }
        }

        private Bitmap m_image32;
        public Bitmap Image32
        {
            get
            {
                return m_image32;
            }
            set
            {
                m_image32 = value;
            }
        }

        private Bitmap m_imageAdd32;
        public Bitmap ImageAdd32
        {
            get
            {
                return m_imageAdd32;
            }
            set
            {
                m_imageAdd32 = value;
            }
        }

        /// <summary>
        /// Takes the account's XML node and the master password and returns a Settings instance;
        /// each entry's lambda fixes which concrete settings type is built.
        /// </summary>
        public SettingsFromXmlHandler ImportAccountSettings;

        /// <summary>
        /// Takes the settings object, access key, secret key, service point, two further strings
        /// and an optional SSL flag, in the same order as the SetCmd methods.
        /// </summary>
        public SettingsSaveHandler SetCmdAccountSettings;
    }
}
