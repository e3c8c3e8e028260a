/*
 * Maps a settings object to the matching storage provider, and a storage type to a fresh settings
 * object. Each method tests its cases in a fixed order and throws NotImplementedException for
 * anything it does not match.
 */
using TorbeRo.Box.Engine.MBSEndUser2;
using TorbeRo.Client.Options;
using System;

public class StorageFactory
{
  public static StorageBase CreateProvider(Settings settings)
  {
    if (settings is PhysicalFileSettings)
      return new StorageClient(settings);
    if (settings is S3SettingsBase)
      return new S3Storage(settings);
    if (settings is AzureSettings)
      return new AzureStorage(settings);
    // Only the Google provider takes extra arguments, the client id and secret read from
    // GoogleAuth on each call.
    if (settings is GoogleSettings)
      return new GoogleStorage(settings, GoogleAuth.ClientId(), GoogleAuth.ClientSecret());
    else
      throw new NotImplementedException();
  }

  public static Settings CreateSettings(EnumStorageType storageType)
  {
    if (storageType == EnumStorageType.AmazonS3)
      return new S3Settings();
    if (storageType == EnumStorageType.AmazonS3Chinese)
      return new S3ChineseSettings();
    if (storageType == EnumStorageType.Azure)
      return new AzureSettings();
    // Only the OAuth Google type is mapped, and its settings come back with AuthType already set
    // to OAuth2.
    if (storageType == EnumStorageType.GoogleOAuth)
      return new GoogleSettings()
      {
        AuthType = GoogleAuthType.OAuth2
      };
    else
      throw new NotImplementedException();
  }
}
