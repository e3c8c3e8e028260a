/*
 * Builds one tab per options page, choosing the MBS or the storage account page for the first tab,
 * and when the form loads starts each page's initialization on its own BackgroundWorker. A page's
 * Changed enables Apply. ApplyPages validates every loaded, changed page before applying any, then
 * applies them, restarts the service if a page asks, and tells the account page of proxy changes.
 * OK closes only after a successful apply, and Cancel cancels every page. CredosHasBeenChanged
 * fires when the account page reports new settings or when a first account appears while the
 * dialog is open.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TorbeRo.Box.Engine;
    using TorbeRo.Box.TrayApp.Controls.Options;

    /// <summary>
    /// The program's main window: every options page as a tab. OK and Apply apply each changed
    /// page once all of them are valid; Cancel drops the edits.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class OptionsDialog : BaseDialog
    {
        /// <summary>
        /// The tabs. Storage and Status name the account tab, Hybrid the sync folders tab and
        /// Diagnostic the logging tab.
        /// </summary>
        public enum Page
        {
            NoPage,
            Account,
            Accounts,
            Folders,
            Sync,
            Bandwidth,
            Proxy,
            Logging,
            Advanced,
            History,
            Storage = Account,
            Status = Account,
            Hybrid = Folders,
            Diagnostic = Logging
        }

        /// <summary>
        /// Page key to its options control, filled by AddPage; a key added twice throws.
        /// </summary>
        private readonly Dictionary<Page, BaseOptions> m_pages = new Dictionary<Page, BaseOptions>();
        /// <summary>
        /// The first tab's page, MBSAccount or StorageAccount, held through its interface for its
        /// events and for proxy updates.
        /// </summary>
        private IStorageAccountControl m_accountPage;
        private LoggingOptions m_loggingOptions;
        private HistoryView m_historyView;
        /// <summary>
        /// Remembered by SelectPage and selected again in OnLoad.
        /// </summary>
        private Page m_selectedPage = Page.NoPage;
        /// <summary>
        /// Read once when the dialog is made; HandOnFirstAccount compares it with the current count
        /// to spot a first account added meanwhile.
        /// </summary>
        private bool m_hadAccount = ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0;

        private IContainer components = null;
        private TabControl tabControl;
        private Button btnApply;

        public event EventHandler CredosHasBeenChanged;

        public OptionsDialog()
        {
            InitializeComponent();
            // OK closes the dialog only after every page applied, so it must not close by itself.
            btnOK.DialogResult = DialogResult.None;
            // The pages must exist before ShowLinkToLog or SelectPage are used.
            CreatePages();
        }

        /// <summary>
        /// The link from the logging page to the diagnostic dialog; hidden when the dialog is
        /// opened from there.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowLinkToLog
        {
            set { m_loggingOptions.SetViewLogLinkVisible(value); }
        }

        /// <summary>
        /// NoPage is ignored, so it never clears an earlier choice, and the page is remembered for
        /// OnLoad; aliases such as Storage select the Account tab.
        /// </summary>
        public void SelectPage(Page page)
        {
            if (page == Page.NoPage) return;
            m_selectedPage = page;
            BaseOptions options;
            if (m_pages.TryGetValue(page, out options))
            {
                tabControl.SelectedTab = options.TabPage;
            }
        }

        /// <summary>
        /// The account tab shows the MBS account when the product runs in MBS mode or the first
        /// account is kept by MBS, and the storage account otherwise.
        /// </summary>
        private static bool IsMBSAccount()
        {
            if (FeatureGate.IsOfflineMode()) return true;
            // Only the first registered account is checked; a non-null SGSettings on it picks the
            // MBS page.
            return ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0
                   && ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Settings.SGSettings != null;
        }

        private void CreatePages()
        {
            BaseOptions account;
            if (IsMBSAccount())
            {
                account = new MBSAccount();
            }
            else
            {
                account = new StorageAccount();
            }
            // Both account page classes must implement IStorageAccountControl, or this cast
            // throws.
            m_accountPage = (IStorageAccountControl)account;
            m_accountPage.AccountSettingsChanged += accountPage_AccountSettingsChanged;
            m_accountPage.ProxyLinkClicked += accountPage_ProxyLinkClicked;
            m_loggingOptions = new LoggingOptions();
            m_historyView = new HistoryView();

            var resources = new ComponentResourceManager(typeof(OptionsDialog));
            // The account tab's caption follows the page type chosen above.
            AddPage(Page.Account, account, account is MBSAccount ? resources.GetString("tabMBSAccount.Text") : Properties.Resources.strStorageAccountTabCaption);
            AddPage(Page.Accounts, new RegisteredAccounts(), resources.GetString("tabAccounts.Text"));
            AddPage(Page.Folders, new Folders(), resources.GetString("tabFolders.Text"));
            AddPage(Page.Sync, new SyncOptions(), resources.GetString("tabSync.Text"));
            AddPage(Page.Bandwidth, new BandwidthOptions(), resources.GetString("tabBandwidth.Text"));
            AddPage(Page.Proxy, new ProxyOptions(), resources.GetString("tabProxy.Text"));
            AddPage(Page.Logging, m_loggingOptions, resources.GetString("tabLogging.Text"));
            AddPage(Page.Advanced, new AdvancedOptions(), resources.GetString("tabAdvanced.Text"));
            AddPage(Page.History, m_historyView, resources.GetString("tabHistory.Text"));
        }

        private void AddPage(Page key, BaseOptions options, string text)
        {
            var tabPage = new TabPage(text);
            tabPage.Name = key.ToString();
            tabPage.UseVisualStyleBackColor = true;
            options.Dock = DockStyle.Fill;
            options.TabPage = tabPage;
            // Any page's Changed enables Apply.
            options.Changed += options_Changed;
            tabPage.Controls.Add(options);
            tabControl.TabPages.Add(tabPage);
            m_pages.Add(key, options);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Selects again a page chosen before the form loaded.
            SelectPage(m_selectedPage);
            // Each page loads on a worker and fills its controls back on the UI thread.
            foreach (BaseOptions options in m_pages.Values)
            {
                // Each page's own handlers do the loading; ApplyPages skips a page whose IsInit is
                // false, so a page still loading is not applied.
                var worker = new BackgroundWorker();
                worker.DoWork += options.InitDoWork;
                worker.RunWorkerCompleted += options.InitCompleted;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Checks every changed page first, so nothing is applied while one is invalid; the
        /// invalid page is shown with its message and its control focused.
        /// </summary>
        public bool ApplyPages()
        {
            var changed = new List<BaseOptions>();
            foreach (BaseOptions options in m_pages.Values)
            {
                // Unloaded or unchanged pages are neither checked nor applied.
                if (!options.IsInit || !options.IsChanged) continue;
                if (!options.IsValid)
                {
                    tabControl.SelectedTab = options.TabPage;
                    options.SetFocusToInvalidControl();
                    return false;
                }
                changed.Add(options);
            }

            // One request is enough: if page A returns false and page B true, restartService ends
            // true and the service is notified once.
            bool restartService = false;
            foreach (BaseOptions options in changed)
            {
                // A failed Apply shows its tab and stops; pages applied before it stay applied,
                // and Apply stays enabled.
                if (!options.Apply())
                {
                    tabControl.SelectedTab = options.TabPage;
                    return false;
                }
                restartService |= options.IsRestartService;
                if (options is ProxyOptions)
                {
                    // The account page hears of proxy changes only after the proxy page has
                    // applied.
                    m_accountPage.ProxyOptionsChanged();
                }
            }
            if (restartService)
            {
                AppState.NotifySettingsChanged(true);
            }
            // Runs on every successful apply, even when no page changed.
            HandOnFirstAccount();
            btnApply.Enabled = false;
            return true;
        }

        private void options_Changed(object sender, EventArgs e)
        {
            // Apply stays enabled until the next successful ApplyPages.
            btnApply.Enabled = true;
        }

        /// <summary>
        /// The first account, made on the Accounts page or from the Sync folders page (both save
        /// it at once), is handed on as the account page hands on its own.
        /// </summary>
        private void HandOnFirstAccount()
        {
            // Hands on at most once, since the handler sets m_hadAccount.
            if (!m_hadAccount && ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0)
            {
                accountPage_AccountSettingsChanged(this, EventArgs.Empty);
            }
        }

        private void accountPage_AccountSettingsChanged(object sender, EventArgs e)
        {
            m_hadAccount = true;
            if (CredosHasBeenChanged != null)
            {
                CredosHasBeenChanged(this, EventArgs.Empty);
            }
        }

        private void accountPage_ProxyLinkClicked(object sender, EventArgs e)
        {
            SelectPage(Page.Proxy);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An invalid or failing page keeps the dialog open.
            if (!ApplyPages()) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyPages();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Every page is cancelled, changed or not.
            foreach (BaseOptions options in m_pages.Values)
            {
                options.Cancel();
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Reached on OK, Cancel and the close box alike, so a first account saved by a page is
            // handed on however the dialog closes.
            HandOnFirstAccount();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The history view's timer is disposed once the window has closed.
            m_historyView.DisposeTimer();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.tabControl = new TabControl();
            this.btnApply = new Button();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.Controls.Add(this.btnApply);
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            // 
            // OptionsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Name = "OptionsDialog";
            this.Text = Properties.Resources.strOptionsDialogCaption;
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
