using System.IO;

namespace TorbeRo.Base
{
    /// <summary>
    /// File access for temporary files.
    /// </summary>
    public static class TempFileHelper
    {
        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static void Delete(string path)
        {
            File.Delete(path);
        }
    }
}
