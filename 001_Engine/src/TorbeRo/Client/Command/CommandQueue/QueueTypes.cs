/*
 * Defines what a transfer queue passes around: an entry that wraps a command with its urgency and
 * a status the queue updates, the status values, and the event arguments for a command starting
 * and finishing. An entry is created as Waiting; the queue moves it to Processing when a worker
 * takes it, then to Completed or Failed once it has run, or to Cancelled if the queue stops before
 * it runs.
 */
using System;

namespace TorbeRo.Client.Command.CommandQueue
{
    /// <summary>Identifies the request a queued command belongs to.</summary>
    public interface IQueueItemId
    {
    }

    public enum QueueItemStatus
    {
        Waiting,
        Processing,
        Completed,
        Failed,
        Cancelled
    }

    /// <summary>One command waiting in, or running in, a transfer queue.</summary>
    public class QueueEntry
    {
        private readonly CommandItem command;
        private readonly bool urgent;
        /// <summary>
        /// Volatile because worker threads write the status while other threads read it through
        /// Status(); internal so TransferQueue can set it without a public setter.
        /// </summary>
        internal volatile QueueItemStatus status = QueueItemStatus.Waiting;

        /// <param name="urgent">true puts the command before the ones already waiting</param>
        public QueueEntry(CommandItem command, bool urgent)
        {
            this.command = command;
            this.urgent = urgent;
        }

        public CommandItem Command()
        {
            return command;
        }

        public QueueItemStatus Status()
        {
            return status;
        }

        public bool IsUrgent()
        {
            return urgent;
        }
    }

    public delegate void ItemStartedEventHandler(object sender, ItemStartedEventArgs e);

    public class ItemStartedEventArgs : EventArgs
    {
        private readonly QueueEntry item;

        public ItemStartedEventArgs(QueueEntry item)
        {
            this.item = item;
        }

        public QueueEntry Item()
        {
            return item;
        }
    }

    /// <summary>
    /// Holds the status passed in when the event is raised in a readonly field, so a listener sees
    /// the outcome as it was reported, whatever the entry's own status does later.
    /// </summary>
    public class QueueResult : EventArgs
    {
        private readonly CommandItem command;
        private readonly QueueItemStatus status;

        public QueueResult(CommandItem command, QueueItemStatus status)
        {
            this.command = command;
            this.status = status;
        }

        public CommandItem Command()
        {
            return command;
        }

        public QueueItemStatus Status()
        {
            return status;
        }
    }
}
