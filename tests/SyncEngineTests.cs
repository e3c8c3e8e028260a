/*
 * These tests build the sync engine the way the tray does and drive it against a configured pair
 * on disk. Each test registers accounts and pairs in the shared ProductSettings singleton before
 * creating an engine. It then writes files on either side, runs cycles and checks file contents,
 * event counts, activity history and the SQLite database. The constructor saves the shared options
 * and removes the database file. Dispose stops every engine's timer, unregisters what the test
 * added, restores the options and clears the static history and the database, so the next test
 * starts clean.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests
{
    /// <summary>
    /// The sync engine as the tray builds it (TrayApplicationContext.InitializeSyncEngine), driven
    /// directly with a configured pair: the licence gate keeps the tray from starting it.
    /// </summary>
    public class SyncEngineTests : IDisposable
    {
        /// <summary>
        /// Every engine a test creates, kept so Dispose can switch each one back to Manual and no
        /// timer starts a cycle after the test has ended.
        /// </summary>
        private readonly List<AppState> engines = new List<AppState>();
        private readonly List<SolleToAccountSettings> accounts = new List<SolleToAccountSettings>();
        private readonly List<PairSettings> pairs = new List<PairSettings>();
        /// <summary>
        /// Options of the process-wide settings singleton: changes made here carry into later
        /// tests, which is why the three originals below are kept and restored in Dispose.
        /// </summary>
        private readonly CommonOptions options = ProductSettings.Instance.CommonOptions;
        private readonly YesNo trash, marker;
        private readonly long period;

        public SyncEngineTests()
        {
            TestEnv.Init();
            // Originals are saved after TestEnv.Init, so Dispose restores these values rather than
            // the ones a test sets.
            trash = options.DeleteToTrash;
            marker = options.UseSyncMarker;
            period = options.SyncPeriod;
            // Removes any database left by an earlier test; the schema-upgrade test depends on
            // writing its own file before an engine opens it.
            DropDatabase();
        }

        public void Dispose()
        {
            // Timers are stopped before the accounts and pairs are removed, so no cycle runs
            // against a half-removed configuration.
            foreach (AppState engine in engines)
                engine.ApplySyncType(ManualAuto.Manual);
            foreach (SolleToAccountSettings account in accounts)
                ProductSettings.RegisteredAccounts.CBSettingsCollection.Remove(account);
            foreach (PairSettings pair in pairs)
                ProductSettings.Instance.PairSettings.Remove(pair);
            options.DeleteToTrash = trash;
            options.UseSyncMarker = marker;
            options.SyncPeriod = period;
            // Reset to 0 rather than restored from a saved value.
            options.PausedByMarker = 0;
            // History is static and shared by every engine, so leftover entries would show up in
            // the next test's Events lists and break its Single calls.
            AppState.History.Entries.Clear();
            DropDatabase();
        }

        private static void DropDatabase()
        {
            // Pooled connections can keep the file open, and closing them first lets File.Delete
            // remove it; File.Delete does nothing when the file is absent.
            SQLiteConnection.ClearAllPools();
            File.Delete(ProductSettings.DatabaseFullPath);
        }

        /// <summary>As InitializeSyncEngine builds it.</summary>
        private AppState NewEngine()
        {
            // The engine reads pairs and accounts from the settings it is given, so every test
            // adds its pairs before calling this.
            var engine = new AppState(ProductSettings.Instance, ProductSettings.RegisteredAccounts);
            engines.Add(engine);
            return engine;
        }

        /// <summary>A pair of a new local folder with an account; returns the pair's storage folder on disk.</summary>
        private string AddPair(Settings settings, string bucket, string bucketOnDisk, out string local)
        {
            // Names follow the count of accounts added so far, giving "Account 0", then "Account
            // 1".
            settings.Name = "Account " + accounts.Count;
            var account = new SolleToAccountSettings { Settings = settings, BucketName = bucket };
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(account);
            accounts.Add(account);
            local = TestEnv.NewFolder("local");
            // new Guid throws unless settings.ID is in Guid format; the pair name follows the pair
            // count, so the first is "Pair0".
            var pair = new PairSettings { Name = "Pair" + pairs.Count, LocalFolder = local, AccountID = new Guid(settings.ID), Active = true };
            ProductSettings.Instance.PairSettings.Add(pair);
            pairs.Add(pair);
            // The pair's storage side is a folder named after the pair under the bucket's disk
            // folder, for example target/Pair0; the marker test takes its parent to find the
            // target.
            string remote = Path.Combine(bucketOnDisk, pair.Name);
            Directory.CreateDirectory(remote);
            return remote;
        }

        private string AddLocalPair(out string local)
        {
            string target = TestEnv.NewFolder("target");
            // For a local-file account the bucket name and its folder on disk are the same path.
            return AddPair(new PhysicalFileSettings(), target, target, out local);
        }

        private string AddS3Pair(out string local, out string bucketOnDisk)
        {
            // A random 8-character hex suffix gives each test its own bucket under the shared
            // cloud root.
            string bucket = "bucket-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Path.Combine throws if TORBERO_CLOUD_ROOT is not set.
            bucketOnDisk = Path.Combine(Environment.GetEnvironmentVariable("TORBERO_CLOUD_ROOT"), bucket);
            return AddPair(new S3Settings { AWSKey = "key", AWSSecret = "secret" }, bucket, bucketOnDisk, out local);
        }

        private static void Write(string folder, string name, string text, int ageSeconds = 0)
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // Back-dating the write time lets tests order versions: a file written with ageSeconds
            // 20 is older than one written with 10.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddSeconds(-ageSeconds));
        }

        private static string Read(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            // Null for a missing file lets deletions be asserted with Assert.Null.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>Runs one cycle; returns the counts the completion event carried.</summary>
        private static SyncActionEventArgs.Summary Cycle(AppState engine)
        {
            // The handler is attached only for this call, so result stays null unless a summary is
            // raised before Synchronize returns.
            SyncActionEventArgs.Summary result = null;
            EventHandler<SyncActionEventArgs> handler = (s, e) => result = e.Details;
            engine.SynchronizationSummaryEvent += handler;
            Assert.True(engine.Synchronize());
            engine.SynchronizationSummaryEvent -= handler;
            return result;
        }

        private static List<string> Events(string file)
        {
            // Statuses of one file in entry order; tests use Last() where earlier entries for the
            // same file also exist.
            return AppState.History.Entries.Where(e => e.FileName == file).Select(e => e.Status).ToList();
        }

        [Fact]
        public void CycleMakesLocalFolderAndStorageAlikeAndReportsItsCounts()
        {
            string local;
            string remote = AddLocalPair(out local);
            Write(local, "a.txt", "local a");
            Write(local, "sub/b.txt", "local b");
            Write(remote, "c.txt", "remote c");
            AppState engine = NewEngine();
            int started = 0, progress = 0, completed = 0;
            engine.SynchronizationStartedEvent += (s, e) => started++;
            engine.SynchronizationProgressEvent += (s, e) => progress++;
            engine.SynchronizationCompletedEvent += (s, e) => completed++;

            SyncActionEventArgs.Summary counts = Cycle(engine);

            Assert.Equal("local a", Read(remote, "a.txt"));
            Assert.Equal("local b", Read(remote, "sub/b.txt"));
            Assert.Equal("remote c", Read(local, "c.txt"));
            // Three actions: a.txt and sub/b.txt uploaded, c.txt downloaded.
            Assert.Equal(3, counts.Actions);
            Assert.Equal(0, counts.Faults);
            Assert.Equal(SyncActionType.A8FilesSent, counts.ActionType);
            // One start, one progress event per action (3) and one completion.
            Assert.Equal(new[] { 1, 3, 1 }, new[] { started, progress, completed });
            Assert.Equal(new[] { "Uploaded" }, Events("a.txt"));
            Assert.Equal(new[] { "Downloaded" }, Events("c.txt"));
            Assert.False(AppState.HasTrouble);
        }

        [Fact]
        public void ChangesAndDeletesOnEitherSideReachTheOtherAndAQuietCycleDoesNothing()
        {
            // Without the trash, deleted files are removed outright and the checks below see them
            // gone.
            options.DeleteToTrash = YesNo._No;
            string local;
            string remote = AddLocalPair(out local);
            foreach (string name in new[] { "up.txt", "down.txt", "gone-local.txt", "gone-remote.txt", "both.txt" })
                Write(local, name, "v1 " + name, 60);
            AppState engine = NewEngine();
            // The first cycle uploads all five files.
            Assert.Equal(5, Cycle(engine).Actions);

            Write(local, "up.txt", "v2 changed here", 30);
            Write(remote, "down.txt", "v2 changed in the storage", 30);
            File.Delete(Path.Combine(local, "gone-local.txt"));
            File.Delete(Path.Combine(remote, "gone-remote.txt"));
            // Changed on both sides: the newer one wins (CommonOptions.SyncDate Newer).
            Write(local, "both.txt", "v2 older local", 20);
            // Remote is 10 seconds old and local 20, so the remote copy is the newer one and wins.
            Write(remote, "both.txt", "v2 newer remote", 10);
            Write(remote, "new.txt", "new in the storage");
            SyncActionEventArgs.Summary counts = Cycle(engine);

            Assert.Equal("v2 changed here", Read(remote, "up.txt"));
            Assert.Equal("v2 changed in the storage", Read(local, "down.txt"));
            Assert.Null(Read(remote, "gone-local.txt"));
            Assert.Null(Read(local, "gone-remote.txt"));
            Assert.Equal("v2 newer remote", Read(local, "both.txt"));
            Assert.Equal("new in the storage", Read(local, "new.txt"));
            // Six actions: up, down, two deletions, both.txt and new.txt.
            Assert.Equal(6, counts.Actions);
            Assert.Equal(0, counts.Faults);
            Assert.Equal("Deleted from cloud", Events("gone-local.txt").Last());
            Assert.Equal("Deleted from local folder", Events("gone-remote.txt").Last());

            // Nothing changed since: nothing is sent back and forth.
            counts = Cycle(engine);
            Assert.Equal(0, counts.Actions);
            Assert.Equal(SyncActionType.LocalUnchanged, counts.ActionType);
        }

        [Fact]
        public void WithDeleteToTrashDeletesGoToTheTrashOnBothSides()
        {
            // The S3 account is used here, so the storage-side trash lives inside the bucket
            // folder.
            options.DeleteToTrash = YesNo._Yes;
            string local, bucket;
            string remote = AddS3Pair(out local, out bucket);
            // A unique suffix, because the desktop trash is shared across runs and a fixed name
            // could match an old file.
            string mark = Guid.NewGuid().ToString("N");
            Write(local, "l-" + mark, "deleted in the storage");
            Write(local, "r-" + mark, "deleted locally");
            AppState engine = NewEngine();
            Cycle(engine);
            File.Delete(Path.Combine(remote, "l-" + mark));
            File.Delete(Path.Combine(local, "r-" + mark));

            Assert.Equal(2, Cycle(engine).Actions);

            Assert.False(File.Exists(Path.Combine(local, "l-" + mark)));
            Assert.False(File.Exists(Path.Combine(remote, "r-" + mark)));
            string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string desktopTrash = Path.Combine(string.IsNullOrEmpty(data) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share") : data, "Trash");
            Assert.Equal("deleted in the storage", Read(desktopTrash, "files/l-" + mark));
            Assert.True(File.Exists(Path.Combine(desktopTrash, "info", "l-" + mark + ".trashinfo")));
            // A file deleted locally is moved into the bucket's .BoxSync/Trash folder under the
            // pair's folder name.
            Assert.Equal("deleted locally", Read(bucket, ".BoxSync/Trash/" + Path.GetFileName(remote) + "/r-" + mark));
            Assert.Equal("Moved to Recycle Bin", Events("l-" + mark).Last());
        }

        [Fact]
        public void AFileThatCannotBeReadIsAFaultAndTheOthersStillSync()
        {
            string local;
            string remote = AddLocalPair(out local);
            Write(local, "fine.txt", "fine");
            // A link to nothing: listed, but it cannot be opened.
            Process.Start("ln", "-s \"" + Path.Combine(local, "nowhere") + "\" \"" + Path.Combine(local, "broken.txt") + "\"").WaitForExit();
            AppState engine = NewEngine();

            SyncActionEventArgs.Summary counts = Cycle(engine);

            // One fault for broken.txt and one action for fine.txt: the failure does not stop the
            // cycle.
            Assert.Equal(1, counts.Faults);
            Assert.Equal(1, counts.Actions);
            Assert.Equal("fine", Read(remote, "fine.txt"));
            Assert.False(File.Exists(Path.Combine(remote, "broken.txt")));
            Assert.Equal(new[] { "Upload failed" }, Events("broken.txt"));
        }

        [Fact]
        public void APairThatFailsMidwayLetsItsQueuedTransfersFinishAndTheNextCycleRuns()
        {
            string local;
            string remote = AddLocalPair(out local);
            for (int i = 0; i < 30; i++)
                Write(local, "a" + i + ".txt", "a");
            // A folder on one side and a file of its name on the other: the a*.txt uploads and the
            // download of d are queued, then the upload into d fails the pair.
            Write(local, "d/in.txt", "in d");
            Write(remote, "d", "a file");
            AppState engine = NewEngine();
            // Two faults are expected: the upload into d and the download of d.
            Assert.Equal(2, Cycle(engine).Faults);

            // With the file named d gone, nothing blocks the folder d any more.
            File.Delete(Path.Combine(remote, "d"));
            // The next cycle, as the timer starts it, runs to its end.
            bool done = false;
            engine.SynchronizationCompletedEvent += (s, e) => done = true;
            // Automatic lets the timer start the next cycle; done is set by the completion event,
            // so the wait below covers a full timed cycle.
            engine.ApplySyncType(ManualAuto.Automatic);
            Assert.True(WaitFor(() => done, 10000));
            engine.ApplySyncType(ManualAuto.Manual);
            Assert.Equal("in d", Read(remote, "d/in.txt"));
            // The download of d that could not be placed left no file under its temporary name.
            Assert.Equal(31, Directory.GetFiles(local, "*", SearchOption.AllDirectories).Length);
            Assert.Equal(31, Directory.GetFiles(remote, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void HistoryComesBackAfterARestart()
        {
            string local;
            AddLocalPair(out local);
            Write(local, "kept.txt", "kept");
            Cycle(NewEngine());
            // One upload gives exactly one history entry.
            ActivityEntry before = AppState.History.Entries.Single();

            AppState restarted = NewEngine();

            // History is static, so Single also shows that loading at startup replaced the entries
            // instead of appending a second copy.
            ActivityEntry after = AppState.History.Entries.Single();
            Assert.Equal(new[] { before.Source, before.Destination, before.FileName, before.Status }, new[] { after.Source, after.Destination, after.FileName, after.Status });
            // Compared to the second, matching the yyyyMMddHHmmss form the history table stores
            // times in.
            Assert.Equal(before.Timestamp.ToString("yyyyMMddHHmmss"), after.Timestamp.ToString("yyyyMMddHHmmss"));
            Assert.Single(restarted.ActivityLog.Entries);
        }

        [Fact]
        public void AStageOneDatabaseIsUpgradedStepByStepAndKeepsItsRows()
        {
            // Builds a stage-one schema by hand: settings at SchemaStage 1, an entry with a NULL
            // size, and a history row without a status.
            using (var db = new SQLiteConnection("Data Source=" + ProductSettings.DatabaseFullPath))
            {
                db.Open();
                Exec(db, "CREATE TABLE entries (fullpath TEXT NOT NULL, cachekey TEXT NOT NULL, created TEXT, modified TEXT, size INTEGER)",
                    "CREATE TABLE settings (name TEXT PRIMARY KEY, value TEXT)",
                    "CREATE TABLE history (source TEXT, destination TEXT, filename TEXT, time TEXT)",
                    "CREATE TABLE markers (name TEXT PRIMARY KEY, time TEXT)",
                    "INSERT INTO settings VALUES ('DbVersion', '1'), ('SchemaStage', '1')",
                    "INSERT INTO entries (fullpath, cachekey, size) VALUES ('old.txt', 'K', NULL)",
                    "INSERT INTO history VALUES ('Account', '/dest', 'old.txt', '20240102030405')");
            }

            // Creating the engine opens the database and runs the upgrade.
            NewEngine();

            using (var db = new SQLiteConnection("Data Source=" + ProductSettings.DatabaseFullPath))
            {
                db.Open();
                Assert.Equal("10", new SQLiteCommand("SELECT value FROM settings WHERE name = 'SchemaStage'", db).ExecuteScalar());
                // In SQLite, || with any NULL operand gives NULL, so this string shows every
                // column has a value: size NULL became 0, priority 0, tag an empty string and
                // hidden False.
                Assert.Equal("old.txt|0|0||False", new SQLiteCommand("SELECT fullpath || '|' || size || '|' || priority || '|' || tag || '|' || hidden FROM entries", db).ExecuteScalar());
                // These SELECTs only check that the added columns exist; a missing column makes
                // ExecuteNonQuery throw.
                Exec(db, "SELECT accessed, owner, selected, readonly, version FROM entries", "SELECT tag FROM history", "SELECT type, bin, func FROM markers");
            }
            ActivityEntry old = AppState.History.Entries.Single();
            Assert.Equal("old.txt", old.FileName);
            // The stored '20240102030405' is read back as 2 January 2024, 03:04:05.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), old.Timestamp);
        }

        private static void Exec(SQLiteConnection db, params string[] statements)
        {
            // Statements run in the given order, each through its own command, which is disposed
            // after it runs.
            foreach (string statement in statements)
                using (var command = new SQLiteCommand(statement, db))
                    command.ExecuteNonQuery();
        }

        [Fact]
        public void AutomaticRepeatsTheCycleAndManualStopsTheNextOne()
        {
            string local;
            AddLocalPair(out local);
            // With a period of 2, the test expects exactly one cycle after 2.5 seconds and a
            // second within two more.
            options.SyncPeriod = 2;
            AppState engine = NewEngine();
            int cycles = 0;
            // The tray asks for Automatic again after every cycle while it runs.
            engine.SynchronizationCompletedEvent += (s, e) => { Interlocked.Increment(ref cycles); engine.ApplySyncType(ManualAuto.Automatic); };

            engine.ApplySyncType(ManualAuto.Automatic);
            Thread.Sleep(2500);
            Assert.Equal(1, cycles);
            Assert.True(WaitFor(() => cycles >= 2, 2000));
            engine.ApplySyncType(ManualAuto.Manual);
            // The short pause lets a cycle already under way finish before the count is taken.
            Thread.Sleep(300);
            int stopped = cycles;
            Thread.Sleep(2200);
            // No cycle may start in the 2.2 seconds after switching to Manual.
            Assert.Equal(stopped, cycles);

            engine.ApplySyncType(ManualAuto.Automatic);
            Assert.True(WaitFor(() => cycles > stopped, 3000));
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms until the condition holds or the time runs out; the last check
            // counts a condition that turned true at the final moment.
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(50);
            return condition();
        }

        [Fact]
        public void ALostMarkerPausesThePairInsteadOfDeletingAndItsReturnResumes()
        {
            // Trash is off so that a wrongful deletion would be permanent and show up in the
            // precious.txt checks.
            options.UseSyncMarker = YesNo._Yes;
            options.DeleteToTrash = YesNo._No;
            options.SyncPeriod = 1;
            string local;
            string remote = AddLocalPair(out local);
            // The target is the parent of the pair's folder; the marker is kept in its .BoxSync
            // folder.
            string target = Path.GetDirectoryName(remote);
            Write(local, "precious.txt", "keep me");
            AppState engine = NewEngine();
            bool pauseRequested = false, enabled = false;
            engine.PauseRequested += (s, e) => pauseRequested = true;
            engine.StatusEnabled += (s, e) => enabled = true;
            Assert.Equal(1, Cycle(engine).Actions);
            string markerFile = Directory.GetFiles(Path.Combine(target, ".BoxSync")).Single();
            // The marker file holds the local folder's path.
            Assert.Equal(local, File.ReadAllText(markerFile));

            // The storage goes away (a drive not mounted): the pair pauses, its local files stay.
            Directory.Move(target, target + ".away");
            engine.ApplySyncType(ManualAuto.Automatic);
            Assert.True(WaitFor(() => pauseRequested, 5000));
            engine.ApplySyncType(ManualAuto.Manual);
            Assert.Equal("keep me", Read(local, "precious.txt"));
            Assert.Equal(1, pairs[0].PausedByMarker);
            Assert.True(engine.GetOptions().IsScheduled);
            Assert.True(AppState.HasTrouble);
            Assert.Equal(TroubleTab.Pairs, AppState.CurrentTroubleTab);

            // It comes back: sync goes on where it was.
            Directory.Delete(target, true);
            Directory.Move(target + ".away", target);
            Write(local, "new.txt", "new");
            SyncActionEventArgs.Summary counts = Cycle(engine);
            Assert.True(enabled);
            Assert.Equal(0, pairs[0].PausedByMarker);
            // One action, the upload of new.txt, and no faults after resuming.
            Assert.Equal(new[] { 1, 0 }, new[] { counts.Actions, counts.Faults });
            Assert.Equal("keep me", Read(local, "precious.txt"));

            // Markers switched off: the marker is released.
            options.UseSyncMarker = YesNo._No;
            // With markers off, the next cycle removes the marker file.
            Assert.Equal(0, Cycle(engine).Faults);
            Assert.False(File.Exists(markerFile));
            engine.ApplySyncType(ManualAuto.Automatic);
            Assert.False(engine.GetOptions().IsScheduled);
        }
    }
}
