/*
 * Holds one transfer event for display: source, destination, file, status, time and an age text.
 * The age text starts from a string-table default and is rebuilt only when FormatAge is called,
 * which ActivityLog does for each entry. The aliases at the end expose the same fields under the
 * names a history view binds to.
 */
using StringTables;
using System;

public class ActivityEntry
{
  public string Source;
  public string Destination;
  public string FileName;
  public DateTime Timestamp;
  public string Age;
  public bool IsVisible;
  public long Bytes;
  public string Status;

  public ActivityEntry(string source, string destination, string fileName, string status, DateTime timestamp)
  {
    this.Source = source;
    this.Destination = destination;
    this.FileName = fileName;
    this.Timestamp = timestamp;
    this.Age = StringTable.StringEntry107();
    this.IsVisible = true;
    this.Status = status;
  }

  public string FormatAge()
  {
    TimeSpan span = DateTime.Now - this.Timestamp;
    string str = span.Seconds.ToString() + StringTable.StringEntry284();
    // Each later check overwrites the text, so the largest nonzero unit wins. For example, 2 hours
    // 5 minutes gives the hours format with "2".
    if (span.Minutes > 0)
      str = string.Format(StringTable.StringEntry285(), span.Minutes.ToString());
    if (span.Hours > 0)
      str = string.Format(StringTable.StringEntry286(), span.Hours.ToString());
    if (span.Days > 0)
      str = string.Format(StringTable.StringEntry287(), span.Days.ToString());
    return str;
  }

  // The names the History page reads.
  public string Name => this.FileName;
  public string Path => this.Destination;
  public string Event => this.Status;
  public string Time => this.Age;
  public bool IsNew { get => this.IsVisible; set => this.IsVisible = value; }
}
