using System.IO;
using TorbeRo.Base;
using TorbeRo.Box.Engine;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Logging part of the product settings: the level and the folder of the log file.
    /// </summary>
    public class LoggingOptions
    {
        public LoggingLevel Level { get; set; }

        public string LogFile { get; set; }

        public LoggingOptions()
        {
            Level = LoggingLevel.lInformation;
            LogFile = Path.Combine(Path.GetDirectoryName(ProductSettings.ProductSettingsFullPath), "Logs");
        }
    }
}
