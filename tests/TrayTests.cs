/*
 * Drives the tray application context through status changes, pause and resume, Sync Now on the
 * folders page, the sync folders submenu, the About box, tooltip shortening and the icon animation
 * during a sync cycle. Each test registers one local-folder account in the shared static settings
 * and builds a fresh context. Dispose exits the tray, stops the engine, removes the pairs and
 * account the test added, restores and saves the sync type, then refreshes the status. Private
 * members of the context (the engine, the current tray mode, the status-switch method) are reached
 * by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests
{
    /// <summary>
    /// The tray's own jobs (issue 7): status -> mode, menu text and tooltip; pause/resume; the sync
    /// folders menu; About; the activity shown while the engine syncs. Each test starts the tray
    /// with one local-folder account, so the refusing licence gives Unregistered at start.
    /// </summary>
    public class TrayTests : IDisposable
    {
        /// <summary>
        /// The account added to the shared collection for this test; its BucketName is a fresh
        /// folder that acts as the cloud side, so the tests check uploaded files there.
        /// </summary>
        private readonly SolleToAccountSettings account;
        private readonly TrayApplicationContext context;
        /// <summary>
        /// Read before the test can change it and written back in Dispose, since switching to
        /// Running or Paused stores a sync type in the settings.
        /// </summary>
        private readonly ManualAuto syncType = ProductSettings.Instance.CommonOptions.SyncType;
        /// <summary>
        /// Every pair added through AddPair, so Dispose removes exactly these from the shared
        /// settings and no others.
        /// </summary>
        private readonly System.Collections.Generic.List<PairSettings> pairs = new System.Collections.Generic.List<PairSettings>();

        public TrayTests()
        {
            TestEnv.Init();
            account = new SolleToAccountSettings
            {
                Settings = new PhysicalFileSettings { ID = Guid.NewGuid().ToString(), Name = "Tray test" },
                BucketName = TestEnv.NewFolder("tray-cloud")
            };
            // Registered before the context is constructed, so the tray starts with this account
            // already present.
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(account);
            context = new TrayApplicationContext();
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            // Exiting hides the tray icon, as the first test asserts, before the shared settings
            // below are put back.
            context.OnExitClicked(null, EventArgs.Empty);
            // The engine switches sync type on pool threads: end with it stopped.
            Thread.Sleep(300);
            // Forcing Manual on the engine after the wait leaves it stopped, whatever type a test
            // switched it to.
            Engine.ApplySyncType(ManualAuto.Manual);
            foreach (PairSettings pair in pairs)
                ProductSettings.Instance.PairSettings.Remove(pair);
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Remove(account);
            ProductSettings.Instance.CommonOptions.SyncType = syncType;
            // Saving after the removals writes the settings file without the test's pairs and
            // account, so Saved() in a later test reads no leftovers.
            ProductSettings.SettingsSave();
            // Recomputes the shared status from the restored settings, so it is not left at
            // whatever SwitchTo last set.
            AppState2.Refresh(AuthMode.Silent);
        }

        /// <summary>
        /// The context's private engine instance; tests subscribe to its events and call
        /// Synchronize and ApplySyncType on it directly.
        /// </summary>
        private AppState Engine
        {
            get { return (AppState)Field("_syncProcessing"); }
        }

        private object Field(string name)
        {
            return typeof(TrayApplicationContext).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
        }

        /// <summary>
        /// Sets the shared status and text first, then invokes the context's private
        /// SwitchSyncStatus by reflection, so the tray picks its mode, first menu text and tooltip
        /// from them as on a real status change.
        /// </summary>
        private void SwitchTo(AppStatus status, string text)
        {
            AppState2.Status = status;
            AppState2.StatusText = text;
            typeof(TrayApplicationContext).GetMethod("SwitchSyncStatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context, null);
        }

        /// <summary>
        /// The pair is bound to the test account by parsing the account's ID string into a Guid; an
        /// inactive pair is what gives its submenu an activate item instead of stop.
        /// </summary>
        private PairSettings AddPair(string name, string folder, bool active)
        {
            var pair = new PairSettings { Name = name, LocalFolder = folder, AccountID = new Guid(account.Settings.ID), Active = active };
            ProductSettings.Instance.PairSettings.Add(pair);
            pairs.Add(pair);
            return pair;
        }

        /// <summary>
        /// Reads the settings file back from disk, to check that a change was saved and not only
        /// made in memory.
        /// </summary>
        private static ProductSettings Saved()
        {
            return ProductSettings.Load(ProductSettings.ProductSettingsFullPath);
        }

        /// <summary>
        /// Searches nested controls by name; Single makes the test fail if the name is missing or
        /// appears more than once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void EachStatusSelectsItsModeMenuTextAndTooltip()
        {
            // Right after construction the tray shows ConnectedTrayMode and the activation item is
            // available.
            Assert.Equal(AppStatus.Unregistered, AppState2.Status);
            Assert.IsType<ConnectedTrayMode>(Field("_tray"));
            Assert.True(context.ActivationItem.Available);

            // Licensed without sync folders: the main mode opens the options on the folders page.
            SwitchTo(AppStatus.Stopped, "No folders");
            Assert.IsType<MainViewMode>(Field("_tray"));
            Assert.Equal(Resources.strEnableSyncMenuItem, context.TrayMenu.Items[0].Text);
            Assert.True(context.ReleaseLicenseItem.Available);
            Assert.False(context.NeedsSetup);
            // Switching to Stopped opened the options dialog by itself; Single fails if none or
            // several are open.
            var options = Application.OpenForms.OfType<OptionsDialog>().Single();
            // The selected tab's Name is parsed as an OptionsDialog.Page value, so the tab names
            // must match the enum member names.
            Assert.Equal(OptionsDialog.Page.Folders, Enum.Parse(typeof(OptionsDialog.Page), Find<TabControl>(options, "tabControl").SelectedTab.Name));

            // Each tuple is the status, the expected tray mode type and the expected first menu
            // text; for example WarningRunning uses PausedTrayMode yet still offers pause, and
            // LicenseExpired goes back to ConnectedTrayMode with enable.
            var cases = new[]
            {
                Tuple.Create(AppStatus.Running, typeof(MainViewMode), Resources.strPauseSyncMenuItem),
                Tuple.Create(AppStatus.Paused, typeof(MainViewMode), Resources.strResumeSyncMenuItem),
                Tuple.Create(AppStatus.TrialStopped, typeof(TrialTrayMode), Resources.strEnableSyncMenuItem),
                Tuple.Create(AppStatus.WarningRunning, typeof(PausedTrayMode), Resources.strPauseSyncMenuItem),
                Tuple.Create(AppStatus.LicenseExpired, typeof(ConnectedTrayMode), Resources.strEnableSyncMenuItem),
            };
            foreach (var c in cases)
            {
                SwitchTo(c.Item1, "Status " + c.Item1);
                Assert.IsType(c.Item2, Field("_tray"));
                Assert.Equal(c.Item3, context.TrayMenu.Items[0].Text);
                // The status text follows a line break after the tooltip's head line, so "Status
                // Running" appears as its own line.
                Assert.Contains(Environment.NewLine + "Status " + c.Item1, context.TrayIcon.Text);
            }
            // Running stores automatic sync, paused manual; licence statuses leave it.
            Assert.Equal(ManualAuto.Automatic, ProductSettings.Instance.CommonOptions.SyncType);
            // The release-licence item, available in Stopped, is hidden again after the licence
            // statuses.
            Assert.False(context.ReleaseLicenseItem.Available);

            context.OnExitClicked(null, EventArgs.Empty);
            Assert.False(context.TrayIcon.Visible);
        }

        [Fact]
        public void PauseAndResumeFlipTheStatusAndSaveTheSyncType()
        {
            AddPair("Idle", TestEnv.NewFolder("tray-idle"), false);
            context.NeedsSetup = false;
            SwitchTo(AppStatus.Running, "");

            // Running to Paused: the status text becomes the localized paused-by-user message, the
            // first item offers resume, and Manual is written to disk, as the read back via
            // Saved() shows.
            context.TogglePauseResume();
            Assert.Equal(AppStatus.Paused, AppState2.Status);
            Assert.Equal(Localization.Messages.PausedByUserText(), AppState2.StatusText);
            Assert.Equal(Resources.strResumeSyncMenuItem, context.TrayMenu.Items[0].Text);
            Assert.Equal(ManualAuto.Manual, Saved().CommonOptions.SyncType);

            // Paused back to Running clears the status text and saves Automatic.
            context.TogglePauseResume();
            Assert.Equal(AppStatus.Running, AppState2.Status);
            Assert.Equal("", AppState2.StatusText);
            Assert.Equal(ManualAuto.Automatic, Saved().CommonOptions.SyncType);

            // Trial and registered-free statuses flip within their family.
            SwitchTo(AppStatus.TrialPaused, "");
            // TrialPaused resumes to TrialRunning, and below WarningRunning pauses to
            // WarningPaused, each staying in its own family of statuses.
            context.TogglePauseResume();
            Assert.Equal(AppStatus.TrialRunning, AppState2.Status);
            SwitchTo(AppStatus.WarningRunning, "");
            context.TogglePauseResume();
            Assert.Equal(AppStatus.WarningPaused, AppState2.Status);

            // A stopped status opens the options instead and keeps the status.
            SwitchTo(AppStatus.Stopped, "No folders");
            // With a pair configured, switching to Stopped opens no dialog here, so the single
            // dialog counted after the toggle comes from TogglePauseResume.
            Assert.Empty(Application.OpenForms.OfType<OptionsDialog>());
            context.TogglePauseResume();
            Assert.Equal(AppStatus.Stopped, AppState2.Status);
            Assert.Single(Application.OpenForms.OfType<OptionsDialog>());
        }

        [Fact]
        public void SyncNowOnTheFoldersPageRunsACycleOfTheTraysEngineOnlyWhenTheStatusAllows()
        {
            // The page loads come back through the UI thread's context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // One active pair holding a single file, so a completed cycle leaves a copy under the
            // account's folder.
            string docs = TestEnv.NewFolder("tray-now");
            File.WriteAllText(Path.Combine(docs, "a.txt"), "a");
            AddPair("Now", docs, true);
            context.NeedsSetup = false;
            int cycles = 0;
            // Counted with Interlocked because the completion event may be raised off the test
            // thread.
            Engine.SynchronizationCompletedEvent += (s, e) => Interlocked.Increment(ref cycles);
            context.ShowOptionsDialog(OptionsDialog.Page.Folders);
            // The grid sits inside the Folders page control of the single open options dialog;
            // both lookups fail if the layout changes.
            var grid = Find<DataGridView>(Application.OpenForms.OfType<OptionsDialog>().Single().Controls.Find("Folders", true).OfType<TorbeRo.Box.TrayApp.Controls.Options.Folders>().Single(), "dataGridView");
            // Pumps messages for up to 400 × 10 ms, about 4 seconds, until the page's load fills
            // the grid; the loads post back through the context set above, so they only run during
            // DoEvents.
            for (int i = 0; i < 400 && grid.Rows.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Selects the only row, the "Now" pair, before Sync is clicked.
            grid.Rows[0].Selected = true;
            var sync = Find<Button>(grid.Parent, "btnSync");

            // Unregistered (the refusing licence) keeps sync off.
            sync.PerformClick();
            // A fixed wait, since a refused click raises no event to wait for; zero cycles means
            // the Unregistered status blocked it.
            Thread.Sleep(500);
            Assert.Equal(0, cycles);

            // Paused allows a cycle from the page, where Unregistered did not.
            SwitchTo(AppStatus.Paused, "Paused by test");
            sync.PerformClick();
            for (int i = 0; i < 400 && cycles == 0; i++)
                Thread.Sleep(10);
            Assert.Equal(1, cycles);
            // The file is copied under a folder named after the pair inside the account's
            // BucketName folder.
            Assert.True(File.Exists(Path.Combine(account.BucketName, "Now", "a.txt")));
        }

        [Fact]
        public void SyncFoldersMenuListsEachPairAndStopsOrActivatesIt()
        {
            var folders = context.TrayMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == Resources.strSyncFoldersMenuItemText);
            // Items are read after ShowDropDown; the second opening lists pairs added after the
            // first, so the list follows the settings at the time it opens.
            folders.ShowDropDown();
            // With no pairs there is exactly one item, a disabled placeholder.
            var placeholder = folders.DropDownItems.Cast<ToolStripItem>().Single();
            Assert.Equal(Localization.Messages.NoSyncFoldersMenuText(), placeholder.Text);
            Assert.False(placeholder.Enabled);
            folders.HideDropDown();

            var docs = AddPair("Docs", TestEnv.NewFolder("tray-docs"), true);
            AddPair("Photos", TestEnv.NewFolder("tray-photos"), false);
            folders.ShowDropDown();
            var items = folders.DropDownItems.OfType<ToolStripMenuItem>().ToList();
            // Pairs are listed by name in the order they were added to the settings.
            Assert.Equal(new[] { "Docs", "Photos" }, items.Select(i => i.Text));
            // Each pair's submenu holds open, a separator (empty text) and stop; the open item's
            // Tag is the PairSettings object itself.
            Assert.Equal(new[] { Localization.Messages.OpenSyncFolderMenuText(), "", Localization.Messages.StopFolderSyncMenuText() },
                items[0].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            // The inactive pair's third item offers activation instead of stop.
            Assert.Equal(Localization.Messages.ActivateFolderSyncMenuText(), items[1].DropDownItems[2].Text);
            Assert.Same(docs, items[0].DropDownItems[0].Tag);

            // Clicking stop clears Active on that same PairSettings object and saves it, as the
            // read back from disk confirms.
            items[0].DropDownItems[2].PerformClick();
            Assert.False(docs.Active);
            Assert.False(Saved().PairSettings.Single(p => p.Name == "Docs").Active);
            folders.HideDropDown();
        }

        [Fact]
        public void AboutShowsTheFreewareEditionWithRegisterAndActivateLinks()
        {
            context.TrayMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == Resources.strAboutMenuItemText).PerformClick();
            var about = Application.OpenForms.OfType<About>().Single();
            // With the refusing licence the edition reads Freeware, and the register, activate and
            // buy links are all visible.
            Assert.Equal("Freeware", Find<Label>(about, "lblEdition").Text);
            Assert.Equal(ProductSettings.ProductName, Find<Label>(about, "lblProductName").Text);
            Assert.Equal(ProductSettings.WebSite, Find<LinkLabel>(about, "lnkWebsite").Text);
            Assert.True(Find<LinkLabel>(about, "lnkRegister").Visible);
            Assert.True(Find<LinkLabel>(about, "lnkActivate").Visible);
            Assert.True(Find<LinkLabel>(about, "lnkBuyPro").Visible);
        }

        [Fact]
        public void TooltipIsShortenedToTheNotifyIconLimit()
        {
            ProductSettings.Instance.CommonOptions.SyncType = ManualAuto.Automatic;
            AppState2.StatusText = "";
            var mode = new MainViewMode(context);
            // The head line, product name and version, begins every tooltip; its length decides
            // how much room is left for the lines after it.
            string head = ProductSettings.ProductName + " " + ProductSettings.Version + Environment.NewLine;

            // The second line is cut with an ellipsis so the whole text stays under 128 characters.
            mode.UpdateTooltip(new string('a', 200));
            // 200 'a's do not fit: the line is cut and "..." appended, giving 126 characters in
            // all, under the 128 limit.
            Assert.Equal(126, context.TrayIcon.Text.Length);
            Assert.StartsWith(head + "aaa", context.TrayIcon.Text);
            Assert.EndsWith("a...", context.TrayIcon.Text);

            // With more lines the last one is cut; when the others alone are too long, the text is cut at 127.
            mode.UpdateTooltip("b" + Environment.NewLine + "c" + Environment.NewLine + new string('d', 120));
            // Here "b" and "c" stay whole and only the 120 'd's are cut, again to 126 characters.
            Assert.Equal(126, context.TrayIcon.Text.Length);
            Assert.Contains("c" + Environment.NewLine + "ddd", context.TrayIcon.Text);
            Assert.EndsWith("d...", context.TrayIcon.Text);
            mode.UpdateTooltip(new string('e', 150) + Environment.NewLine + "f" + Environment.NewLine + "g");
            // 150 'e's alone overflow, so the text is cut to exactly 127 characters with no
            // ellipsis and the "f" and "g" lines are dropped.
            Assert.Equal(head + new string('e', 127 - head.Length), context.TrayIcon.Text);
        }

        [Fact]
        public void SyncAnimatesTheIconAndReportsFaultsInTheTooltip()
        {
            string docs = TestEnv.NewFolder("tray-sync");
            File.WriteAllText(Path.Combine(docs, "a.txt"), "a");
            // "Docs" has one file and "Gone" points at a folder that does not exist, giving one
            // sent file and one fault, the 1 and 1 filled into the balloon text below.
            AddPair("Docs", docs, true);
            AddPair("Gone", Path.Combine(docs, "missing"), true);
            // Paused lets the engine run a cycle and fixes the status line checked in the tooltip.
            SwitchTo(AppStatus.Paused, "Paused by test");
            const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            // The animation timer and frame array are private fields of AnimatedTrayIcon, read by
            // reflection from the context's helper.
            var timer = (System.Windows.Forms.Timer)typeof(AnimatedTrayIcon).GetField("mAnimationTimer", hidden).GetValue(context.TrayIconHelper);
            var frames = (System.Drawing.Icon[])typeof(AnimatedTrayIcon).GetField("mAnimFrames", hidden).GetValue(context.TrayIconHelper);
            bool started = false;
            // Records whether the animation timer was already running when the engine reported the
            // start of the cycle.
            Engine.SynchronizationStartedEvent += (s, e) => started = timer.Enabled;

            // Synchronize returns after the cycle, so the copied file, balloon and dialog are
            // checked right after it.
            Assert.True(Engine.Synchronize());
            Assert.True(started);
            Assert.True(File.Exists(Path.Combine(account.BucketName, "Docs", "a.txt")));
            // A fault after files were sent shows a balloon; the trouble opens the options.
            var balloon = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "BalloonWindow");
            Assert.Equal(string.Format(Localization.Messages.SyncCompletedWithErrorsFormat(), 1, 1) + Localization.Messages.BalloonDetailsText(), balloon.Text);
            Assert.Single(Application.OpenForms.OfType<OptionsDialog>());
            // Status text, then the engine's last-sync line (InformText).
            Assert.EndsWith(Environment.NewLine + "Paused by test" + Environment.NewLine + AppState.ToolTipText, context.TrayIcon.Text);

            // The frames play until the cycle ends, then the idle icon is back.
            bool shown = false;
            // Pumps messages for up to 40 × 50 ms, about 2 seconds, while the timer runs, noting
            // whether any frame was ever set on the icon.
            for (int i = 0; i < 40 && timer.Enabled; i++)
            {
                Application.DoEvents();
                shown |= frames.Contains(context.TrayIcon.Icon);
                Thread.Sleep(50);
            }
            Assert.True(shown);
            // Once the cycle ends the timer is stopped and the icon is none of the frames.
            Assert.False(timer.Enabled);
            Assert.DoesNotContain(context.TrayIcon.Icon, frames);

            // Turned off while the frames play, the icon goes back to the idle one at once.
            System.Drawing.Icon idle = context.TrayIcon.Icon;
            // Start runs the animation without a sync; the loop waits until a frame is on the
            // icon.
            context.TrayIconHelper.Start();
            for (int i = 0; i < 40 && !frames.Contains(context.TrayIcon.Icon); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            context.TrayIconHelper.SetAnimating(false);
            // Assert.Same checks that the very idle Icon object comes back.
            Assert.Same(idle, context.TrayIcon.Icon);
        }
    }
}
