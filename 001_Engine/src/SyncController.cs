/*
 * Turns sync actions into storage commands, queues them on a transfer queue, and turns the queue's
 * callbacks into this class's own events. QueueSyncAction builds a CommandRequest and records an
 * ActionResult and a SyncStatus keyed by that request before it enqueues the commands. The queue
 * handlers find those records through each command's Request() and raise ItemStarted or
 * ItemStatusChanged. Start swaps in a fresh queue, and StateChanged fires when the queue reports a
 * finished task.
 */
using TorbeRo.Base.Exceptions;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Options;
using StringTables;
using System;
using System.Collections.Generic;
using System.Globalization;

internal class SyncController
{
  /// <summary>
  /// Replaced by InitQueue at construction and again on each Start.
  /// </summary>
  private TransferQueue queue;
  public bool Running;
  /// <summary>
  /// Keyed by the request built in QueueSyncAction. Entries are removed only by ClearJobs, and each
  /// access happens under a lock on the dictionary.
  /// </summary>
  private readonly Dictionary<IQueueItemId, ActionResult> actionResults = new Dictionary<IQueueItemId, ActionResult>();
  private readonly Dictionary<IQueueItemId, SyncStatus> actionStatuses = new Dictionary<IQueueItemId, SyncStatus>();

  public event EventHandler<CommandResultArgs> ItemStatusChanged;

  public event EventHandler<EventArgs> StateChanged;

  public event EventHandler<SyncResultArgs> ItemStarted;

  public SyncController()
  {
    this.InitQueue();
  }

  private void InitQueue()
  {
    // Unhooks the handlers from the previous queue so that it can no longer raise events into this
    // controller.
    if (this.queue != null)
    {
      this.queue.TaskFinished -= new EventHandler(this.OnQueueTaskFinished);
      this.queue.ItemFinished -= new EventHandler<QueueResult>(this.OnQueueItemFinished);
      this.queue.ItemStarted -= new ItemStartedEventHandler(this.OnQueueItemStarted);
    }
    this.queue = QueueManager.Instance().CreateNew(true, true);
    this.queue.StartTransferManager();
    this.queue.TaskFinished += new EventHandler(this.OnQueueTaskFinished);
    this.queue.ItemFinished += new EventHandler<QueueResult>(this.OnQueueItemFinished);
    this.queue.ItemStarted += new ItemStartedEventHandler(this.OnQueueItemStarted);
  }

  public void Start()
  {
    try
    {
      // The old queue's transfer manager is stopped before InitQueue replaces it. Running becomes
      // true only if both steps succeed, and any failure is logged and swallowed.
      this.queue.StopTransferManager();
      this.InitQueue();
      this.Running = true;
    }
    catch (Exception ex)
    {
      Log.ErrorFormat(StringTable.StringEntry313(), ex);
    }
  }

  public void Stop()
  {
    this.Running = false;
  }

  /// <summary>
  /// After clearing, commands still in the queue find no record: the start handler returns early,
  /// and the finish handler's lookup throws and is logged.
  /// </summary>
  public void ClearJobs()
  {
    lock (this.actionResults)
    {
      if (this.actionResults != null)
        this.actionResults.Clear();
    }
    lock (this.actionStatuses)
    {
      if (this.actionStatuses != null)
        this.actionStatuses.Clear();
    }
  }

  public bool IsRunning()
  {
    return this.Running;
  }

  private void OnQueueItemStarted(object sender, ItemStartedEventArgs e)
  {
    try
    {
      // Only items reported as Processing whose request was registered by QueueSyncAction get past
      // these checks.
      if (e == null || e.Item().Status() != QueueItemStatus.Processing)
        return;
      lock (this.actionStatuses)
      {
        if (!this.actionStatuses.ContainsKey(e.Item().Command().Request()))
          return;
        SyncStatus status = this.actionStatuses[e.Item().Command().Request()];
        // A DeleteFromLocal action is announced only when the started command is the delete of the
        // tracked item. Other action types are announced for any of their commands.
        if (status.ActionType == SyncActionType.DeleteFromLocal)
        {
          if (e.Item().Command().Type() == CommandType.Delete && e.Item().Command().Target() == status.Item.Item)
            this.RaiseItemStarted(status);
        }
        else
          this.RaiseItemStarted(status);
      }
    }
    catch (Exception ex)
    {
      Log.Error(string.Format(StringTable.StringEntry314(), ex));
      throw;
    }
  }

  private void OnQueueItemFinished(object sender, QueueResult e)
  {
    try
    {
      ActionResult result;
      lock (this.actionResults)
      {
        // The indexer throws for a request that was never registered or has been cleared; the
        // catch below logs it.
        result = this.actionResults[e.Command().Request()];
        // For DeleteFromLocal, results from any command other than the delete of the tracked item
        // return early, which also skips the disposal step at the end.
        if (result.ActionType == SyncActionType.DeleteFromLocal)
        {
          if (e.Command().Type() == CommandType.Delete && e.Command().Target() == result.Item.Item)
            result.Status = e.Status();
          else
            return;
        }
        else
        {
          result.Status = e.Status();
          // A failed delete of the tracked item whose error is Status404Exception gets a status
          // text from the string table.
          if (e.Command().Type() == CommandType.Delete && e.Command().Target() == result.Item.Item && (result.Status == QueueItemStatus.Failed && e.Command().Error() is Status404Exception))
            result.Item.StatusText = StringTable.StringEntry302();
        }
        // Any status other than Completed is stored as Failed, overwriting the value just copied
        // from the queue.
        if (e.Status() != QueueItemStatus.Completed)
        {
          lock (this.actionResults)
            result.Status = QueueItemStatus.Failed;
        }
        // A Transfer command for DeleteFromCloud raises ItemStatusChanged only when the item's
        // settings are AzureSettings. Every other combination raises it.
        if (e.Command().Type() == CommandType.Transfer)
        {
          if (result.ActionType == SyncActionType.DeleteFromCloud)
          {
            if (result.Item.Item.GetSettings() is AzureSettings)
              this.RaiseItemStatusChanged(result);
          }
          else
            this.RaiseItemStatusChanged(result);
        }
        else
          this.RaiseItemStatusChanged(result);
      }
      // Once the lock is released, a request whose processor is a PhysicalFileProcessor has the
      // object returned by Handle() disposed.
      if (e.Command().Request() == null || !(((CommandRequest) e.Command().Request()).Processor() is PhysicalFileProcessor))
        return;
      ((PhysicalFileProcessor) ((CommandRequest) e.Command().Request()).Processor()).Handle().Dispose();
    }
    catch (Exception ex)
    {
      Log.ErrorFormat(StringTable.StringEntry315(), ex);
    }
  }

  private void OnQueueTaskFinished(object sender, EventArgs e)
  {
    this.RaiseStateChanged();
  }

  private void RaiseItemStatusChanged(ActionResult result)
  {
    // Each Raise method returns when nothing is subscribed. Otherwise the handlers run on the
    // calling thread, which is the queue's thread for the queue callbacks.
    if (this.ItemStatusChanged == null)
      return;
    this.ItemStatusChanged(this, new CommandResultArgs(result));
  }

  private void RaiseStateChanged()
  {
    if (this.StateChanged == null)
      return;
    this.StateChanged(this, new EventArgs());
  }

  private void RaiseItemStarted(SyncStatus status)
  {
    if (this.ItemStarted == null)
      return;
    this.ItemStarted(this, new SyncResultArgs(status));
  }

  public CommandFactory ResolveSettingsHandler(Settings settings)
  {
    CommandFactory factory;
    // Uses the same type order as StorageFactory.CreateProvider. An unmatched type throws
    // NotImplementedException.
    if (settings is PhysicalFileSettings)
      factory = PhysicalCommandFactory.Instance();
    else if (settings is S3SettingsBase)
      factory = S3CommandFactory.Instance();
    else if (settings is AzureSettings)
      factory = AzureCommandFactory.Instance();
    else if (settings is GoogleSettings)
      factory = GoogleCommandFactory.Instance();
    else
      throw new NotImplementedException();
    return factory;
  }

  public string GetTimestamp()
  {
    DateTime now = DateTime.Now;
    // Local time in the current culture, then a string-table separator, then an account label
    // built from another string-table entry.
    return now.ToString(CultureInfo.CurrentCulture) + StringTable.StringEntry2() + SyncEngine.BuildAccountLabel(StringTable.StringEntry316());
  }

  public string PrefixFileName(string prefix, string path)
  {
    // Keeps the text after the last backslash or slash and puts the prefix in front. Example:
    // prefix "X_" and path "C:\a\b.txt" give "X_b.txt". A path with no separator is prefixed as a whole.
    string fileName = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
    fileName = fileName.Insert(0, prefix);
    Log.InfoFormat(StringTable.StringEntry317(), path, fileName);
    return fileName;
  }

  /// <summary>
  /// Returns false, after logging, if any step throws, and true once the commands are enqueued.
  /// Both records are added before Enqueue, so the queue callbacks can find them.
  /// </summary>
  public bool QueueSyncAction(SyncItem item, SyncAction action, string localPath, StorageFolder target, SyncActionType actionType, bool useEncryption)
  {
    try
    {
      List<StorageItem> items = new List<StorageItem>()
      {
        item.Item
      };
      // The provider is built from the item's own settings and is used only to resolve folders
      // from localPath.
      StorageBase storage = StorageFactory.CreateProvider(item.Item.GetSettings());
      if (target == null)
        target = storage.GetFolder(localPath, true);
      CommandFactory factory = this.ResolveSettingsHandler(target.GetSettings());
      Log.InfoFormat(StringTable.StringEntry318(), localPath, target.GetName(), actionType.ToString());
      CommandRequest request = null;
      switch (actionType)
      {
        case SyncActionType.UploadToCloudNormal:
        case SyncActionType.UploadToCloudEncrypted:
        case SyncActionType.UploadMarker:
        case SyncActionType.UploadMarkerNormal:
        case SyncActionType.UploadMarkerEncrypted:
          // Upload and download actions build a request only for files. For a folder, request
          // stays null and the Transfer fallback below is used.
          if (item.IsFile)
          {
            StorageFolder source = storage.GetFolder(localPath, true);
            request = new CommandRequest(items, CommandType.Upload, source, target, factory.CreateOptions());
          }
          break;
        case SyncActionType.DownloadFromCloudNormal:
        case SyncActionType.DownloadFromCloudEncrypted:
          if (item.IsFile)
          {
            StorageFolder source = storage.GetFolder(localPath, true);
            CommandOptions options = factory.CreateOptions();
            // The output name is FeatureGate.ProductCode followed by the last segment of
            // action.FilePath. For example, "a\b.txt" gives the product code followed by "b.txt".
            options.SetFileName(this.PrefixFileName(FeatureGate.ProductCode, action.FilePath));
            request = new CommandRequest(items, CommandType.Upload, source, target, options);
          }
          break;
        case SyncActionType.DeleteFromCloudNormal:
        case SyncActionType.DeleteFromCloudEncrypted:
          if (item.IsFile)
            request = new CommandRequest(items, CommandType.Delete, target, null, new DeleteOptions(SyncEngine.TrashDisabled));
          break;
        case SyncActionType.DeleteFromLocal:
        case SyncActionType.ReleaseMarker:
          // Local deletes and marker releases build a delete request for files and folders alike,
          // passing target and a null second folder.
          request = new CommandRequest(items, CommandType.Delete, target, null, new DeleteOptions(SyncEngine.TrashDisabled));
          break;
      }
      // Any case left without a request, including unlisted action types, becomes a Transfer
      // request over the target that uses the item's context.
      if (request == null)
        request = new CommandRequest(new List<StorageItem>()
        {
          target
        }, CommandType.Transfer, item.Item.GetContext());
      List<CommandItem> commands = factory.CreateCommands(request);
      List<QueueEntry> entries = new List<QueueEntry>(commands.Count);
      foreach (CommandItem command in commands)
      {
        // These casts need each command from the factory to be a TransferCommandItem; if one is
        // not, the cast throws and the method returns false.
        if (useEncryption)
        {
          // Encrypted downloads take PasswordPrev and encrypted uploads take Password. The flag,
          // the algorithm and the key size come from the same options in both cases.
          if (actionType == SyncActionType.DownloadFromCloudEncrypted)
          {
            ((TransferCommandItem) command).Encryption().UseEncryption = ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption;
            ((TransferCommandItem) command).Encryption().Algorithm = ProductSettings.Instance.CommonOptions.CoEncryption.Algorithm;
            ((TransferCommandItem) command).Encryption().KeySize = ProductSettings.Instance.CommonOptions.CoEncryption.KeySize;
            ((TransferCommandItem) command).Encryption().Password = ProductSettings.Instance.CommonOptions.CoEncryption.PasswordPrev;
          }
          if (actionType == SyncActionType.UploadToCloudEncrypted)
          {
            ((TransferCommandItem) command).Encryption().UseEncryption = ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption;
            ((TransferCommandItem) command).Encryption().Algorithm = ProductSettings.Instance.CommonOptions.CoEncryption.Algorithm;
            ((TransferCommandItem) command).Encryption().KeySize = ProductSettings.Instance.CommonOptions.CoEncryption.KeySize;
            ((TransferCommandItem) command).Encryption().Password = ProductSettings.Instance.CommonOptions.CoEncryption.Password;
          }
        }
        entries.Add(new QueueEntry(command, false));
      }
      // Starts as Processing, and each finish callback then overwrites the status.
      ActionResult result = new ActionResult(item, action, actionType, QueueItemStatus.Processing, commands);
      lock (this.actionResults)
        this.actionResults.Add(request, result);
      SyncStatus status = new SyncStatus(item, actionType, 0, 0, StringTable.StringEntry107(), StringTable.StringEntry107());
      lock (this.actionStatuses)
        this.actionStatuses.Add(request, status);
      this.queue.Enqueue(entries);
    }
    catch (Exception ex)
    {
      Log.ErrorFormat(StringTable.StringEntry319(), ex);
      return false;
    }
    return true;
  }
}
