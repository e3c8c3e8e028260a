/*
 * Pairs a source and target sync item with per-transfer flags and a priority. The priority starts
 * at zero, and both texts start from the same string-table entry.
 */
using StringTables;

public class TransferOptions
{
  public SyncItem SourceItem;
  public SyncItem TargetItem;
  public bool IsSkipped;
  public bool IsEncrypted;
  public bool IsForced;
  public int Priority;
  public string ErrorMessage;
  public string Note;

  public TransferOptions()
  {
    this.Priority = 0;
    this.ErrorMessage = StringTable.StringEntry107();
    this.Note = StringTable.StringEntry107();
  }
}
