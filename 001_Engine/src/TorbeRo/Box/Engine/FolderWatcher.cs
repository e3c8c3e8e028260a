namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// Tells the sync module that the local sync folder changed: the folder gets its shortcuts
    /// (Send To, Favorites) and the running engine picks up the new settings.
    /// </summary>
    public static class FolderWatcher
    {
        public static void UpdateSyncModuleSettings(string localFolder, bool overwrite)
        {
            ShortcutManager.CreateShortcuts(localFolder, overwrite);
            SyncEngine.NotifySettingsChanged(true);
        }
    }
}
