/*
 * Checks the history list view against the process-wide activity log by calling the view's private
 * refresh handler through reflection instead of waiting for its timer, so each tick is one refresh
 * at a known point.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Controls;
using TorbeRo.Box.TrayApp.Properties;
using Xunit;

namespace TorbeRo.Tests
{
    public class HistoryViewTests
    {
        public HistoryViewTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void NewRowsComeNewestFirstAndTheListKeepsOneRowPerLogEntry()
        {
            ActivityLog log = AppState.History;
            // AppState.History is shared by the whole process, so its entries are copied here,
            // emptied for the test and put back in the finally block.
            var saved = log.Entries.ToList();
            log.Entries.Clear();
            var view = new HistoryListView();
            var list = (ListView)typeof(HistoryListView).GetField("lvHistory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            Action tick = () => typeof(HistoryListView).GetMethod("History_UpdateTimer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
            Action<string> add = name => log.Add("Account", "/box", name, Resources.strHistoryEvent1, DateTime.Now);
            try
            {
                add("a.txt");
                add("b.txt");
                tick();
                add("c.txt");
                add("d.txt");
                tick();
                // Rows added by the second tick sit above those from the first, so the list reads
                // newest first.
                Assert.Equal(new[] { "d.txt", "c.txt", "b.txt", "a.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                for (int n = 0; n < ActivityLog.MaxEntries; n++)
                    add(n + ".txt");
                tick();
                // Entries[0] is the oldest entry kept and fills the bottom row; ageing it checks
                // that a tick rewrites the age column of rows already listed.
                log.Entries[0].Timestamp = DateTime.Now.AddDays(-2);
                tick();
                // More than MaxEntries entries were added in all, yet the list holds exactly
                // MaxEntries rows, one per entry the log keeps.
                Assert.Equal(ActivityLog.MaxEntries, list.Items.Count);
                Assert.Equal((ActivityLog.MaxEntries - 1) + ".txt", list.Items[0].Text);
                Assert.Equal(log.Entries[0].Age, list.Items[list.Items.Count - 1].SubItems[1].Text);
                Assert.Equal(log.Entries[0].FileName, list.Items[list.Items.Count - 1].Text);
            }
            finally
            {
                view.RefreshTimer?.Dispose();
                view.Dispose();
                log.Entries.Clear();
                log.Entries.AddRange(saved);
            }
        }
    }
}
