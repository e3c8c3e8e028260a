namespace TorbeRo.Shared.Diagnostics
{
    /// <summary>
    /// The connections whose requests the Diagnostic dialog shows counted. No request is counted
    /// in this build, so there are none to reload.
    /// </summary>
    public static class RequestCounterLog
    {
        public static void ReloadConnections()
        {
        }
    }
}
