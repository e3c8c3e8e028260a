using System;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// The sync history as the History page reads it: ActivityLog under the tray's names.
    /// </summary>
    public class HistoryLog : ActivityLog
    {
        public static int HistorySizeMax
        {
            get { return MaxEntries; }
        }

        public System.Collections.Generic.List<ActivityEntry> HistoryItems
        {
            get { return Entries; }
        }

        /// <summary>The log with its time texts brought up to date.</summary>
        public static HistoryLog Refreshed(HistoryLog log)
        {
            lock (log)
                return (HistoryLog)Refresh(log);
        }
    }
}
