/*
 * Lets the user pick a cloud storage provider from a drop-down and hosts the matching account
 * options control below it. Each selection change builds a new child control by reflection from
 * the type registered for that provider, wires its events and swaps it into optionsPanel. Init
 * loads a copy of the first registered account. Apply stores the child's settings as the first
 * account and first pair settings, saves both, and raises AccountSettingsChanged when the storage
 * target is new or different. m_skipOnChanged is held true while settings are loaded in code.
 */
namespace TorbeRo.Box.TrayApp.Controls.Options {
    using System;
    using System.Reflection;
    using TorbeRo.Base;
    using TorbeRo.Base.Localization;
    using TorbeRo.Box.Engine;
    using TorbeRo.Box.TrayApp.Controls.Options.Accounts;
    using TorbeRo.Box.TrayApp.Utils;
    using TorbeRo.Client.Options;
    using System.ComponentModel;
    using System.Windows.Forms;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class StorageAccount : BaseOptions, IStorageAccountControl
    {

        /// <summary>
        /// Hiding the provider selector makes the hosted child show its own top panel instead.
        /// m_showTopPanel is only read when a child is created or AccountSettings is assigned, so a
        /// change here reaches the current child only at that point.
        /// </summary>
        public bool ShowStorageType {
            get { return this.cloudTypePanel.Visible; }
            set { this.cloudTypePanel.Visible = this.lblLine.Visible = value; this.m_showTopPanel = !value; }
        }

        #region Fields

        /// <summary>
        /// Set while the combo box is being bound, because assigning DataSource raises
        /// SelectedIndexChanged before the item list is complete.
        /// </summary>
        private bool m_isSkipCloudTypeChanged;
        private bool m_showTopPanel;
        /// <summary>
        /// The child currently docked in optionsPanel; SetCloudType replaces it on every provider
        /// change.
        /// </summary>
        protected BaseAccountOptions m_accountOptionsControl;
        protected SolleToAccountSettings m_accountSettings;

        #endregion


        public event EventHandler<EventArgs> AccountSettingsChanged;
        public event EventHandler ProxyLinkClicked;

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false), Browsable(false)]
        public SolleToAccountSettings AccountSettings {
            get { return m_accountSettings; }
            // Selecting the combo item comes before handing over the settings because a provider
            // change rebuilds the child through SelectedIndexChanged, and the settings must go to
            // the new child. The value must be non-null, since its Settings are read for the
            // lookup.
            set {
                m_skipOnChanged = true;
 
                m_accountSettings = value;
                cmbCloudTypes.SelectedItem = CloudStorageHelper.StoragesResources[value.Settings.CloudType];
                m_accountOptionsControl.IsTopPanelVisible = m_showTopPanel;
                m_accountOptionsControl.AccountSettings = m_accountSettings;
                m_skipOnChanged = false;
            }
        }

        /// <summary>
        /// The child's message is copied into m_errorMessage on every read, so the base class
        /// reports the error of the latest check.
        /// </summary>
        public override bool IsValid {
            get {
                var valid = m_accountOptionsControl.IsValid;
                m_errorMessage = m_accountOptionsControl.ErrorMessage;
                return valid;
            }
        }

        #endregion

        /// <summary>
        /// Change notifications stay suppressed until the first child exists. In design mode the
        /// constructor returns early, so no providers are listed and no child is created.
        /// </summary>
        public StorageAccount() {
            m_skipOnChanged = true;
            InitializeComponent();

            IsTopPanelVisible = false;

            if (DesignModeChecker.IsInDesignMode(this)) {
                return;
            }
            FillCloudTypes();
            m_skipOnChanged = false;
        }

        /// <summary>
        /// Editing works on a clone of the first registered account, so the stored object changes
        /// only in Apply; the stored ID is then written onto the clone.
        /// </summary>
        public override void Init() {
            m_skipOnChanged = true;
            base.Init();

            if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0) {
                this.AccountSettings =
                    ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Clone() as SolleToAccountSettings;
                this.AccountSettings.Settings.ID = ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Settings.ID;
            }

            m_skipOnChanged = false;
            CheckSizeInFree();
        }

        /// <summary>
        /// The warning is visible only while the description is non-empty, and its text is
        /// refreshed on each call.
        /// </summary>
        public void CheckSizeInFree() {
            this.warningFreeLimit.WarningText = AppState.ExceedMaxSizeInFreeVersionErrorDescription; 
            this.warningFreeLimit.Visible = !String.IsNullOrEmpty(AppState.ExceedMaxSizeInFreeVersionErrorDescription);
        }

        public override void SetFocusToInvalidControl() {
            m_accountOptionsControl.SetFocusToInvalidControl();
        }

        public void ProxyOptionsChanged() {
            m_accountOptionsControl.ProxyOptionsChanged();
        }

        /// <summary>
        /// Builds a comparable target string: Azure with UniqueName "acct" and bucket "data" gives
        /// "MicrosoftAzure/acct/data"; other providers give only the type name and bucket. A null
        /// argument gives the sentinel that Apply checks for.
        /// </summary>
        private String GetStorageTarget(SolleToAccountSettings accountSettings) {
            if (accountSettings == null) return "No Previous Settings";

            var name = accountSettings.Settings.CloudType.ToString();
            var azureContainer = accountSettings.Settings.CloudType == CloudType.MicrosoftAzure ? "/" + accountSettings.Settings.UniqueName : "";
            var bucketName = accountSettings.BucketName;

            return name + azureContainer + "/" + bucketName;
        }

        private void OnAccountSettingsChanged() {
            if (this.AccountSettingsChanged == null) return;
            this.AccountSettingsChanged(this, new EventArgs());
        }

        /// <summary>
        /// The old account is read before the collections are overwritten, so the comparison below
        /// still sees the previous target.
        /// </summary>
        public override bool Apply() {
            var oldAccountSettings = RegisteredAccountsHelper.FirstAccount;
            var newAccountSettings = m_accountOptionsControl.GetSettings();

            PairSettings pairSettings;
            if (ProductSettings.Instance.PairSettings.Count < 1) {
                pairSettings = ProductSettings.GetDefaultPairSettings();
            } else {
                pairSettings = ProductSettings.Instance.PairSettings[0].Clone() as PairSettings;
            }
            // The new account's ID must be a valid GUID string, or the Guid constructor throws
            // before anything is stored.
            pairSettings.AccountID = new Guid(newAccountSettings.Settings.ID);

            if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count < 1) {
                ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(newAccountSettings);
            } else {
                ProductSettings.RegisteredAccounts.CBSettingsCollection[0] = newAccountSettings;
            }


            if (ProductSettings.Instance.PairSettings.Count < 1) {
                ProductSettings.Instance.PairSettings.Add(pairSettings);
            } else {
                ProductSettings.Instance.PairSettings[0] = pairSettings;
            }
            // Listeners are notified before saving, so both collections are saved in their updated
            // state.
            ProductSettings.Instance.OnPairSettingsCollectionChanged();


            ProductSettings.AccountsSave();
            ProductSettings.SettingsSave();

           

            AppState.WasCloudSettingsClosed(true);
            // The page is marked unchanged only after both saves have run.
            m_isChanged = false;

            // AccountSettingsChanged is raised on the first save and whenever the provider, the
            // account or the bucket differs from the saved one.
            if (GetStorageTarget(oldAccountSettings) == "No Previous Settings"
                || GetStorageTarget(oldAccountSettings) != GetStorageTarget(newAccountSettings))
            {
                this.OnAccountSettingsChanged();
            }

            return base.Apply();
        }

        /// <summary>
        /// Lets the child apply its input and keeps the result locally, without writing to
        /// ProductSettings or saving.
        /// </summary>
        public void ApplyAccountOptions() {
            m_accountOptionsControl.Apply();
            m_accountSettings = m_accountOptionsControl.AccountSettings;
        }

        #region Private methods

        /// <summary>
        /// Handlers are removed from the outgoing child first, so it can no longer forward events
        /// once it is replaced.
        /// </summary>
        private void SetCloudType(CloudType cloudType) {
            Type controlType = CloudStorageHelper.StoragesResources[cloudType].SettingsControlType;

            if (m_accountOptionsControl != null) {
                m_accountOptionsControl.Changed -= m_accountOptionsControl_Changed;
                m_accountOptionsControl.ProxyLinkClicked -= m_accountOptionsControl_ProxyLinkClicked;
            }

            m_accountOptionsControl = (BaseAccountOptions)Activator.CreateInstance(controlType);
            m_accountOptionsControl.AccountCloudType = cloudType;
            m_accountOptionsControl.IsTopPanelVisible = m_showTopPanel;
            m_accountOptionsControl.Changed += m_accountOptionsControl_Changed;
            m_accountOptionsControl.ProxyLinkClicked += m_accountOptionsControl_ProxyLinkClicked;
            // Controls.Add appends, so while two children are present the outgoing one is at index
            // 0 and is removed and disposed.
            optionsPanel.Controls.Add(m_accountOptionsControl);
            m_accountOptionsControl.Padding = new Padding(0);
            m_accountOptionsControl.Dock = DockStyle.Fill;

            if (optionsPanel.Controls.Count > 1) {
                Control outgoing = optionsPanel.Controls[0];
                optionsPanel.Controls.RemoveAt(0);
                outgoing.Dispose();
            }

            // Only the Google child gets a sign-out handler; removing before adding keeps it from
            // being attached twice.
            if (controlType == typeof(GoogleOptions)) {
                ((GoogleOptions)m_accountOptionsControl).SignedOut -= googleAccount_SignedOut;
                ((GoogleOptions)m_accountOptionsControl).SignedOut += googleAccount_SignedOut;
            }

            // Reports the new child as a change, as if the user had edited it.
            m_accountOptionsControl_Changed(this, EventArgs.Empty);
        }

        private void googleAccount_SignedOut(object sender, EventArgs e) {
            // Sign-out clears the stored Google credentials of the account being edited, if it is
            // registered already; other providers are left untouched.
            var registered = m_accountSettings == null ? null : ProductSettings.RegisteredAccounts.GetById(m_accountSettings.Settings.ID);
            if (registered == null) return;
            if (registered.Settings.CloudType != CloudType.GoogleStorage) return;

            ((IGoogleSettings) registered.Settings).ServiceAccountEMail = null;
            ((IGoogleSettings) registered.Settings).RefreshToken = null;
            // Saved at once, without waiting for Apply, so the cleared credentials persist even if
            // the page is cancelled.
            ProductSettings.AccountsSave();
        }
      
        /// <summary>
        /// The combo box lists the providers in the order the resource dictionary enumerates them.
        /// </summary>
        private void FillCloudTypes() {
            var items = new System.Collections.Generic.List<StorageResources>();
            m_isSkipCloudTypeChanged = true;
            foreach (var pair in CloudStorageHelper.StoragesResources) {
                items.Add(pair.Value);
            }
            cmbCloudTypes.DataSource = items;
            cmbCloudTypes.DisplayMember = "DisplayName";
            m_isSkipCloudTypeChanged = false;
            // Called by hand once binding is done, to build the child for the item selected first.
            cmbCloudTypes_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void cmbCloudTypes_SelectedIndexChanged(object sender, EventArgs e) {
            if (m_isSkipCloudTypeChanged) return;

            pictureCloudType.Image =
                ((StorageResources) cmbCloudTypes.SelectedItem).Image32;


            SetCloudType(((StorageResources) cmbCloudTypes.SelectedItem).CloudType);

            // The new child is initialised only after it is wired and docked.
            m_accountOptionsControl.Init();
        }

        private void m_accountOptionsControl_Changed(object sender, EventArgs e) {
            OnChanged();
        }

        /// <summary>
        /// Forwards the child's proxy link click with this control as sender.
        /// </summary>
        private void m_accountOptionsControl_ProxyLinkClicked(object sender, EventArgs e)
        {
            if (this.ProxyLinkClicked == null) return;
            this.ProxyLinkClicked(this, e);
        }

        #endregion
    }
}
