using System.Threading;

namespace TorbeRo.Client.SG
{
    /// <summary>
    /// Lets a caller abandon a web service call that MBSWebProxyBase runs for it.
    /// </summary>
    public class CancelToken
    {
        private readonly ManualResetEvent m_cancelled = new ManualResetEvent(false);

        public bool IsCancelled
        {
            get { return m_cancelled.WaitOne(0); }
        }

        internal WaitHandle WaitHandle
        {
            get { return m_cancelled; }
        }

        public void Cancel()
        {
            m_cancelled.Set();
        }
    }
}
