/*
 * Keeps an oldest-first list of activity entries with a size cap, and recomputes every entry's age
 * text against the current clock when Refresh or RefreshAges runs.
 */
using System;
using System.Collections.Generic;

public class ActivityLog
{
  public static int MaxEntries = 40;
  public List<ActivityEntry> Entries;
  public bool IsDirty;
  public object Context;

  public ActivityLog()
  {
    this.Entries = new List<ActivityEntry>();
    this.IsDirty = false;
  }

  public static ActivityLog Refresh(ActivityLog log)
  {
    log.RefreshAges();
    return log;
  }

  public void RefreshAges()
  {
    foreach (ActivityEntry entry in this.Entries)
      entry.Age = entry.FormatAge();
  }

  public void Add(string source, string destination, string fileName, string status, DateTime timestamp)
  {
    ActivityEntry entry = new ActivityEntry(source, destination, fileName, status, timestamp);
    // With the default cap of 40, adding a 41st entry first removes index 0, so the count stays at
    // 40.
    if (this.Entries.Count >= ActivityLog.MaxEntries)
      this.Entries.RemoveAt(0);
    this.Entries.Add(entry);
  }
}
