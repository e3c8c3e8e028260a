using System;
using System.Threading;

namespace TorbeRo.Client.SG
{
    /// <summary>
    /// Base of the MBS service wrappers: runs a call and, with a cancel token, returns as soon as
    /// the token is cancelled (the call itself is left to finish and its result dropped).
    /// </summary>
    public class MBSWebProxyBase
    {
        protected static T RunAction<T>(Func<T> action, CancelToken cancel)
        {
            if (cancel == null)
            {
                return action();
            }
            if (cancel.IsCancelled)
            {
                throw new OperationCanceledException();
            }

            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        result = action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    try { done.Set(); } catch (ObjectDisposedException) { }
                });
                if (WaitHandle.WaitAny(new WaitHandle[] { done, cancel.WaitHandle }) != 0)
                {
                    throw new OperationCanceledException();
                }
            }
            if (error != null)
            {
                throw error;
            }
            return result;
        }
    }
}
