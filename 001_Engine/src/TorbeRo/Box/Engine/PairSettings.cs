using System;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// One sync folder pair: a local folder kept in sync with a registered account (AccountID =
    /// the account's Settings.ID).
    /// </summary>
    public class PairSettings : ICloneable
    {
        public Guid AccountID { get; set; }

        public string Name { get; set; }

        public string LocalFolder { get; set; }

        public bool Active { get; set; }

        public int PausedByMarker { get; set; }

        /// <summary>
        /// Set when the pair was created or switched on/off, until the engine has taken it in.
        /// </summary>
        public bool StatusChanged = true;

        public PairSettings()
        {
            Active = true;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
