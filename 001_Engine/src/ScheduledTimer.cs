/*
 * Wraps a threading timer that is created stopped and is started or stopped with due and period
 * times in seconds.
 */
using System;
using System.Threading;

public class ScheduledTimer
{
	private readonly Timer timer;

	public bool IsRunning;

	public ScheduledTimer(TimerCallback callback)
	{
		timer = new Timer(callback, null, Timeout.Infinite, Timeout.Infinite);
	}

	public void Start(long dueSeconds, long periodSeconds)
	{
		// A call while running is ignored, so new times need Stop first.
		if (IsRunning)
		{
			return;
		}
		timer.Change(TimeSpan.FromSeconds(dueSeconds), TimeSpan.FromSeconds(periodSeconds));
		IsRunning = true;
	}

	public void Stop()
	{
		if (!IsRunning)
		{
			return;
		}
		timer.Change(Timeout.Infinite, Timeout.Infinite);
		IsRunning = false;
	}
}
