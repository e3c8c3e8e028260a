using System;
using System.IO;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// What this build and licence allow, and how the tray shows itself. The engine reaches the
    /// same members under the name FeatureGate.
    /// </summary>
    public class FeatureFlags
    {
        protected FeatureFlags()
        {
        }

        public static string ProductCode
        {
            get { return ProductSettings.ProductID; }
        }

        /// <summary>
        /// True when the product runs MBS-managed: its storage is a destination handed out by the
        /// MBS service (settings file element OfflineMode, or environment TORBERO_OFFLINE_MODE=true).
        /// </summary>
        public static bool IsOfflineMode()
        {
            bool value;
            if (Boolean.TryParse(Environment.GetEnvironmentVariable("TORBERO_OFFLINE_MODE"), out value))
                return value;
            return ProductSettings.Instance.OfflineMode;
        }

        public static bool IsStorageAccountInvalid()
        {
            var accounts = ProductSettings.RegisteredAccounts.CBSettingsCollection;
            return accounts.Count < 1 || accounts[0].Settings == null;
        }

        /// <summary>
        /// Encryption and compression are professional-licence features that need a valid
        /// storage account.
        /// </summary>
        public static bool IsEncryptionAllowed()
        {
            return !IsStorageAccountInvalid() && LicenseManager<HardwareInfo>.IsLicensedProVersion();
        }

        public static bool IsCompressionAllowed()
        {
            return IsEncryptionAllowed();
        }

        public static bool ShowBalloons()
        {
            return ProductSettings.Instance.CommonOptions.Performance.ShowBalloon;
        }

        public static bool ShowFolderList()
        {
            return true;
        }

        public static bool IsInSyncFolderTaskPane()
        {
            return false;
        }

        public static bool IsMassStorageDevelopmentMode()
        {
            return false;
        }

        /// <summary>
        /// A folder can be synced unless it is a drive root or lies in the product's settings
        /// folder.
        /// </summary>
        public static bool IsCompatibleLocalFolder(string path)
        {
            if (String.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
                return false;
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full != Path.GetPathRoot(full)
                && !full.StartsWith(ProductSettings.SettingsFolderFullPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class FeatureGate : FeatureFlags
    {
        protected FeatureGate()
        {
        }
    }
}
