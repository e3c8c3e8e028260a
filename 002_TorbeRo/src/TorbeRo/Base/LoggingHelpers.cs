using System;
using System.IO;

namespace TorbeRo.Base
{
    /// <summary>
    /// Places files next to the program's log.
    /// </summary>
    public static class LoggingHelpers
    {
        /// <summary>
        /// Folder of the log file.
        /// </summary>
        public static string LogDirectory
        {
            get { return Path.GetDirectoryName(AppLogger.GetLogFilePath()); }
        }

        /// <summary>
        /// Creates an empty, uniquely named file in the directory and returns its path; the caller
        /// writes the report into it.
        /// </summary>
        public static string CreateDumpFile(string directory, string prefix)
        {
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss_") + Guid.NewGuid().ToString("N").Substring(0, 8) + ".zip");
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }
    }
}
