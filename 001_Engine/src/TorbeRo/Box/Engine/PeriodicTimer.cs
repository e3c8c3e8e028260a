using System.Threading;

namespace TorbeRo.Box.Engine
{
    /// <summary>ScheduledTimer under the name the tray uses; times are in seconds.</summary>
    public class PeriodicTimer : ScheduledTimer
    {
        public PeriodicTimer(TimerCallback callback) : base(callback) { }

        public void Change(long dueSeconds, long periodSeconds)
        {
            Stop();
            Start(dueSeconds, periodSeconds);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
