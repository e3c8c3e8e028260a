using System.Xml.Serialization;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// Sync started by the user only, or automatically every sync period. auto is the settings
    /// file's other name of Automatic.
    /// </summary>
    public enum ManualAuto
    {
        Manual = 0,
        Automatic = 1,
        [XmlIgnore] auto = Automatic
    }

    public enum YesNo
    {
        _No = 0,
        _Yes = 1
    }

    /// <summary>
    /// Which side wins when a file changed on both sides.
    /// </summary>
    public enum DateProirity
    {
        Newer = 0,
        Local,
        Remote
    }
}
