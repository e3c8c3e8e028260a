namespace TorbeRo.Base
{
    /// <summary>
    /// Lets a caller stop a long network operation (a connection check, a report upload) it started.
    /// </summary>
    public interface ISyncLock
    {
        bool IsCancelled { get; }
    }

    public interface ICancellableOperation : ISyncLock
    {
        void Cancel();
    }

    public class CancellableOperation : ICancellableOperation
    {
        private volatile bool cancelled;

        public bool IsCancelled
        {
            get { return cancelled; }
        }

        public void Cancel()
        {
            cancelled = true;
        }
    }
}
