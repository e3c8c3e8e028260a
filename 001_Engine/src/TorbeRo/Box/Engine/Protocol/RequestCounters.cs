namespace TorbeRo.Box.Engine.Protocol
{
    /// <summary>
    /// The request counters the Diagnostic dialog reloads when it shows them. No request is
    /// counted in this build, so there is nothing to reload.
    /// </summary>
    public class RequestCounters
    {
        private static readonly RequestCounters m_instance = new RequestCounters();

        public static RequestCounters Instance
        {
            get { return m_instance; }
        }

        public void Reload()
        {
        }
    }
}
