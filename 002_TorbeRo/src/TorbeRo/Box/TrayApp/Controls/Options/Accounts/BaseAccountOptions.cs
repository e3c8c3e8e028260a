/*
 * Shared account editor page for cloud storage: derived pages override CreateNewSettings, Init,
 * ApplySettings and IsAccountSpecified, and this class ties them into loading, validation, change
 * tracking, bucket selection, settings import and a connection test. Setting AccountCloudType
 * loads per-cloud resources and then resets AccountSettings, which calls Init to fill the
 * controls; Apply writes the controls back into the held settings. User edits reach OnChanged,
 * which builds a copy through GetSettings so the bucket selector can be refreshed without touching
 * the held object. The connection test runs on a BackgroundWorker while a modal progress dialog is
 * shown.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using System.ComponentModel;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Box.TrayApp.Utils;


namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BaseAccountOptions : BaseOptions
    {
        /// <summary>
        /// Default cloud until AccountCloudType is set; it is also passed to the import dialog.
        /// </summary>
        protected CloudType m_cloudType = CloudType.Amazon;
        private SolleToAccountSettings m_accountSettings;
        protected StorageResources m_storageResources;
        /// <summary>
        /// Names shown by the import dialog; derived constructors overwrite them after this
        /// constructor has run.
        /// </summary>
        protected string m_nameOfExplorerFreeForImport;
        protected string m_nameofExplorerProForImport;
        private BackgroundWorker m_worker;
        private ErrorForm m_progressForm;
        /// <summary>
        /// Passed together with the settings to the connection check on the worker thread.
        /// </summary>
        private readonly ISyncLock m_sync = new CancellableOperation();

        private IContainer components;
        protected Button btnTest;
        protected LinkLabel lnkImport;
        protected TextBox txtName;
        protected Label lblName;
        protected LinkLabel lnkProxySettings;
        protected LinkLabel lnkTestCertificate;
        protected CheckBox chkUseSSL;
        protected SelectBucket selectBucket;
        protected Panel panelControls;
        protected Panel panelTest;
        public Panel panelDisplayName;

        /// <summary>
        /// Raised by the proxy link; with no subscriber the click does nothing.
        /// </summary>
        public event EventHandler ProxyLinkClicked;

        public BaseAccountOptions()
        {
            InitializeComponent();
            m_nameOfExplorerFreeForImport = "TordaFen Explorer for Amazon S3";
            m_nameofExplorerProForImport = "TordaFen S3 Explorer PRO";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public CloudType AccountCloudType
        {
            get { return m_cloudType; }
            set
            {
                // Order matters: the resources must be loaded before the picture, the description
                // and the bucket labels use them, and resetting AccountSettings comes last so Init
                // shows fresh settings for the new cloud.
                m_cloudType = value;
                m_storageResources = CloudStorageHelper.StoragesResources[m_cloudType];
                pictureBox.Image = m_storageResources.Image32;	

                lblDescription.Text = string.Format(TorbeRo.Box.TrayApp.Properties.Resources.strSpecifyAccountSettings, m_storageResources.DisplayName);

                selectBucket.BucketNameLabel = m_storageResources.BucketNameLabel;
                selectBucket.SpecifyBucketString = m_storageResources.SpecifyBucketString;
                selectBucket.CreateBucketString = m_storageResources.CreateBucketString;
                AccountSettings = CreateNewSettings();
            }
        }

        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SolleToAccountSettings AccountSettings
        {
            get { return m_accountSettings; }
            set
            {
                // A null assignment is replaced with CreateNewSettings, so the held settings are
                // not null after any set; Init then reloads the controls from them.
                m_accountSettings = value != null 
                                        ? value
                                        : CreateNewSettings();
                Init(m_accountSettings);
            }
        }

        public override bool IsValid
        {
            get
            {
                // Checks run as display name, then bucket, then the base checks; the first failure
                // sets m_errorMessage and m_invalidControl, which SetFocusToInvalidControl uses
                // later.
                m_isValid = false;
                if (string.IsNullOrEmpty(DisplayName))
                {
                    m_errorMessage = Resources.strDisplayNameIsNotSpecified;
                    m_invalidControl = txtName;
                    return m_isValid;
                }

                if (!selectBucket.IsValid)
                {
                    m_errorMessage = Resources.strBucketNameIsNotSpecified;
                    m_invalidControl = selectBucket;
                    return m_isValid;
                }

                m_isValid = base.IsValid;
                return m_isValid;
            }
        }

        protected string DisplayName
        {
            get { return txtName.Text.Trim(); }
            set { txtName.Text = value; }
        }

        public void ProxyOptionsChanged()
        {
            OnChanged();
        }

        public override bool Apply()
        {
            // Without held settings a new object is built from the controls and assigned, which
            // also runs Init; otherwise the held object is updated in place. The result is always
            // true.
            if (AccountSettings == null)
            {
                AccountSettings = GetSettings();
            }
            else
            {
                ApplySettings(AccountSettings);
            }
            return true;
        }

        public override void SetFocusToInvalidControl()
        {
            // A bucket error is shown in a message box and focus goes to the bucket name field;
            // any other invalid control is left to the base page. An empty message is only logged.
            if (m_invalidControl is SelectBucket)
            {
                if (string.IsNullOrEmpty(m_errorMessage))
                {
                    LogFacade.LogError("m_errorMessage is empty");
                    return;
                }
                MessageBox.Show(FindForm(), m_errorMessage, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                selectBucket.SetBucketNameFocus();
                return;
            }
            base.SetFocusToInvalidControl();
        }

        protected override void OnChanged()
        {
            // Skipped while Init fills controls. Otherwise the bucket selector gets a fresh copy,
            // and the bucket, certificate and test controls are enabled only when the derived page
            // reports the account as specified.
            if (m_skipOnChanged) return;            
            SolleToAccountSettings settings = GetSettings();
            selectBucket.Init(settings);
            selectBucket.Enabled = IsAccountSpecified;
            lnkTestCertificate.Enabled = IsAccountSpecified;
            btnTest.Enabled = IsAccountSpecified;

            base.OnChanged();
        }

        public SolleToAccountSettings GetSettings()
        {

            // Works on a clone so OnChanged and the test never alter the held settings; the ID is
            // copied after cloning, then the control values are written onto the copy.
            var result = AccountSettings == null ? CreateNewSettings() : (SolleToAccountSettings)AccountSettings.Clone();
            if (AccountSettings != null)
            {
                result.Settings.ID = AccountSettings.Settings.ID;
            }


            
            ApplySettings(result);
            return result;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            m_progressForm = new ErrorForm();
            m_progressForm.SetIcon(Resources.TordaFenBox32);
            m_progressForm.SetMessageText(Resources.strAttemptingToConnect);
            m_progressForm.SetProgressVisible(true);
            m_progressForm.DetailsButtonVisible = false;
            m_progressForm.SetAbortButtonVisible(false);
            m_progressForm.SetPrimaryButtonText(Resources.strCancel);
            m_progressForm.CenterAbortButton();
            
            // Certificate errors raised during the check go to Instance_CertificateError while the
            // dialog is open; the handler is removed once it closes.
            AppRuntime.GetInstance().SubscribeCertificateError(Instance_CertificateError);

            m_worker = new BackgroundWorker();
            m_worker.DoWork += m_worker_checkConnection;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerCompleted += m_worker_RunWorkerCompleted;
            // The worker gets settings built from the current controls, not the held ones, plus
            // the sync object, packed in an array that m_worker_checkConnection unpacks by
            // position.
            m_worker.RunWorkerAsync(new object[] { GetSettings().Settings, m_sync});
            // The dialog's button is labelled Cancel: once the dialog closes the check is cancelled
            // and a result that comes later is dropped.
            m_progressForm.ShowDialog(this);
            m_worker.CancelAsync();

            AppRuntime.GetInstance().UnsubscribeCertificateError(Instance_CertificateError);
            // The dialog is disposed while the worker may still be running;
            // m_worker_RunWorkerCompleted sees the pending cancellation and returns before
            // touching it.
            m_progressForm.Dispose();
        }

        private void Instance_CertificateError(object sender, CertificateErrorEventArgs e)
        {
            // The event can arrive on the worker thread, so the certificate dialog is shown on the
            // UI thread through Invoke, which blocks the caller until the dialog returns.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SSLCertificateActionDialog.ShowCertificateDialog(m_progressForm.Text, m_progressForm, e)));
            }
            else
            {
                SSLCertificateActionDialog.ShowCertificateDialog(m_progressForm.Text, m_progressForm, e);
            }
        }

        protected virtual void m_worker_checkConnection(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;

            try
            {
                // Index 0 is the settings and index 1 the sync object, as packed in btnTest_Click.
                var threadData = (object[])e.Argument;
                var settings = threadData[0] as Settings;
                var syncLock = threadData[1] as ISyncLock;
                if (settings == null)
                {
                    // Caught below and reported like any connection failure.
                    throw new Exception("Settings not defined.");
                }

                CloudConnectionFactory.Create(settings).GetClient().CheckConnection(syncLock);
            }
            catch (Exception ex)
            {
                // A failure becomes the result rather than a worker error, so RunWorkerCompleted
                // gets the exception in e.Result; on success Result stays null.
                e.Result = ex;
            }

            // Checked only after the connection check returns, so closing the dialog does not stop
            // a running check; it only marks the outcome as cancelled.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Otherwise ShowStatus receives null on success or the exception caught by the worker.
            if (e.Cancelled || ((BackgroundWorker)sender).CancellationPending) return;
            m_progressForm.ShowStatus(e.Result);
        }

        private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A cancelled dialog changes nothing; on OK the payload is replaced by a clone of the
            // imported settings, the bucket name is cleared so no earlier bucket stays selected,
            // and Init reloads the controls.
            var form = new ImportSettings();
            form.NameOfExplorerFree = m_nameOfExplorerFreeForImport;
            form.NameOfExplorerPro = m_nameofExplorerProForImport;
            form.CloudType = m_cloudType;
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
			
            AccountSettings.Settings = (Settings)form.ImportedSettings.Clone();
            AccountSettings.BucketName = string.Empty;
            Init(m_accountSettings);
        }

        //just for passing through
        protected virtual void textBox_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void lnkProxySettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (ProxyLinkClicked == null) return;
            ProxyLinkClicked(this, EventArgs.Empty);
        }

        private void lnkTestCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs the same connection test; the link is shown only while SSL is checked.
            btnTest_Click(sender, e);
        }

        private void chkUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            lnkTestCertificate.Visible = chkUseSSL.Checked;
            OnChanged();
        }

        protected virtual void Init(SolleToAccountSettings settings)
        {
            InitSelectBucketComboBox(settings);
        }

        protected void InitSelectBucketComboBox(SolleToAccountSettings settings)
        {
            // The flag is cleared on return, so a derived Init that set it before calling here
            // finds it already false afterwards.
            m_skipOnChanged = true;
            selectBucket.Init(settings);
            selectBucket.Enabled = IsAccountSpecified;
            lnkTestCertificate.Enabled = IsAccountSpecified;
            btnTest.Enabled = IsAccountSpecified;
            m_skipOnChanged = false;
        }

        protected void SetBucketNameToSettings(SolleToAccountSettings settings)
        {
            settings.BucketName = selectBucket.BucketName;
            // Marked as changed every time, even when the bucket name is unchanged.
            settings.StatusChanged = true;
        }

        protected virtual void ApplySettings(SolleToAccountSettings settings)
        {
            SetBucketNameToSettings(settings);
        }

        protected virtual bool IsAccountSpecified
        {
            // False here, so a page that does not override it keeps the bucket and test controls
            // disabled.
            get { return false; }
        }

        protected virtual SolleToAccountSettings CreateNewSettings()
        {
            return new SolleToAccountSettings();
        }

        private void selectBucket_Changed(object sender, EventArgs e)
        {
            // Calls BaseOptions.OnChanged directly, bypassing this class's override, so a bucket
            // change does not re-initialise the bucket selector that raised it.
            base.OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BaseAccountOptions));
            btnTest = new Button();
            lnkImport = new LinkLabel();
            txtName = new TextBox();
            lblName = new Label();
            lnkProxySettings = new LinkLabel();
            lnkTestCertificate = new LinkLabel();
            chkUseSSL = new CheckBox();
            selectBucket = new SelectBucket();
            panelDisplayName = new Panel();
            panelControls = new Panel();
            panelTest = new Panel();
            ((ISupportInitialize)pictureBox).BeginInit();
            panel.SuspendLayout();
            topPanel.SuspendLayout();
            panelDisplayName.SuspendLayout();
            panelTest.SuspendLayout();
            SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            // 
            // panel
            // 
            panel.Controls.Add(panelTest);
            panel.Controls.Add(selectBucket);
            panel.Controls.Add(panelControls);
            panel.Controls.Add(panelDisplayName);
            panel.Controls.Add(lnkImport);
            resources.ApplyResources(panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(topPanel, "topPanel");
            // 
            // btnTest
            // 
            resources.ApplyResources(btnTest, "btnTest");
            btnTest.Name = "btnTest";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += btnTest_Click;
            // 
            // lnkImport
            // 
            lnkImport.AutoEllipsis = true;
            resources.ApplyResources(lnkImport, "lnkImport");
            lnkImport.Name = "lnkImport";
            lnkImport.TabStop = true;
            lnkImport.UseCompatibleTextRendering = true;
            lnkImport.LinkClicked += lnkImport_LinkClicked;
            // 
            // txtName
            // 
            resources.ApplyResources(txtName, "txtName");
            txtName.Name = "txtName";
            txtName.TextChanged += textBox_TextChanged;
            // 
            // lblName
            // 
            resources.ApplyResources(lblName, "lblName");
            lblName.Name = "lblName";
            // 
            // lnkProxySettings
            // 
            resources.ApplyResources(lnkProxySettings, "lnkProxySettings");
            lnkProxySettings.Name = "lnkProxySettings";
            lnkProxySettings.TabStop = true;
            lnkProxySettings.LinkClicked += lnkProxySettings_LinkClicked;
            // 
            // lnkTestCertificate
            // 
            resources.ApplyResources(lnkTestCertificate, "lnkTestCertificate");
            lnkTestCertificate.Name = "lnkTestCertificate";
            lnkTestCertificate.TabStop = true;
            lnkTestCertificate.LinkClicked += lnkTestCertificate_LinkClicked;
            // 
            // chkUseSSL
            // 
            resources.ApplyResources(chkUseSSL, "chkUseSSL");
            chkUseSSL.Name = "chkUseSSL";
            chkUseSSL.UseVisualStyleBackColor = true;
            chkUseSSL.CheckedChanged += chkUseSSL_CheckedChanged;
            // 
            // selectBucket
            // 
            selectBucket.AllowCreateBucket = false;
            resources.ApplyResources(selectBucket, "selectBucket");
            selectBucket.Name = "selectBucket";
            selectBucket.Changed += selectBucket_Changed;
            // 
            // panelDisplayName
            // 
            resources.ApplyResources(panelDisplayName, "panelDisplayName");
            panelDisplayName.Controls.Add(txtName);
            panelDisplayName.Controls.Add(lblName);
            panelDisplayName.Name = "panelDisplayName";
            // 
            // panelControls
            // 
            resources.ApplyResources(panelControls, "panelControls");
            panelControls.Name = "panelControls";
            // 
            // panelTest
            // 
            panelTest.Controls.Add(lnkTestCertificate);
            panelTest.Controls.Add(btnTest);
            panelTest.Controls.Add(lnkProxySettings);
            panelTest.Controls.Add(chkUseSSL);
            resources.ApplyResources(panelTest, "panelTest");
            panelTest.Name = "panelTest";
            // 
            // BaseAccountOptions
            // 
            Name = "BaseAccountOptions";
            ((ISupportInitialize)pictureBox).EndInit();
            panel.ResumeLayout(false);
            panel.PerformLayout();
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            panelDisplayName.ResumeLayout(false);
            panelDisplayName.PerformLayout();
            panelTest.ResumeLayout(false);
            panelTest.PerformLayout();
            ResumeLayout(false);
        }
    }
}
