// Stand-in for the Windows Script Host shell object (COM library IWshRuntimeLibrary), which does
// not exist outside Windows. A shortcut is saved as a text link file (desktop-entry format)
// naming its target, description and icon.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShell
    {
        object CreateShortcut(string pathLink);
    }

    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string TargetPath { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass : IWshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        private readonly string path;

        public WshShortcut(string path)
        {
            this.path = path;
        }

        public string Arguments { get; set; }
        public string TargetPath { get; set; }
        public string Description { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllText(path, "[Desktop Entry]\nType=Link\nName=" + Path.GetFileNameWithoutExtension(path) + "\nComment=" + Description
                + "\nURL=" + TargetPath + "\nIcon=" + IconLocation + "\nPath=" + WorkingDirectory + "\nExec=" + Arguments + "\n");
        }
    }
}
