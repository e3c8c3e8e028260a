using System;
using System.Diagnostics;
using System.Threading;

namespace TorbeRo.Base.Options
{
    /// <summary>
    /// A bandwidth limit for one direction, shared by all transfers running in that direction:
    /// Throttle holds a transfer back so the bytes per second stay under the limit.
    /// </summary>
    public class Bandwidth
    {
        private readonly object sync = new object();
        private bool enabled;
        private long limit;
        private readonly Stopwatch window = Stopwatch.StartNew();
        private long windowBytes;

        public void SetEnabled(bool value)
        {
            lock (sync)
                enabled = value;
        }

        /// <summary>Bytes per second; 0 or less means no limit.</summary>
        public void SetLimit(long bytesPerSecond)
        {
            lock (sync)
                limit = bytesPerSecond;
        }

        public void Throttle(int bytes)
        {
            double wait;
            lock (sync)
            {
                if (!enabled || limit <= 0)
                    return;
                if (window.Elapsed.TotalSeconds >= 1.0)
                {
                    window.Restart();
                    windowBytes = 0;
                }
                windowBytes += bytes;
                wait = (double)windowBytes / limit - window.Elapsed.TotalSeconds;
            }
            if (wait > 0)
                Thread.Sleep(TimeSpan.FromSeconds(Math.Min(wait, 60)));
        }
    }

    public static class TransferLimits
    {
        private static readonly Bandwidth upload = new Bandwidth();
        private static readonly Bandwidth download = new Bandwidth();

        public static Bandwidth GetUpload()
        {
            return upload;
        }

        public static Bandwidth GetDownload()
        {
            return download;
        }
    }
}
