using TorbeRo.Client.Options;

/// <summary>
/// Persists settings. The flag is nullable, so a handler has three cases: true, false and null.
/// </summary>
public delegate void SettingsSaveHandler(Settings settings, string arg1, string arg2, string arg3, string arg4, string arg5, bool? flag);
