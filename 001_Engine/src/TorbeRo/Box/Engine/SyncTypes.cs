using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// What the engine does with an item (the engine's members), and how the tray names actions
    /// and results (Copy ... A8FilesSent). DeleteFromCloud is the plain cloud delete.
    /// </summary>
    public enum SyncActionType
    {
        UploadToCloudNormal,
        UploadToCloudEncrypted,
        UploadMarker,
        UploadMarkerNormal,
        UploadMarkerEncrypted,
        DownloadFromCloudNormal,
        DownloadFromCloudEncrypted,
        DeleteFromCloudNormal,
        DeleteFromCloudEncrypted,
        DeleteFromLocal,
        ReleaseMarker,
        Copy,
        Move,
        Download,
        Upload,
        Delete,
        LocalUnchanged,
        RemoteUnchanged,
        ExcludedByRule,
        ExcludedByExtension,
        A8FilesSent,
        DeleteFromCloud = DeleteFromCloudNormal
    }

    /// <summary>Which options page a trouble is mended on (two names for each of the four).</summary>
    public enum TroubleTab
    {
        None,
        General,
        Schedule,
        Pairs,
        Storage,
        Login = General,
        Upgrade = Schedule,
        Connection = Pairs,
        WaitFolder = Storage
    }

    /// <summary>State of a marker row of the sync database.</summary>
    public enum MarkerStatus
    {
        NotPresentInBase,
        Present,
        Released
    }

    /// <summary>One decided action: the file (path relative to the pair's folders) and what to do.</summary>
    public class SyncAction
    {
        public SyncAction(string filePath, SyncActionType actionType)
        {
            FilePath = filePath;
            ActionType = actionType;
        }

        public string FilePath { get; private set; }

        public SyncActionType ActionType { get; private set; }
    }

    public class ActionResult
    {
        public ActionResult(SyncItem item, SyncAction action, SyncActionType actionType, QueueItemStatus status, List<CommandItem> commands)
        {
            Item = item;
            Action = action;
            ActionType = actionType;
            Status = status;
            Commands = commands;
        }

        public SyncItem Item { get; private set; }

        public SyncAction Action { get; private set; }

        public SyncActionType ActionType { get; private set; }

        public QueueItemStatus Status { get; set; }

        public List<CommandItem> Commands { get; private set; }
    }

    public class SyncStatus
    {
        public SyncStatus(SyncItem item, SyncActionType actionType, int done, int total, string message, string error)
        {
            Item = item;
            ActionType = actionType;
            Done = done;
            Total = total;
            Message = message;
            Error = error;
        }

        public SyncItem Item { get; private set; }

        public SyncActionType ActionType { get; private set; }

        public int Done { get; set; }

        public int Total { get; set; }

        public string Message { get; set; }

        public string Error { get; set; }
    }

    public class CommandResultArgs : EventArgs
    {
        public CommandResultArgs(ActionResult result)
        {
            Result = result;
        }

        public ActionResult Result { get; private set; }
    }

    public class SyncResultArgs : EventArgs
    {
        public SyncResultArgs(SyncStatus status)
        {
            Status = status;
        }

        public SyncStatus Status { get; private set; }
    }

    /// <summary>Counts of a sync cycle so far (progress) or at its end (completion).</summary>
    public class SyncActionEventArgs : EventArgs
    {
        public SyncActionEventArgs(int actions, int faults, string message, SyncActionType actionType)
        {
            Details = new Summary { Actions = actions, Faults = faults, Message = message, ActionType = actionType };
        }

        public Summary Details { get; private set; }

        public class Summary
        {
            public int Actions;
            public int Faults;
            public string Message;
            public SyncActionType ActionType;
        }
    }
}
