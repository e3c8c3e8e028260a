/*
 * QueueManager is a singleton that builds TransferQueues with either three worker threads or one.
 * A TransferQueue keeps one linked list of waiting entries guarded by one lock: Enqueue adds
 * entries and wakes the workers, and each worker takes the front entry, runs it outside the lock
 * and reports its start and finish through events. Nothing runs until StartTransferManager is
 * called. StopTransferManager makes the workers return and reports entries still waiting as
 * Cancelled. Events are raised on worker threads, or on the thread that stops the queue, so
 * listeners handle their own threading.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TorbeRo.Client.Command.CommandQueue
{
    public class QueueManager
    {
        private static readonly QueueManager instance = new QueueManager();

        public static QueueManager Instance()
        {
            return instance;
        }

        /// <param name="multiThreaded">run several commands at once (else one after another)</param>
        /// <param name="notifyTaskFinished">raise TaskFinished each time the queue runs empty</param>
        public TransferQueue CreateNew(bool multiThreaded, bool notifyTaskFinished)
        {
            // With one worker, commands run strictly one at a time in list order; with three, up
            // to three run at once and may finish in any order.
            return new TransferQueue(multiThreaded ? 3 : 1, notifyTaskFinished);
        }
    }

    /// <summary>
    /// Runs queued commands on worker threads. Each command raises ItemStarted before it runs and
    /// ItemFinished (Completed or Failed) after; TaskFinished follows when nothing is left. Stopping
    /// the manager reports the commands still waiting as Cancelled.
    /// </summary>
    public class TransferQueue
    {
        private readonly object sync = new object();
        private readonly LinkedList<QueueEntry> waiting = new LinkedList<QueueEntry>();
        private readonly int workerCount;
        private readonly bool notifyTaskFinished;
        /// <summary>
        /// running gates the workers' loop and makes a second start do nothing; active counts
        /// commands taken off the list but not yet finished, so TaskFinished waits until the list
        /// is empty and every worker is idle.
        /// </summary>
        private bool running;
        private int active;

        public event EventHandler TaskFinished;

        public event EventHandler<QueueResult> ItemFinished;

        public event ItemStartedEventHandler ItemStarted;

        internal TransferQueue(int workerCount, bool notifyTaskFinished)
        {
            this.workerCount = workerCount;
            this.notifyTaskFinished = notifyTaskFinished;
        }

        public void StartTransferManager()
        {
            lock (sync)
            {
                if (running)
                    return;
                running = true;
            }
            // Threads are started outside the lock; the flag set above already stops a concurrent
            // second call from starting another set.
            for (int i = 0; i < workerCount; i++)
                new Thread(Work) { IsBackground = true, Name = "Transfer " + i }.Start();
        }

        public void StopTransferManager()
        {
            List<QueueEntry> dropped;
            lock (sync)
            {
                // Clearing running before PulseAll makes every waiting worker wake and return; a
                // worker busy with a command finishes it and returns on its next pass. The waiting
                // entries are copied and cleared under the lock so no worker can take one, then
                // reported outside it.
                running = false;
                dropped = new List<QueueEntry>(waiting);
                waiting.Clear();
                Monitor.PulseAll(sync);
            }
            foreach (QueueEntry entry in dropped)
            {
                entry.status = QueueItemStatus.Cancelled;
                Raise(() => ItemFinished?.Invoke(this, new QueueResult(entry.Command(), QueueItemStatus.Cancelled)));
            }
        }

        public void Enqueue(List<QueueEntry> entries)
        {
            lock (sync)
            {
                foreach (QueueEntry entry in entries)
                {
                    // Each urgent entry goes to the front, so several urgent entries in one call
                    // end up reversed: urgent A then B gives B, A, then the older entries.
                    if (entry.IsUrgent())
                        waiting.AddFirst(entry);
                    else
                        waiting.AddLast(entry);
                }
                Monitor.PulseAll(sync);
            }
        }

        private void Work()
        {
            while (true)
            {
                QueueEntry entry;
                lock (sync)
                {
                    // The condition is checked again after every wake, because PulseAll wakes all
                    // workers while only some will find an entry.
                    while (running && waiting.Count == 0)
                        Monitor.Wait(sync);
                    if (!running)
                        return;
                    entry = waiting.First.Value;
                    waiting.RemoveFirst();
                    active++;
                }
                // The command runs outside the lock so other workers can take entries meanwhile;
                // an exception is logged and becomes Failed, and the worker carries on with the
                // next entry.
                entry.status = QueueItemStatus.Processing;
                Raise(() => ItemStarted?.Invoke(this, new ItemStartedEventArgs(entry)));
                try
                {
                    entry.Command().Execute();
                    entry.status = QueueItemStatus.Completed;
                }
                catch (Exception ex)
                {
                    Log.Error("Transfer command failed: " + entry.Command().Target().GetFullPath(), ex);
                    entry.status = QueueItemStatus.Failed;
                }
                Raise(() => ItemFinished?.Invoke(this, new QueueResult(entry.Command(), entry.status)));
                bool drained;
                // active is decremented under the lock, so only the worker that brings it to zero
                // while nothing is waiting raises TaskFinished; with two workers, the first to
                // finish sees active 1 and stays silent.
                lock (sync)
                {
                    active--;
                    drained = waiting.Count == 0 && active == 0;
                }
                if (drained && notifyTaskFinished)
                    Raise(() => TaskFinished?.Invoke(this, EventArgs.Empty));
            }
        }

        /// <summary>A failing listener must not end the worker thread.</summary>
        private static void Raise(Action raise)
        {
            // Exceptions from a listener are logged and swallowed, so the loop in Work keeps
            // running.
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                Log.Error("Transfer queue listener failed", ex);
            }
        }
    }
}
