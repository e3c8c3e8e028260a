/*
 * Account editor page for one storage cloud that copies an account name, a shared key, an SSL flag
 * and a development-storage flag between controls and an AzureSettings object held inside
 * SolleToAccountSettings. The base page drives it: CreateNewSettings supplies the settings type,
 * Init fills the controls, ApplySettings writes them back, and IsAccountSpecified reports whether
 * the account and the key are filled in. Edits in either text box or the checkbox reach the base
 * page's change handling through textBox_TextChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;


namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class AzureOptions : BaseAccountOptions
    {
        private IContainer components;
        protected CheckBox chkDevelopmentStorage;
        protected TextBox txtSharedKey;
        private Label lblSharedKey;
        protected TextBox txtAccount;
        private Label lblAccount;

        /// <summary>
        /// Trimmed on read, so spaces around the text never reach the settings or the emptiness
        /// check; the setter stores the text as given.
        /// </summary>
        protected string Account 
        {			
            get{ return txtAccount.Text.Trim();}
            set{txtAccount.Text = value;}
        }

        protected string SharedKey 
        {			
            get{ return txtSharedKey.Text.Trim();}
            set{txtSharedKey.Text = value;}
        }

        public override bool IsValid
        {
            get
            {
                // Cleared first so that a failed account check leaves it false; the base page's
                // display-name and bucket checks run only once both the account and the key are
                // present.
                m_isValid = false;
                if (!IsAccountSpecified)
                {
                    return false;
                }
                m_isValid = base.IsValid;
                return m_isValid;
            }
        }

        public AzureOptions()
        {            
            InitializeComponent();
            m_nameOfExplorerFreeForImport = "TordaFen Explorer for Azure Blob Storage";
            m_nameofExplorerProForImport = "TordaFen Explorer for Azure Blob Storage PRO";			
            // Attached after InitializeComponent has created the boxes; each keystroke then runs
            // OnChanged, which rebuilds a settings copy and re-enables the bucket and test
            // controls.
            txtAccount.TextChanged += textBox_TextChanged;
            txtSharedKey.TextChanged += textBox_TextChanged;
        }

        protected override SolleToAccountSettings CreateNewSettings()
        {
            var result = base.CreateNewSettings();
            // Replaces the base page's payload, so the casts to AzureSettings in Init and
            // ApplySettings also succeed for a new account.
            result.Settings = new AzureSettings();
            return result;
        }

        protected override void Init(SolleToAccountSettings settings)
        {
            // Each assignment below fires TextChanged or CheckedChanged; the flag keeps OnChanged
            // from running on half-loaded values, and base.Init also runs while it is set.
            m_skipOnChanged = true;
            // Throws InvalidCastException if the payload is not AzureSettings.
            var azureSettings = (AzureSettings)settings.Settings;
            DisplayName = azureSettings.Name;
            Account = azureSettings.Account;
            SharedKey = azureSettings.SharedKey;
            chkUseSSL.Checked = azureSettings.UseSSL; 
            chkDevelopmentStorage.Checked = azureSettings.IsDevStoreAccount;
            base.Init(settings);
            m_skipOnChanged = false;
        }

        protected override void ApplySettings(SolleToAccountSettings settings)
        {
            var azureSettings = (AzureSettings)settings.Settings;
            azureSettings.Name = DisplayName;
            azureSettings.Account = Account;
            azureSettings.SharedKey = SharedKey;
            azureSettings.UseSSL = chkUseSSL.Checked;
            azureSettings.IsDevStoreAccount = chkDevelopmentStorage.Checked;
            // The base call then copies the selected bucket name into the same settings object and
            // marks it as changed.
            base.ApplySettings(settings);
        }

        protected override bool IsAccountSpecified
        {
            get
            {
                // The account is checked before the key, so when both are empty the message and
                // the focus point at the account box.
                if (string.IsNullOrEmpty(Account))
                {
                    m_errorMessage = Properties.Resources.strAccountIsNotSpecified;
                    m_invalidControl = txtAccount;
                    return false;
                }

                if (string.IsNullOrEmpty(SharedKey))
                {
                    m_errorMessage = Properties.Resources.strSharedKeyIsNotSpecified;
                    m_invalidControl = txtSharedKey;
                    return false;
                }

                return true;
            }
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
            var resources = new ComponentResourceManager(typeof(AzureOptions));
            chkDevelopmentStorage = new CheckBox();
            txtSharedKey = new TextBox();
            lblSharedKey = new Label();
            txtAccount = new TextBox();
            lblAccount = new Label();
            panelControls.SuspendLayout();
            panelTest.SuspendLayout();
            panelDisplayName.SuspendLayout();
            ((ISupportInitialize)pictureBox).BeginInit();
            panel.SuspendLayout();
            topPanel.SuspendLayout();
            SuspendLayout();
            // 
            // btnTest
            // 
            resources.ApplyResources(btnTest, "btnTest");
            // 
            // lnkProxySettings
            // 
            resources.ApplyResources(lnkProxySettings, "lnkProxySettings");
            // 
            // selectBucket
            // 
            resources.ApplyResources(selectBucket, "selectBucket");
            // 
            // panelControls
            // 
            panelControls.Controls.Add(txtAccount);
            panelControls.Controls.Add(lblSharedKey);
            panelControls.Controls.Add(txtSharedKey);
            panelControls.Controls.Add(lblAccount);
            resources.ApplyResources(panelControls, "panelControls");
            // 
            // panelTest
            // 
            panelTest.Controls.Add(chkDevelopmentStorage);
            resources.ApplyResources(panelTest, "panelTest");
            panelTest.Controls.SetChildIndex(chkDevelopmentStorage, 0);
            panelTest.Controls.SetChildIndex(chkUseSSL, 0);
            panelTest.Controls.SetChildIndex(lnkProxySettings, 0);
            panelTest.Controls.SetChildIndex(btnTest, 0);
            panelTest.Controls.SetChildIndex(lnkTestCertificate, 0);
            // 
            // chkDevelopmentStorage
            // 
            resources.ApplyResources(chkDevelopmentStorage, "chkDevelopmentStorage");
            chkDevelopmentStorage.Name = "chkDevelopmentStorage";
            chkDevelopmentStorage.UseVisualStyleBackColor = true;
            chkDevelopmentStorage.CheckedChanged += textBox_TextChanged;
            // 
            // txtSharedKey
            // 
            resources.ApplyResources(txtSharedKey, "txtSharedKey");
            txtSharedKey.Name = "txtSharedKey";
            // 
            // lblSharedKey
            // 
            resources.ApplyResources(lblSharedKey, "lblSharedKey");
            lblSharedKey.Name = "lblSharedKey";
            // 
            // txtAccount
            // 
            resources.ApplyResources(txtAccount, "txtAccount");
            txtAccount.Name = "txtAccount";
            // 
            // lblAccount
            // 
            resources.ApplyResources(lblAccount, "lblAccount");
            lblAccount.Name = "lblAccount";
            // 
            // AzureOptions
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "AzureOptions";
            panelControls.ResumeLayout(false);
            panelControls.PerformLayout();
            panelTest.ResumeLayout(false);
            panelTest.PerformLayout();
            panelDisplayName.ResumeLayout(false);
            panelDisplayName.PerformLayout();
            ((ISupportInitialize)pictureBox).EndInit();
            panel.ResumeLayout(false);
            panel.PerformLayout();
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
