using System.Xml.Serialization;

namespace TorbeRo.Base
{
    /// <summary>
    /// Logging level. The settings page names (None, Errors, ...) and the logger names (lOffAll,
    /// lError, ...) are the same values; only the logger names are written to XML.
    /// </summary>
    public enum LoggingLevel
    {
        lOffAll = 0,
        lFatal = 1,
        lError = 2,
        lWarning = 3,
        lInformation = 4,
        lDebug = 5,
        [XmlIgnore] None = lOffAll,
        [XmlIgnore] Critical = lFatal,
        [XmlIgnore] Errors = lError,
        [XmlIgnore] Error = lError,
        [XmlIgnore] Warning = lWarning,
        [XmlIgnore] Information = lInformation,
        [XmlIgnore] Detail = lDebug
    }
}
