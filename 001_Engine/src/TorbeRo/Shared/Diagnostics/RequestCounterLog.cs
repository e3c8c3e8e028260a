using System.Collections.Generic;
using TorbeRo.Box.Engine;

namespace TorbeRo.Shared.Diagnostics
{
    /// <summary>
    /// Names of the connections (registered accounts) whose requests are counted.
    /// </summary>
    public static class RequestCounterLog
    {
        private static readonly List<string> m_connections = new List<string>();

        public static void ReloadConnections()
        {
            lock (m_connections)
            {
                m_connections.Clear();
                foreach (SolleToAccountSettings account in ProductSettings.RegisteredAccounts.CBSettingsCollection)
                {
                    m_connections.Add(account.Settings == null ? string.Empty : account.Settings.Name);
                }
            }
        }
    }
}
