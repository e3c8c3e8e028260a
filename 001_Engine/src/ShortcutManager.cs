using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

using StringTables;

/// <summary>
/// See some helpful functions and detailed description here:
/// http://msdn.microsoft.com/en-us/library/windows/desktop/bb776911(v=vs.85).aspx
/// </summary>
public class ShortcutManager
{
    /// <summary>
    /// Known folder id passed to SHGetKnownFolderPath when building the second shortcut path in
    /// CreateShortcuts.
    /// </summary>
    public static readonly Guid KnownFolderId = new Guid("1777f761-68ad-4d8a-87bd-30b759fa33dd");

    /// <summary>
    /// The path comes back as a Unicode string through the out parameter; the returned HRESULT is
    /// ignored by the caller.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath")]
    static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, [MarshalAs(UnmanagedType.LPWStr)] out string pszPath);

    /// <summary>
    /// Retrieves the full path of a known folder.
    /// </summary>
    /// <returns>The known folder path.</returns>
    public static string GetKnownFolderPath(Guid rfidCSIDL)
    {            
        // Starts empty so callers get an empty string rather than null if the call throws before
        // assigning the path.
        string path = string.Empty;
        try
        {
            // Flags zero and a null token ask for the current user's folder with default
            // behaviour. A failing HRESULT does not throw here; it leaves the path empty.
            if (SHGetKnownFolderPath(rfidCSIDL, 0, IntPtr.Zero, out path) != 0)
                path = string.Empty;
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed; the caller continues with whatever path holds.
            Log.Error("Exception in Guids::GetKnownFolderPath()", ex);
        }

        // May be empty, which makes Path.Combine in CreateShortcuts yield a relative shortcut
        // path.
        return path;
    }

    /// <summary>
    /// Creates a shortcut file, replacing an existing one only when asked to.
    /// </summary>
    public static void CreateShortcutFile(string shortcutPath, string targetPath, string description, string iconPath, bool overwrite)
    {
        // Every failure, including a failed delete or save, is logged rather than thrown, so
        // callers cannot tell whether the shortcut exists.
        try
        {
            if (File.Exists(shortcutPath))
            {
                // Without overwrite an existing shortcut is left untouched, even if it points
                // elsewhere.
                if (overwrite)
                {
                    File.Delete(shortcutPath);
                }
                else
                {
                    return;
                }
            }

            // COM object from the Windows Script Host; CreateShortcut only prepares the object in
            // memory, and nothing is written until Save.
            IWshShell shell = new WshShellClass();
            // The as cast yields null on a non-shortcut result, which the next line turns into a
            // logged exception.
            IWshShortcut shortcut = shell.CreateShortcut(shortcutPath) as IWshShortcut;
            // Arguments and WorkingDirectory are set from the same string table entry.
            shortcut.Arguments = Resources2.StringTable.StringEntry107();
            shortcut.TargetPath = targetPath;
            shortcut.Description = description;
            shortcut.WorkingDirectory = Resources2.StringTable.StringEntry107();
            shortcut.IconLocation = iconPath;
            shortcut.Save();
        }
        catch (Exception ex)
        {
            // The shortcut path is formatted into the message so the log shows which of the
            // shortcuts failed.
            Log.Error(string.Format(Resources2.StringTable.StringEntry357(), shortcutPath), ex);
        }
    }

    /// <summary>
    /// Creates the Send To and Favorites shortcuts to the given folder.
    /// </summary>
    public static void CreateShortcuts(string targetPath, bool overwrite = false)
    {
        // Description text is shared by every shortcut created here.
        string description = string.Format(TorbeRo.Box.Engine.Properties.Resources.strLocalSyncFolderDescription, TorbeRo.Box.Engine.ProductSettings.ProductName);
        // The icon file is looked for next to the executing assembly, not next to the target
        // folder.
        string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string iconPath = Path.Combine(directory, Resources2.StringTable.StringEntry358());

        List<string> shortcutPaths = new List<string>();
        // Both shortcuts use the same file name, built from the same format and folder name,
        // differing only in their parent folder.
        shortcutPaths.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SendTo), string.Format(Resources2.StringTable.StringEntry359(), TorbeRo.Box.Product.Resources.ProductSettingsFolder)));
        // If the known folder lookup fails this becomes a relative path, which is skipped below.
        shortcutPaths.Add(Path.Combine(GetKnownFolderPath(KnownFolderId), string.Format(Resources2.StringTable.StringEntry359(), TorbeRo.Box.Product.Resources.ProductSettingsFolder)));

        // Each shortcut is attempted independently; a failure on one does not stop the other.
        foreach (string shortcutPath in shortcutPaths)
        {
            // A folder the system does not have (no Send To or Favorites) gives no shortcut.
            if (Path.IsPathRooted(shortcutPath))
                CreateShortcutFile(shortcutPath, targetPath, description, iconPath, overwrite);
        }
    }
}
