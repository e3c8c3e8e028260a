/*
 * Talks to the end-user web service and keeps the local account settings in step with it. It
 * fetches the user's backup destinations, reports storage usage, and writes a chosen destination
 * into the first registered account and first pair setting. ReportUsage reads the account ID and
 * bucket name that ConfigureAccount stored at index 0, so an account must be configured first.
 * Errors inside the try blocks are logged and turned into a fallback value instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Box.Engine.MBSEndUser2;
using TorbeRo.Box.Engine;
using TorbeRo.Box.Product;

public static class AccountBackupService
{
    #region Inteface to MBS EndUser Web Service interface.
    /// <summary>
    /// Returns only destinations whose storage type is Amazon S3, Azure, the Chinese Amazon S3
    /// region or Google OAuth; all other types are dropped.
    /// </summary>
    public static List<BackupDestination> GetStorageDestinations(string email, string password)
    {
        try
        {
            List<BackupDestination> destinations = new List<BackupDestination>();
            EndUser2 service = new EndUser2() { Url = ProductSettings.WebServiceUrlEndUser, AllowAutoRedirect = true };
            var ownerId = Resources.SGOwnerID;
            var request = new BackupDestinationRequest() { OwnerID = new Guid(ownerId), UserEmail = email, Password = password };
            var response = service.GetBackupDestinations(request);
            foreach (var destination in response.BackupDestinationList)
            {
                if (destination.StorageType == EnumStorageType.AmazonS3 ||  destination.StorageType == EnumStorageType.Azure ||  destination.StorageType == EnumStorageType.AmazonS3Chinese || destination.StorageType==EnumStorageType.GoogleOAuth)
                {
                    destinations.Add(destination);
                }
            }

            return destinations;
        }
        catch (Exception ex)
        {
            // Any failure, such as a bad owner ID string, a rejected login or a null destination
            // list, gives an empty list. Callers therefore cannot tell "no destinations" from an
            // error.
            Log.Error(StringTables.StringTable.StringEntry362(), ex);
            return new List<BackupDestination>();
        }
    }

    public static string ReportUsage(string email, string password, long usedSpace)
    {
        // The result stays as this string-table entry on success and is replaced by the exception
        // message on failure, so callers compare against the entry.
        string result = StringTables.StringTable.StringEntry252();
        var service = new EndUser2() { Url = ProductSettings.WebServiceUrlEndUser, AllowAutoRedirect = true };

        try
        {
            // Indexing CBSettingsCollection[0] throws when no account is registered; the catch
            // then returns that exception's message.
            var request = new ReportUsageRequest() { OwnerID = new Guid(Resources.SGOwnerID), UserEmail = email, Password = password, StorageProvider = TorbeRo.Box.Engine.MBSEndUser2.CloudStorageProvider.SkyBack, DecryptedHID = LicenseService.GetProductId(), UsedSpace = usedSpace, AccountID = new Guid(ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Settings.SGSettings.AccountID), BackupPrefix = ProductSettings.Instance.CommonOptions.Prefix, BucketName = ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Settings.SGSettings.BucketName, BuildType = LicenseService.GetBuildType(), BuildVersion = LicenseService.GetLicenseKey(), ComputerName = Environment.MachineName};
            service.ReportUsageStat(request);
        }
        catch (Exception ex)
        {
            result=ex.Message;
            Log.Error(StringTables.StringTable.StringEntry363(), ex);
        }

        return result;
    }

    public static bool ConfigureAccount(BackupDestination destination,string user,string password)
    {
        try
        {
            // A null destination clears the configuration by removing slot 0 from both lists, then
            // reports success.
            if (destination == null)
            {
                if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0)
                {
                    ProductSettings.RegisteredAccounts.CBSettingsCollection.RemoveAt(0);
                }
                if (ProductSettings.Instance.PairSettings.Count > 0)
                {
                    ProductSettings.Instance.PairSettings.RemoveAt(0);
                }
                return true;
            }

            // Both lists are grown to at least one entry so that slot 0 always exists before it is
            // indexed below.
            if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count < 1)
            {
                ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(new SolleToAccountSettings());
            }
            var accountSettings = ProductSettings.RegisteredAccounts.CBSettingsCollection[0];

            if (ProductSettings.Instance.PairSettings.Count < 1)
            {
                ProductSettings.Instance.PairSettings.Add(ProductSettings.GetDefaultPairSettings());
            }
            var pairSettings = ProductSettings.Instance.PairSettings[0];

            // The settings object is replaced here before the SG settings are built.
            // CreateSGSettingsObject and the Azure type check below both act on this new object.
            accountSettings.Settings = StorageFactory.CreateSettings(destination.StorageType);

            accountSettings.Settings.SGSettings = accountSettings.Settings.CreateSGSettingsObject(destination.AccountID.ToString(), user, password, ProductSettings.MBSServicesEndpoint);
            accountSettings.Settings.SGSettings.BucketName = destination.BucketName;
            accountSettings.Settings.SGSettings.OwnerID = Resources.SGOwnerID;

            accountSettings.DestinationID = destination.DestinationID;
            accountSettings.DestinationName = destination.DestinationName;

            if (accountSettings.Settings is TorbeRo.Client.Options.AzureSettings azureSettings)
            {
                // For Azure, the endpoint follows the settings' UseSSL flag, taking the HTTPS or
                // HTTP address from the destination.
                azureSettings.ServicePoint = azureSettings.UseSSL ? destination.EndPointHTTPS : destination.EndPointHTTP;
            }

            accountSettings.BucketName = destination.BucketName;
            // If the settings ID is not a valid GUID this throws, and the method returns false.
            // Changes made to the account and pair settings before that point stay in place.
            pairSettings.AccountID = new Guid(accountSettings.Settings.ID);

            ProductSettings.Instance.CommonOptions.MbsGuid = destination.FolderPath;
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(StringTables.StringTable.StringEntry364(), ex);
            return false;
        }
    }
    #endregion
}
