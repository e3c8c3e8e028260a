/*
 * Shows the history log as a two-column list of file names and times, newest at the top, with an
 * icon for each kind of event and a tooltip carrying the path. On Load every log item is marked
 * new, and the whole list is filled once by appending rows. After that, a periodic timer (and the
 * Refresh button, through the same tick method) marshals History_UpdateTimer to the UI thread.
 * That method inserts only items still marked new and updates the time column of the rest. Writing
 * an item's row clears its IsNew flag, so each item is inserted once. BusyFlag objects drop a tick
 * or an on-demand update while one is already running, and historyUpdateLock keeps the
 * list-building methods from overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using System.Threading;

namespace TorbeRo.Box.TrayApp.Controls
{
    public class HistoryListView : UserControl
    {
        /// <summary>
        /// Set while a tick is running, so overlapping ticks return at once; the same instance is
        /// also the lock object for checking and setting the flag.
        /// </summary>
        private readonly BusyFlag timerFlag;
        /// <summary>
        /// Same guard, used only by UpdateOnDemandGuarded.
        /// </summary>
        private readonly BusyFlag updateFlag;
        public PeriodicTimer RefreshTimer;
        /// <summary>
        /// Taken by Load, History_UpdateTimer and UpdateOnDemand, the three methods that read the
        /// history and write rows, so the list is never built by two of them at once.
        /// </summary>
        private readonly object historyUpdateLock;
        private IContainer components;
        private Panel pnlButtons;
        private Button btnRefresh;
        private Panel pnlHistory;
        private ListView lvHistory;
        private ColumnHeader chName;
        private ColumnHeader chTime;
        private ImageList imageList;

        public HistoryListView()
        {
            InitializeComponent();
            if (DesignModeChecker.IsInDesignMode(this))
            {
                return;
            }
            // ImageIndex picks an image by its position, and the event mapping in both update
            // methods relies on this order of adding: event 1 maps to index 0 and event 9 to index
            // 8.
            imageList.Images.Add("upload", Resources.history_upload);
            imageList.Images.Add("download", Resources.history_download);
            imageList.Images.Add("deletefromlocal", Resources.history_deletefromlocal);
            imageList.Images.Add("deletefromcloud", Resources.history_deletefromcloud);
            imageList.Images.Add("recycleBin", Resources.history_recyclebin);
            imageList.Images.Add("upload_error", Resources.history_upload_error);
            imageList.Images.Add("download_error", Resources.history_download_error);
            imageList.Images.Add("deletefromlocal_error", Resources.history_deletefromlocal_error);
            imageList.Images.Add("deletefromcloud_error", Resources.history_deletefromcloud_error);

            // The timer callback runs on a thread-pool thread, so list changes are marshalled to
            // the UI thread in RefreshTimer_Tick.
            RefreshTimer = new PeriodicTimer(new TimerCallback(RefreshTimer_Tick));
            timerFlag = new BusyFlag(false);
            updateFlag = new BusyFlag(false);
            historyUpdateLock = new object();
        }

        /// <summary>
        /// Strips everything up to the last '/' and then up to the last '\\', so mixed separators
        /// work. Example: "a/b\\c.txt" becomes "b\\c.txt" and then "c.txt". A name with no
        /// separator comes back unchanged, and a trailing separator yields an empty string.
        /// </summary>
        private string GetFilename(string fullPath)
        {
            string res = fullPath;
            if (res.Contains("/"))
            {
                res = res.Substring(res.LastIndexOf('/') + 1);
            }
            if (res.Contains("\\"))
            {
                res = res.Substring(res.LastIndexOf('\\') + 1);
            }
            return res;
        }

        private void RefreshTimer_Tick(object state)
        {
            // Returns when the flag is not yet assigned, since the constructor creates the timer
            // before it creates the flags.
            if (timerFlag == null) return;
            lock (timerFlag)
            {
                // A tick that arrives while another is busy is dropped, not queued.
                if (timerFlag.isBusy) return;
                timerFlag.isBusy = true;
            }
            try
            {
                lock (timerFlag)
                {
                    try
                    {
                        // Any exception from marshalling or from the update is logged here, and
                        // the finally block clears the busy flag so later ticks still run.
                        UiHelpers.InvokeOnUiThread(this, new Action(History_UpdateTimer));
                    }
                    catch (Exception ex)
                    {
                        LogFacade.LogErrorFormat(TorbeRo.Box.TrayApp.Properties.Resources.strAConnectorHasProblemsWhenUpdat, ex);
                    }
                }
            }
            finally
            {
                lock (timerFlag)
                {
                    timerFlag.isBusy = false;
                }
            }
        }

        /// <summary>
        /// Runs UpdateOnDemand at most once at a time. A call made while one is busy returns
        /// without updating, and any exception from the update is discarded; the finally block
        /// still clears the flag.
        /// </summary>
        private void UpdateOnDemandGuarded(object state)
        {
            lock (updateFlag)
            {
                if (updateFlag.isBusy) return;
                updateFlag.isBusy = true;
            }
            try
            {
                try
                {
                    UpdateOnDemand();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                lock (updateFlag)
                {
                    updateFlag.isBusy = false;
                }
            }
        }

        private void History_UpdateTimer()
        {
            lock (historyUpdateLock)
            {
                HistoryLog history = HistoryLog.Refreshed(AppState.History);
                // New items go in above the rows already shown, newest first, so a log of items
                // A,B,C gives rows C,B,A.
                for (int i = history.HistoryItems.Count - 1; i >= 0; i--)
                {
                    if (history.HistoryItems[i].IsNew == true)
                    {
                        // An event that matches none of the nine resource strings keeps index 0.
                        int imgIdx = 0;
                        string eventName = history.HistoryItems[i].Event;
                        if (eventName == Resources.strHistoryEvent1)
                            imgIdx = 0;
                        else if (eventName == Resources.strHistoryEvent2)
                            imgIdx = 1;
                        else if (eventName == Resources.strHistoryEvent3)
                            imgIdx = 2;
                        else if (eventName == Resources.strHistoryEvent4)
                            imgIdx = 3;
                        else if (eventName == Resources.strHistoryEvent5)
                            imgIdx = 4;
                        else if (eventName == Resources.strHistoryEvent6)
                            imgIdx = 5;
                        else if (eventName == Resources.strHistoryEvent7)
                            imgIdx = 6;
                        else if (eventName == Resources.strHistoryEvent8)
                            imgIdx = 7;
                        else if (eventName == Resources.strHistoryEvent9)
                            imgIdx = 8;

                        // The row is counted from the top, with the last log item at row 0. With
                        // three items, i = 2 gives row 0 and i = 0 gives row 2.
                        int row = history.HistoryItems.Count - 1 - i;
                        lvHistory.Items.Insert(row, GetFilename(history.HistoryItems[i].Name));
                        lvHistory.Items[row].ImageIndex = imgIdx;
                        // With a path, the tooltip is strPath + Path + strHistoryToolTip + Name;
                        // without one, it is strHistoryToolTip1 + Name.
                        lvHistory.Items[row].ToolTipText = (!string.IsNullOrEmpty(history.HistoryItems[i].Path) ? Resources.strPath + history.HistoryItems[i].Path + Resources.strHistoryToolTip : Resources.strHistoryToolTip1) + history.HistoryItems[i].Name;
                        lvHistory.Items[row].SubItems.Add((history.HistoryItems[i].Time));
                        // Cleared so later ticks treat this item as shown and only refresh its
                        // time.
                        history.HistoryItems[i].IsNew = false;
                        // Keeps one row per log entry, at most HistoryLog.HistorySizeMax, by
                        // dropping the oldest row.
                        if (lvHistory.Items.Count > HistoryLog.HistorySizeMax)
                        {
                            lvHistory.Items.RemoveAt(lvHistory.Items.Count - 1);
                        }

                    }
                    else
                    {
                        // Indexes the shown row directly, taking the same top-down position that
                        // the log order gives, and writes the time only when it differs from the
                        // text already shown.
                        int row = history.HistoryItems.Count - 1 - i;
                        if (lvHistory.Items[row].SubItems[1].Text != history.HistoryItems[i].Time)
                        {
                            lvHistory.Items[row].SubItems[1].Text = history.HistoryItems[i].Time;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a row for every log item, new or not, newest first, and marks each one as shown.
        /// Using Count-1-i as the index of the row just added holds only when the list starts
        /// empty, as it is when Load calls this.
        /// </summary>
        private void UpdateOnDemand()
        {
            lock (historyUpdateLock)
            {
                HistoryLog history = HistoryLog.Refreshed(AppState.History);
                for (int i = history.HistoryItems.Count - 1; i >= 0; i--)
                {
                    int imgIdx = 0;
                    string eventName = history.HistoryItems[i].Event;
                    if (eventName == Resources.strHistoryEvent1)
                        imgIdx = 0;
                    else if (eventName == Resources.strHistoryEvent2)
                        imgIdx = 1;
                    else if (eventName == Resources.strHistoryEvent3)
                        imgIdx = 2;
                    else if (eventName == Resources.strHistoryEvent4)
                        imgIdx = 3;
                    else if (eventName == Resources.strHistoryEvent5)
                        imgIdx = 4;
                    else if (eventName == Resources.strHistoryEvent6)
                        imgIdx = 5;
                    else if (eventName == Resources.strHistoryEvent7)
                        imgIdx = 6;
                    else if (eventName == Resources.strHistoryEvent8)
                        imgIdx = 7;
                    else if (eventName == Resources.strHistoryEvent9)
                        imgIdx = 8;


                    int row = history.HistoryItems.Count - 1 - i;
                    lvHistory.Items.Add(GetFilename(history.HistoryItems[i].Name));
                    lvHistory.Items[row].ImageIndex = imgIdx;
                    lvHistory.Items[row].ToolTipText = (!string.IsNullOrEmpty(history.HistoryItems[i].Path) ? Resources.strPath + history.HistoryItems[i].Path + Resources.strHistoryToolTip : Resources.strHistoryToolTip1) + history.HistoryItems[i].Name;
                    lvHistory.Items[row].SubItems.Add((history.HistoryItems[i].Time));
                    history.HistoryItems[i].IsNew = false;
                }
            }
        }


        private void HistoryListView_Load(object sender, EventArgs e)
        {
            if (DesignModeChecker.IsInDesignMode(this)) return;
            // UpdateOnDemand takes historyUpdateLock again on this same thread; a C# lock is
            // reentrant, so this does not block.
            lock (historyUpdateLock)
            {
                HistoryLog history = HistoryLog.Refreshed(AppState.History);
                for (int i = history.HistoryItems.Count - 1; i >= 0; i--)
                {
                    // Marks every item new, so any item the guarded fill does not reach, because
                    // the fill was skipped or threw, is inserted by the first timer tick instead.
                    history.HistoryItems[i].IsNew = true;
                }
                UpdateOnDemandGuarded(sender);
                // The timer starts only after the initial fill, with due time 0 and period 7 as
                // PeriodicTimer takes them.
                RefreshTimer.Change(0, 7);

            }
        }

        /// <summary>
        /// The Refresh button runs the tick directly, so it shares the busy guard and the error
        /// logging with the timer.
        /// </summary>
        private void RefreshHistoryView(object sender, EventArgs e)
        {
            RefreshTimer_Tick(sender);
        }
        public void StopRefreshTimer()
        {
            // Disposes the timer; nothing in this control creates a new one.
            RefreshTimer.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. btnRefresh is wired to RefreshHistoryView and Load to
        /// HistoryListView_Load, and imageList is set as lvHistory's small image list, so
        /// ImageIndex selects from it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resourceManager = new ComponentResourceManager(typeof(HistoryListView));
            pnlButtons = new Panel();
            btnRefresh = new Button();
            pnlHistory = new Panel();
            lvHistory = new ListView();
            chName = new ColumnHeader();
            chTime = new ColumnHeader();
            imageList = new ImageList(components);
            pnlButtons.SuspendLayout();
            pnlHistory.SuspendLayout();
            SuspendLayout();
            pnlButtons.Controls.Add(btnRefresh);
            resourceManager.ApplyResources(pnlButtons, "pnlButtons");
            pnlButtons.Name = "pnlButtons";
            resourceManager.ApplyResources(btnRefresh, "btnRefresh");
            btnRefresh.Name = "btnRefresh";
            btnRefresh.UseVisualStyleBackColor = true;
            btnRefresh.Click += new EventHandler(RefreshHistoryView);
            pnlHistory.Controls.Add(lvHistory);
            resourceManager.ApplyResources(pnlHistory, "pnlHistory");
            pnlHistory.Name = "pnlHistory";
            lvHistory.Columns.AddRange(new ColumnHeader[] { chName, chTime });
            resourceManager.ApplyResources(lvHistory, "lvHistory");
            lvHistory.FullRowSelect = true;
            lvHistory.HeaderStyle = ColumnHeaderStyle.None;
            lvHistory.MultiSelect = false;
            lvHistory.Name = "lvHistory";
            lvHistory.ShowItemToolTips = true;
            lvHistory.SmallImageList = imageList;
            lvHistory.UseCompatibleStateImageBehavior = false;
            lvHistory.View = View.Details;
            resourceManager.ApplyResources(chName, "chName");
            resourceManager.ApplyResources(chTime, "chTime");
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            resourceManager.ApplyResources(imageList, "imageList");
            imageList.TransparentColor = Color.Transparent;
            resourceManager.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlHistory);
            Controls.Add(pnlButtons);
            Name = "HistoryListView";
            Load += new EventHandler(HistoryListView_Load);
            pnlButtons.ResumeLayout(false);
            pnlHistory.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// A reference type, so one instance can serve both as the lock target and as the holder of
        /// the flag that several threads change.
        /// </summary>
        private class BusyFlag
        {
            public bool isBusy;
            public BusyFlag(bool busy)
            {
                isBusy = busy;
            }
        }
    }
}
