/*
 * Drives the Options dialog and the dialogs it opens through WinForms calls on the test thread,
 * and checks what reaches the settings and accounts files. The constructor installs a
 * WindowsFormsSynchronizationContext and snapshots both settings objects as XML; Dispose closes
 * all forms, copies the snapshotted parts back and saves them. Helpers open the dialog and wait
 * for its pages, select a page's tab before touching it, find controls by name or type, and pump
 * messages with a twenty-second limit. Modal dialogs are handled by Drive, whose timer ticks
 * inside their message loop and runs scripted steps in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Controls;
using TorbeRo.Box.TrayApp.Controls.Options;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;
using LoggingOptions = TorbeRo.Box.TrayApp.Controls.Options.LoggingOptions;
using TorbeRo.Shared.Controls;
using Xunit;

namespace TorbeRo.Tests
{
    /// <summary>
    /// The Options dialog and its pages, driven as a user drives them: the dialog is shown, its
    /// pages load in the background, controls are filled and OK, Apply or Cancel clicked; modal
    /// dialogs are answered by a timer. Values are read back from the files as a new process would.
    /// </summary>
    public class OptionsTests : IDisposable
    {
        /// <summary>
        /// Captured when the field is initialised, before the constructor replaces the context, so
        /// Dispose can put the runner's context back.
        /// </summary>
        private readonly SynchronizationContext m_oldContext = SynchronizationContext.Current;
        private readonly string m_settingsBackup;
        private readonly string m_accountsBackup;

        public OptionsTests()
        {
            TestEnv.Init();
            // BackgroundWorker hands the page loads back through the current context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Taken after TestEnv.Init; these XML snapshots are what Dispose restores.
            m_settingsBackup = Serialize(ProductSettings.Instance);
            m_accountsBackup = Serialize(ProductSettings.RegisteredAccounts);
        }

        public void Dispose()
        {
            // ToList copies the collection because each Close removes a form from OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            // Put back what the tests changed, in memory and on disk.
            var settings = Deserialize<ProductSettings>(m_settingsBackup);
            // These three parts are copied onto the live instance rather than replacing the
            // instance itself.
            ProductSettings.Instance.CommonOptions = settings.CommonOptions;
            ProductSettings.Instance.LoggingOptions = settings.LoggingOptions;
            ProductSettings.Instance.PairSettings = settings.PairSettings;
            var accounts = Deserialize<Accounts>(m_accountsBackup);
            // The account collection is emptied and refilled in place, so code holding the live
            // collection sees the restored accounts.
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Clear();
            ProductSettings.RegisteredAccounts.CBSettingsCollection.AddRange(accounts.CBSettingsCollection);
            ProductSettings.RegisteredAccounts.ProxySettings = accounts.ProxySettings;
            accounts.ProxySettings.Apply();
            // Both files are rewritten, so later loads from disk see the snapshot too.
            ProductSettings.SettingsSave();
            ProductSettings.AccountsSave();
            // The engine (if one runs) takes the restored bandwidth limits back.
            AppState.NotifySettingsChanged(true);
            // The logging page moves the logger's file at once, so the snapshot's path and level
            // are handed back to the logger directly.
            AppLogger.SetLogFilePath(settings.LoggingOptions.LogFile);
            AppLogger.SetLoggingLevel(settings.LoggingOptions.Level);
            SynchronizationContext.SetSynchronizationContext(m_oldContext);
        }

        [Fact]
        public void SettingsPagesAppliedWithOkAreReadBackByANewLoad()
        {
            string logFolder = TestEnv.NewFolder("logs");
            var dialog = OpenOptions();
            var sync = Page<SyncOptions>(dialog);
            Find<ComboBox>(sync, "cmbPeriod").Text = "90";
            var trash = Find<CheckBox>(sync, "chkRemoveToRecycleBin");
            // The trash box is flipped from whatever it shows, so the check holds whatever the
            // stored value was.
            bool toTrash = !trash.Checked;
            trash.Checked = toTrash;
            var upload = Find<BandwidthControl>(Page<BandwidthOptions>(dialog), "bandwidthUpload");
            upload.Unlimited = false;
            upload.MaxSpeed = 250;
            var proxy = Page<ProxyOptions>(dialog);
            Find<RadioButton>(proxy, "rdbManual").Checked = true;
            Find<TextBox>(proxy, "txtAddress").Text = "127.0.0.1";
            Find<TextBox>(proxy, "txtPort").Text = "3128";
            var logging = Page<LoggingOptions>(dialog);
            // The logging page has a single combo box and a single text box, found by type; index
            // 1 is stored as LoggingLevel.Errors.
            var level = All<ComboBox>(logging).Single();
            level.SelectedIndex = 1;
            All<TextBox>(logging).Single().Text = logFolder;

            Click(dialog, "btnOK");

            // OK applies every page and closes the dialog, leaving it disposed or at least hidden.
            Assert.True(dialog.IsDisposed || !dialog.Visible);
            // The files are loaded afresh instead of reading the in-memory settings, as a new
            // process would see them.
            var stored = ProductSettings.Load(ProductSettings.ProductSettingsFullPath);
            Assert.Equal(90, stored.CommonOptions.SyncPeriod);
            Assert.Equal(toTrash ? YesNo._Yes : YesNo._No, stored.CommonOptions.DeleteToTrash);
            Assert.True(stored.CommonOptions.UploadBandwidthLimitEnabled);
            Assert.Equal(250, stored.CommonOptions.UploadBandwidthLimit);
            Assert.Equal(LoggingLevel.Errors, stored.LoggingOptions.Level);
            Assert.Equal(logFolder, stored.LoggingOptions.LogFile);
            var proxySettings = Accounts.Load(ProductSettings.AccountsSettingsFullPath).ProxySettings;
            // A manual proxy is stored as UseProxy set and UseDefault cleared.
            Assert.True(proxySettings.UseProxy && !proxySettings.UseDefault);
            Assert.Equal("127.0.0.1", proxySettings.Address);
            Assert.Equal(3128, proxySettings.Port);
            // The logging page hands its folder to the logger at once.
            Assert.Contains(Directory.GetFiles(logFolder), f => f.EndsWith(".log"));
        }

        [Fact]
        public void CancelLeavesTheStoredValues()
        {
            long period = ProductSettings.Instance.CommonOptions.SyncPeriod;
            // The whole file text is kept, or null when there is no file, to show that Cancel
            // writes nothing at all.
            string saved = File.Exists(ProductSettings.ProductSettingsFullPath) ? File.ReadAllText(ProductSettings.ProductSettingsFullPath) : null;
            var dialog = OpenOptions();
            Find<ComboBox>(Page<SyncOptions>(dialog), "cmbPeriod").Text = (period + 7).ToString();
            Find<TextBox>(Page<ProxyOptions>(dialog), "txtPort").Text = "8080";

            Click(dialog, "btnCancel");

            Assert.Equal(period, ProductSettings.Instance.CommonOptions.SyncPeriod);
            Assert.Equal(saved, File.Exists(ProductSettings.ProductSettingsFullPath) ? File.ReadAllText(ProductSettings.ProductSettingsFullPath) : null);
            // A freshly opened dialog also shows the old period, so the edited value was not kept
            // anywhere the page loads from.
            Assert.Equal(period.ToString(), Find<ComboBox>(Page<SyncOptions>(OpenOptions()), "cmbPeriod").Text);
        }

        [Fact]
        public void AnInvalidPageKeepsTheDialogOpenAndNothingIsApplied()
        {
            long period = ProductSettings.Instance.CommonOptions.SyncPeriod;
            var dialog = OpenOptions();
            // The sync page holds a valid change that must not be applied while another page is
            // invalid.
            Find<ComboBox>(Page<SyncOptions>(dialog), "cmbPeriod").Text = (period + 5).ToString();
            var proxy = Page<ProxyOptions>(dialog);
            Find<RadioButton>(proxy, "rdbManual").Checked = true;
            Find<TextBox>(proxy, "txtAddress").Text = "127.0.0.1";
            Find<TextBox>(proxy, "txtPort").Text = "31x28";

            // OK shows the proxy page's message in a message box; the user closes it.
            Drive(() => Click(dialog, "btnOK"), CloseTop(f => f != dialog));

            // After the message the dialog stays open on the proxy tab, the page keeps its error,
            // and the sync change is not applied.
            Assert.True(dialog.Visible);
            Assert.Same(proxy.TabPage, Find<TabControl>(dialog, "tabControl").SelectedTab);
            Assert.Equal(Resources.strProxyPortHasInvalidFormat, proxy.ErrorMessage);
            Assert.Equal(period, ProductSettings.Instance.CommonOptions.SyncPeriod);
        }

        [Fact]
        public void ProxyAndLoggingPagesRefuseWrongValuesWithTheirMessages()
        {
            var dialog = OpenOptions();
            var proxy = Page<ProxyOptions>(dialog);
            Find<RadioButton>(proxy, "rdbManual").Checked = true;
            var address = Find<TextBox>(proxy, "txtAddress");
            var port = Find<TextBox>(proxy, "txtPort");
            // The checks come in order: address, port present, port numeric, then the user name
            // when authentication is on; each message shows only once the earlier fields pass.
            address.Text = "";
            AssertRefused(proxy, Resources.strProxyAddressIsNotSpecified);
            address.Text = "127.0.0.1";
            port.Text = "";
            AssertRefused(proxy, Resources.strProxyPortIsNotSpecified);
            port.Text = "80a";
            AssertRefused(proxy, Resources.strProxyPortHasInvalidFormat);
            port.Text = "3128";
            Find<CheckBox>(proxy, "cmbAuth").Checked = true;
            Find<TextBox>(proxy, "txtUser").Text = "";
            AssertRefused(proxy, Resources.strUserIsNotSpecified);
            // Choosing a direct connection makes the page valid even though the authentication
            // user is still empty.
            Find<RadioButton>(proxy, "rdbDirectConnection").Checked = true;
            Assert.True(proxy.IsValid);

            var logging = Page<LoggingOptions>(dialog);
            var level = All<ComboBox>(logging).Single();
            level.SelectedIndex = 1;
            // With a level other than the first selected, the log folder must not be blank.
            All<TextBox>(logging).Single().Text = "  ";
            AssertRefused(logging, Resources.strLogFileIsNotSpecified);
            // Without a log no folder is needed.
            level.SelectedIndex = 0;
            Assert.True(logging.IsValid);
        }

        [Fact]
        public void AccountAndEmailFieldsRefuseEmptyOrBadValuesWithTheirMessages()
        {
            // Name and bucket are filled so that only the keys can fail: first the access key,
            // then the secret key.
            var account = Page<StorageAccount>(OpenOptions());
            var accessKey = Find<TextBox>(account, "txtAccessKey");
            var secretKey = Find<TextBox>(account, "txtSecurityKey");
            var bucket = Find<ComboBox>(account, "cmbBucket");
            Find<TextBox>(account, "txtName").Text = "Checked";
            accessKey.Text = "";
            secretKey.Text = "secret";
            bucket.Text = "bucket";
            AssertRefused(account, Resources.strAccessKeyIsNotSpecified);
            accessKey.Text = "AKIA";
            secretKey.Text = "";
            AssertRefused(account, Resources.strSecretKeyIsNotSpecified);
            secretKey.Text = "secret";
            Assert.True(account.IsValid);

            // MBSAccount is built on its own, outside any dialog, so the test disposes it itself.
            var mbs = new MBSAccount();
            Find<TextBox>(mbs, "txtPassword").Text = "password";
            var email = Find<TextBox>(mbs, "txtEmail");
            // Blank email, then an address without @, then a valid address: only then does the
            // page move on to the missing destination.
            email.Text = " ";
            AssertRefused(mbs, Resources.strEmailIsNotSpecified);
            email.Text = "user.example.com";
            AssertRefused(mbs, Resources.strEmailAddressIsNotValid);
            email.Text = "user@example.com";
            AssertRefused(mbs, Resources.strDestinationIsNotSpecified);
            mbs.Dispose();
        }

        [Fact]
        public void PeriodAndSpeedOutOfBoundsAreStoredWithinBounds()
        {
            var dialog = OpenOptions();
            var period = Find<ComboBox>(Page<SyncOptions>(dialog), "cmbPeriod");
            // Apply keeps the dialog open and raises out-of-range values: a period of 0 becomes 1,
            // shown back in the box, and an upload limit of -5 is stored as 1.
            period.Text = "0";
            var upload = Find<BandwidthControl>(Page<BandwidthOptions>(dialog), "bandwidthUpload");
            upload.Unlimited = false;
            upload.MaxSpeed = -5;
            Click(dialog, "btnApply");
            Assert.Equal("1", period.Text);
            Assert.Equal(1, ProductSettings.Instance.CommonOptions.SyncPeriod);
            Assert.Equal(1, ProductSettings.Instance.CommonOptions.UploadBandwidthLimit);

            // Text that is no number falls back to the page's default period.
            period.Text = "x";
            Click(dialog, "btnApply");
            // This value is read from the file, so Apply also saved it.
            Assert.Equal(30, ProductSettings.Load(ProductSettings.ProductSettingsFullPath).CommonOptions.SyncPeriod);
        }

        [Fact]
        public void AddStorageAccountTestsTheConnectionAndStoresTheAccount()
        {
            string status = null;
            var add = new AddStorageAccount();
            // The timer starts before ShowDialog, so the first step waits until the dialog is
            // visible before filling it.
            Drive(() => add.ShowDialog(),
                () =>
                {
                    if (!add.Visible) return false;
                    Find<TextBox>(add, "txtName").Text = "Test S3";
                    Find<TextBox>(add, "txtAccessKey").Text = "AKIATEST";
                    Find<TextBox>(add, "txtSecurityKey").Text = "secret";
                    Find<ComboBox>(add, "cmbBucket").Text = "options-bucket";
                    // The test click is posted, so this tick returns before the click runs.
                    Post(add, "btnTest");
                    return true;
                },
                () =>
                {
                    // The progress view turns into the result once the check is done.
                    var progress = Application.OpenForms.OfType<ErrorForm>().FirstOrDefault();
                    // While the check runs the progress form shows its bar; once the bar is
                    // hidden, the form's label holds the result.
                    if (progress == null || Find<ProgressBar>(progress, "progressBar").Visible) return false;
                    status = Find<Label>(progress, "errorMessageLabel").Text;
                    progress.Close();
                    return true;
                },
                () =>
                {
                    // OK is clicked only after the result form is gone.
                    if (Application.OpenForms.OfType<ErrorForm>().Any()) return false;
                    Click(add, "btnOK");
                    return true;
                });

            Assert.Equal(Resources.strConnectionSuccess, status);
            Assert.Equal(DialogResult.OK, add.DialogResult);
            // The account is looked up by name in the reloaded accounts file; Single fails if it
            // was stored twice.
            var stored = Accounts.Load(ProductSettings.AccountsSettingsFullPath).CBSettingsCollection.Single(a => a.Settings.Name == "Test S3");
            Assert.IsType<S3Settings>(stored.Settings);
            Assert.Equal("options-bucket", stored.BucketName);
            Assert.Equal("secret", ((S3Settings)stored.Settings).AWSSecret);
            // The large account images hold one image per provider.
            Assert.Equal(TorbeRo.Box.TrayApp.Utils.CloudStorageHelper.StoragesResources.Count, TorbeRo.Box.TrayApp.Utils.CloudStorageHelper.ImageList32.Images.Count);
        }

        [Fact]
        public void SyncFoldersPageAddsDisablesAndRemovesAPair()
        {
            // The account is registered only in memory; the pair is tied to it through the
            // dialog's account combo box.
            var account = new SolleToAccountSettings { Settings = new S3Settings { Name = "Pair account", AWSKey = "k", AWSSecret = "s" }, BucketName = "pairs" };
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(account);
            // The Docs folder does not exist yet; the assertion below expects adding the pair to
            // create it.
            string local = Path.Combine(TestEnv.NewFolder("pair"), "Docs");
            var dialog = OpenOptions();
            var folders = Page<Folders>(dialog);
            var grid = Find<DataGridView>(folders, "dataGridView");
            int rows = grid.Rows.Count;

            Drive(() => Click(folders, "btnAdd"),
                () => ClickOk<PairSettingsDialog>(null),
                // A pair without a name is refused with the dialog's message.
                CloseTop(f => !(f is PairSettingsDialog) && !(f is OptionsDialog)),
                () => ClickOk<PairSettingsDialog>(pair =>
                {
                    Find<TextBox>(pair, "txtName").Text = "Docs";
                    Find<TextBox>(pair, "txtLocalFolder").Text = local;
                    All<SelectAccountComboBox>(pair).Single().SelectedConnection = account;
                }));

            var stored = ProductSettings.Load(ProductSettings.ProductSettingsFullPath).PairSettings.Single(p => p.Name == "Docs");
            Assert.Equal(local, stored.LocalFolder);
            // The account's string ID is parsed as a Guid to compare with the pair's AccountID.
            Assert.Equal(new Guid(account.Settings.ID), stored.AccountID);
            Assert.True(stored.Active && Directory.Exists(local));
            Assert.Equal(rows + 1, grid.Rows.Count);
            // After the grid is read again no row is selected: the row buttons wait for one.
            grid.ClearSelection();
            Assert.False(Find<Button>(folders, "btnExplore").Enabled || Find<Button>(folders, "btnDisable").Enabled);

            // The new pair's row is appended last, at index rows.
            grid.Rows[rows].Selected = true;
            Click(folders, "btnDisable");
            Assert.False(ProductSettings.Load(ProductSettings.ProductSettingsFullPath).PairSettings.Single(p => p.Name == "Docs").Active);
            // Remove acts on the same selected row and takes the pair out of both the file and the
            // grid.
            Click(folders, "btnRemove");
            Assert.DoesNotContain(ProductSettings.Load(ProductSettings.ProductSettingsFullPath).PairSettings, p => p.Name == "Docs");
            Assert.Equal(rows, grid.Rows.Count);
        }

        [Fact]
        public void ImportSyncFoldersAddsTheOtherFilesNewPairsAndRefusesAnUnreadableFile()
        {
            var account = new SolleToAccountSettings { Settings = new S3Settings { Name = "Import account", AWSKey = "k", AWSSecret = "s" }, BucketName = "imports" };
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(account);
            // The existing pair is added in memory only; its folder is what makes the imported
            // pair named Same a duplicate.
            var here = new PairSettings { Name = "Here", LocalFolder = TestEnv.NewFolder("import-here"), AccountID = new Guid(account.Settings.ID) };
            ProductSettings.Instance.PairSettings.Add(here);
            var folders = Page<Folders>(OpenOptions());
            var grid = Find<DataGridView>(folders, "dataGridView");
            int rows = grid.Rows.Count;

            // The other installation's own settings file: a pair on a folder already paired here is skipped.
            var other = new ProductSettings();
            other.PairSettings.Add(new PairSettings { Name = "Same", LocalFolder = here.LocalFolder, AccountID = here.AccountID });
            other.PairSettings.Add(new PairSettings { Name = "New", LocalFolder = TestEnv.NewFolder("import-new"), AccountID = here.AccountID });
            string file = Path.Combine(TestEnv.NewFolder("import"), "settings.xml");
            // Written as UTF-16 to match the encoding XmlSerializer declares when it writes to a
            // StringWriter.
            File.WriteAllText(file, Serialize(other), System.Text.Encoding.Unicode);
            folders.ImportSyncFolders(file);
            // Only pairs of this test's account are compared, so pairs left by other tests do not
            // count.
            var stored = ProductSettings.Load(ProductSettings.ProductSettingsFullPath).PairSettings.Where(p => p.AccountID == here.AccountID);
            // Same is skipped because its folder is already paired, and New follows the existing
            // pair.
            Assert.Equal(new[] { "Here", "New" }, stored.Select(p => p.Name));
            Assert.Equal(rows + 1, grid.Rows.Count);

            string error = null;
            File.WriteAllText(file, "not a settings file");
            // The failed import shows an ErrorForm; the step reads its message and closes it.
            Drive(() => folders.ImportSyncFolders(file), () =>
            {
                var form = Application.OpenForms.OfType<ErrorForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return false;
                error = Find<Label>(form, "errorMessageLabel").Text;
                form.Close();
                return true;
            });
            Assert.Equal(Resources.strErrorImportingSyncFolders, error);
            // The failed import adds nothing: the same two pairs remain.
            Assert.Equal(2, ProductSettings.Instance.PairSettings.Count(p => p.AccountID == here.AccountID));
        }

        [Fact]
        public void TheFirstAccountMadeOnTheAccountsPageRefreshesTheTrayStatus()
        {
            // Emptying the accounts makes the new tray context start NotConfigured.
            ProductSettings.RegisteredAccounts.CBSettingsCollection.Clear();
            var context = new TrayApplicationContext();
            try
            {
                Assert.Equal(AppStatus.NotConfigured, AppState2.Status);
                // The tray opened the options itself; the account dialog saves the account at once.
                var dialog = Application.OpenForms.OfType<OptionsDialog>().Single();
                // This dialog was not opened through OpenOptions, so its page loads are waited for
                // here.
                WaitForPages(dialog);
                Drive(() => Click(Page<RegisteredAccounts>(dialog), "btnAdd"), () => ClickOk<AddStorageAccount>(add =>
                {
                    Find<TextBox>(add, "txtName").Text = "First";
                    Find<TextBox>(add, "txtAccessKey").Text = "AKIATEST";
                    Find<TextBox>(add, "txtSecurityKey").Text = "secret";
                    Find<ComboBox>(add, "cmbBucket").Text = "first";
                }));
                // The account dialog does not refresh the status; it changes when OK closes the
                // Options dialog.
                Assert.Equal(AppStatus.NotConfigured, AppState2.Status);
                Click(dialog, "btnOK");
                Assert.Equal(AppStatus.Unregistered, AppState2.Status);
                Assert.Empty(Application.OpenForms.OfType<OptionsDialog>());
            }
            finally
            {
                // The tray is shut through its own exit handler, and the status is recomputed
                // before Dispose restores the accounts.
                context.OnExitClicked(null, EventArgs.Empty);
                AppState2.Refresh(AuthMode.Silent);
            }
        }

        [Fact]
        public void AdvancedPageStaysOffWithoutAProLicence()
        {
            var advanced = Page<AdvancedOptions>(OpenOptions());
            var encryption = All<EncryptionControl>(advanced).Single();
            // Without a pro licence the page reports AllowAdvanced false, disables encryption and
            // compression, and shows its warning.
            Assert.False(advanced.AllowAdvanced);
            Assert.False(encryption.Enabled || Find<CheckBox>(advanced, "chkUseCompression").Enabled);
            Assert.True(Find<WarningPrompt>(advanced, "warningPrompt").Visible);

            // Whatever the controls hold, Apply stores nothing while the licence refuses.
            bool stored = ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption;
            encryption.UseEncryption = !stored;
            // Apply still reports success, so OK does not stop on this page.
            Assert.True(advanced.Apply());
            Assert.Equal(stored, ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption);
        }

        private static void AssertRefused(BaseOptions page, string message)
        {
            // The page must be invalid and its message must be exactly the expected resource text.
            Assert.False(page.IsValid);
            Assert.Equal(message, page.ErrorMessage);
        }

        private static OptionsDialog OpenOptions()
        {
            var dialog = new OptionsDialog();
            // Show rather than ShowDialog keeps the test thread free; the wait then pumps messages
            // until every page has loaded.
            dialog.Show();
            return WaitForPages(dialog);
        }

        private static OptionsDialog WaitForPages(OptionsDialog dialog)
        {
            // Some pages report IsInit before their stored values are loaded: wait for the loads.
            var loaded = typeof(BaseOptions).GetField("m_isInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var pages = All<BaseOptions>(dialog).ToList();
            Pump(() => pages.All(p => (bool)loaded.GetValue(p)));
            return dialog;
        }

        private static T Page<T>(OptionsDialog dialog) where T : BaseOptions
        {
            // The user opens the page's tab first; hidden buttons do not click.
            var page = All<T>(dialog).Single();
            Find<TabControl>(dialog, "tabControl").SelectedTab = page.TabPage;
            // DoEvents lets the tab switch finish, so the page's controls are visible before the
            // caller uses them.
            Application.DoEvents();
            return page;
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Takes the first control of the given type with that name at any depth, and throws if
            // there is none.
            return root.Controls.Find(name, true).OfType<T>().First();
        }

        private static IEnumerable<T> All<T>(Control root)
        {
            // Depth-first: each control comes before its own children.
            foreach (Control child in root.Controls)
            {
                // T is unconstrained, so the cast has to go through object.
                if (child is T) yield return (T)(object)child;
                foreach (T inner in All<T>(child)) yield return inner;
            }
        }

        private static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
            // DoEvents runs the messages the click posted before the caller checks results.
            Application.DoEvents();
        }

        private static void Post(Control root, string name)
        {
            var button = Find<Button>(root, name);
            // BeginInvoke queues the click and returns at once; a click that opens a modal dialog
            // would otherwise block the caller, such as a timer tick, until that dialog closes.
            button.BeginInvoke((Action)button.PerformClick);
        }

        private static void Pump(Func<bool> done)
        {
            // Polls the condition every 10 ms between DoEvents calls and fails the test after 20
            // seconds.
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs an action that opens a modal dialog while a timer plays the user: each step is tried
        /// on every tick until it reports done. Steps that open another modal dialog post their
        /// click, so the tick returns first.
        /// </summary>
        private static void Drive(Action open, params Func<bool>[] steps)
        {
            int next = 0;
            var watch = Stopwatch.StartNew();
            // A WinForms timer ticks on the UI thread, inside any modal loop that open() starts,
            // so the steps run while open() is still blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // One step is tried per tick, and the index moves on only when the step returns
                // true, so the steps run strictly in order.
                if (next < steps.Length && steps[next]()) next++;
                // After 20 seconds the timer stops and modal forms are closed, so open() returns
                // and the count check below fails instead of hanging.
                if (watch.Elapsed.TotalSeconds > 20)
                {
                    timer.Stop();
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        form.Close();
                }
            };
            timer.Start();
            try
            {
                open();
                // When open() returns before the steps finish, as with a non-modal action, pumping
                // keeps the timer ticking until they finish or time runs out.
                Pump(() => next == steps.Length || watch.Elapsed.TotalSeconds > 20);
            }
            finally
            {
                timer.Dispose();
            }
            // Fails when any step never reported done.
            Assert.Equal(steps.Length, next);
        }

        private static Func<bool> CloseTop(Func<Form, bool> match)
        {
            return () =>
            {
                // The last visible matching form in OpenForms is the most recently opened one.
                var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
                if (top == null) return false;
                top.Close();
                return true;
            };
        }

        private static bool ClickOk<T>(Action<T> fill) where T : Form
        {
            var form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
            // Acts only when the form is last in OpenForms, so nothing such as a message box is
            // open above it.
            if (form == null || Application.OpenForms.Cast<Form>().Last() != form) return false;
            if (fill != null) fill(form);
            // OK is posted because it may open another modal window, which must not block the
            // tick.
            Post(form, "btnOK");
            return true;
        }

        private static string Serialize<T>(T value)
        {
            var writer = new StringWriter();
            // Serialising into a StringWriter gives UTF-16 XML text, used for the snapshots and
            // for the import file.
            new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(writer, value);
            return writer.ToString();
        }

        private static T Deserialize<T>(string xml)
        {
            return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }
    }
}
