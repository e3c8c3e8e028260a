using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// Product facts, paths and the settings of the product: the settings file (common options,
    /// logging, folder pairs, web service addresses) and the accounts file, both in the user's
    /// application-data folder. Loaded on first use, written by SettingsSave/Save and AccountsSave.
    /// Every web service address can also be set by an environment variable, which wins.
    /// </summary>
    public class ProductSettings
    {
        public const string ProductName = "TorbeRo Box";
        public const string ProductID = "TorbeRoBox";
        public const string WebSite = "https://www.torbero.example/box";
        public const string BuyPage = "https://www.torbero.example/box/buy";

        /// <summary>
        /// Default base address of the web services (the local stand-in server); see
        /// ServicesUrl.
        /// </summary>
        private const string DefaultServicesUrl = "http://127.0.0.1:8087";

        private static ProductSettings s_instance;
        private static Accounts s_accounts;
        private static readonly object s_lock = new object();

        private List<PairSettings> m_pairSettings = new List<PairSettings>();

        public CommonOptions CommonOptions { get; set; }

        public LoggingOptions LoggingOptions { get; set; }

        public List<PairSettings> PairSettings
        {
            get { return m_pairSettings; }
            set
            {
                m_pairSettings = value ?? new List<PairSettings>();
                OnPairSettingsCollectionChanged();
            }
        }

        /// <summary>
        /// The product runs MBS-managed (see FeatureGate.IsOfflineMode).
        /// </summary>
        public bool OfflineMode { get; set; }

        /// <summary>
        /// Base address of all web services (env TORBERO_SERVICES_URL); each address below falls
        /// back to it.
        /// </summary>
        public string ServicesUrl { get; set; }

        [XmlElement("MBSServicesEndpoint")]
        public string MBSServicesEndpointSetting { get; set; }

        [XmlElement("WebServiceUrlEndUser")]
        public string WebServiceUrlEndUserSetting { get; set; }

        [XmlElement("ReportIssueServiceUrl")]
        public string ReportIssueServiceUrlSetting { get; set; }

        [XmlElement("ProductInformationUrl")]
        public string ProductInformationUrlSetting { get; set; }

        [XmlElement("RegistrationServiceUrl")]
        public string RegistrationServiceUrlSetting { get; set; }

        /// <summary>
        /// Raised when the list of folder pairs is replaced (load) or when a part that changed it
        /// outside the Sync folders page calls OnPairSettingsCollectionChanged.
        /// </summary>
        public event EventHandler PairSettingsCollectionChanged;

        public ProductSettings()
        {
            CommonOptions = new CommonOptions();
            LoggingOptions = new LoggingOptions();
        }

        public void OnPairSettingsCollectionChanged()
        {
            if (PairSettingsCollectionChanged != null)
                PairSettingsCollectionChanged(this, EventArgs.Empty);
        }

        public static ProductSettings Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = Load(ProductSettingsFullPath);
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// The registered accounts and the proxy; loaded (and the proxy applied) on first use.
        /// </summary>
        public static Accounts RegisteredAccounts
        {
            get
            {
                lock (s_lock)
                {
                    if (s_accounts == null)
                    {
                        s_accounts = Accounts.Load(AccountsSettingsFullPath);
                        s_accounts.ProxySettings.Apply();
                    }
                    return s_accounts;
                }
            }
        }

        public static ProductSettings Load(string fileName)
        {
            if (!File.Exists(fileName))
                return new ProductSettings();
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (ProductSettings)new XmlSerializer(typeof(ProductSettings)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public static void SettingsSave()
        {
            string fileName = ProductSettingsFullPath;
            Log.Info(String.Format("Save product settings to: '{0}'", fileName));
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                var serializer = new XmlSerializer(typeof(ProductSettings));
                lock (s_lock)
                {
                    using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        serializer.Serialize(stream, Instance);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to save settings", e);
            }
        }

        /// <summary>
        /// Same as SettingsSave.
        /// </summary>
        public static void Save()
        {
            SettingsSave();
        }

        public static void AccountsSave()
        {
            RegisteredAccounts.Save(AccountsSettingsFullPath);
        }

        /// <summary>
        /// A new pair for the default sync folder, active, with no account yet.
        /// </summary>
        public static PairSettings GetDefaultPairSettings()
        {
            return new PairSettings { Name = ProductName, LocalFolder = DefaultSyncFolderFullPath, Active = true };
        }

        public static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public static string SettingsFolderFullPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Product.Resources.ProductSettingsFolder); }
        }

        public static string ProductSettingsFullPath
        {
            get { return Path.Combine(SettingsFolderFullPath, "settings.xml"); }
        }

        public static string AccountsSettingsFullPath
        {
            get { return Path.Combine(SettingsFolderFullPath, "accounts.xml"); }
        }

        public static string DatabaseFullPath
        {
            get { return Path.Combine(SettingsFolderFullPath, "history.db"); }
        }

        public static string DefaultSyncFolderFullPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ProductName); }
        }

        private static string ServicesBaseUrl
        {
            get { return Setting("TORBERO_SERVICES_URL", Instance.ServicesUrl, DefaultServicesUrl).TrimEnd('/'); }
        }

        /// <summary>
        /// Base address of the MBS services (report issue 2 is under /webservices/).
        /// </summary>
        public static string MBSServicesEndpoint
        {
            get { return Setting("TORBERO_MBS_URL", Instance.MBSServicesEndpointSetting, ServicesBaseUrl + "/"); }
        }

        public static string WebServiceUrlEndUser
        {
            get { return Setting("TORBERO_ENDUSER_URL", Instance.WebServiceUrlEndUserSetting, ServicesBaseUrl + "/webservices/enduser2.asmx"); }
            set { Instance.WebServiceUrlEndUserSetting = value; }
        }

        /// <summary>
        /// The tray's problem report service.
        /// </summary>
        public static string ReportIssueServiceUrl
        {
            get { return Setting("TORBERO_REPORTISSUE_URL", Instance.ReportIssueServiceUrlSetting, ServicesBaseUrl + "/service/reportissue.asmx"); }
        }

        public static string ProductInformationUrl
        {
            get { return Setting("TORBERO_PRODUCTINFO_URL", Instance.ProductInformationUrlSetting, ServicesBaseUrl + "/service/productinformation.asmx"); }
        }

        public static string RegistrationServiceUrl
        {
            get { return Setting("TORBERO_REGISTRATION_URL", Instance.RegistrationServiceUrlSetting, ServicesBaseUrl + "/service/Registration.asmx"); }
        }

        private static string Setting(string variable, string stored, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            if (!String.IsNullOrEmpty(value))
                return value;
            return String.IsNullOrEmpty(stored) ? fallback : stored;
        }
    }
}
