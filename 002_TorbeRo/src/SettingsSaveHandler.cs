using TorbeRo.Client.Options;

/// <summary>
/// Applies the command line's values to an account's settings. useSSL is nullable, so a handler has three cases: true, false and null.
/// </summary>
public delegate void SettingsSaveHandler(Settings accountSettings, string accessKey, string secretKey, string servicePoint, string authService, string rackspaceAccountType, bool? useSSL);
