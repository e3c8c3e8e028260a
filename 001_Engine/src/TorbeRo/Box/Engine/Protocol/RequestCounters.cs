using System.Collections.Generic;

namespace TorbeRo.Box.Engine.Protocol
{
    /// <summary>
    /// Counts the requests made per operation name; the Diagnostic dialog reloads (restarts) the
    /// count when it shows the counters.
    /// </summary>
    public class RequestCounters
    {
        private static readonly RequestCounters m_instance = new RequestCounters();
        private readonly Dictionary<string, long> m_counts = new Dictionary<string, long>();

        public static RequestCounters Instance
        {
            get { return m_instance; }
        }

        public void Reload()
        {
            lock (m_counts)
            {
                m_counts.Clear();
            }
        }
    }
}
