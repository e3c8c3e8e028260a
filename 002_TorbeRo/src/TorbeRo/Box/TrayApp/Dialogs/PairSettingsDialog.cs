/*
 * Edits or creates one sync folder pair. Setting PairSettings fills the name and folder boxes, and
 * OnShown fills the account combo box and selects the pair's account. OK checks the name, then the
 * folder, then the account, and creates the local folder. It then adds a new active pair to the
 * product settings when none was given, writes the fields, marks the pair changed, and saves all
 * settings before closing with OK. Browse picks the folder and, when the name is blank, proposes
 * the folder's last segment as the name.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using TorbeRo.Base;
    using TorbeRo.Box.Engine;
    using TorbeRo.Box.TrayApp.Controls;
    using TorbeRo.Box.TrayApp.Properties;

    /// <summary>
    /// Adds or edits one sync folder pair: a name, a local folder and a registered account. OK
    /// writes the pair into the settings (a new pair is added) and saves them.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class PairSettingsDialog : BaseDialog
    {
        /// <summary>
        /// Null until PairSettings is set or OK adds a new pair.
        /// </summary>
        private PairSettings m_pairSettings;
        private ComponentResourceManager m_resources;

        private IContainer components = null;
        private Panel panel;
        private Label lblName;
        private TextBox txtName;
        private Label lblLocalFolder;
        private TextBox txtLocalFolder;
        private Button btnBrowse;
        private Label lblAccount;
        private SelectAccountComboBox cmbAccount;

        public PairSettingsDialog()
        {
            InitializeComponent();
            // OK closes only once btnOK_Click sets DialogResult, so a failed check keeps the
            // dialog open.
            btnOK.DialogResult = DialogResult.None;
            cmbAccount.AccountType = CloudType.Base;
            cmbAccount.SelectString = Resources.strSelectAccount;
            cmbAccount.CreateNewString = Resources.strCreateNewAccount;
        }

        /// <summary>
        /// The pair being edited; null before OK when a new pair is added.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PairSettings PairSettings
        {
            get { return m_pairSettings; }
            set
            {
                m_pairSettings = value;
                // The value must not be null, since its fields are read at once.
                txtName.Text = value.Name;
                txtLocalFolder.Text = value.LocalFolder;
            }
        }

        /// <summary>
        /// The account list is built once the dialog shows, so that with no account the add-account
        /// dialog it opens has this dialog as its owner.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            cmbAccount.Init();
            if (m_pairSettings != null)
            {
                // Selects the registered account whose ID matches the pair's AccountID as a
                // string.
                cmbAccount.SelectedConnection = ProductSettings.RegisteredAccounts.GetById(m_pairSettings.AccountID.ToString());
            }
        }

        /// <summary>
        /// Returns valid; when it is false, first warns with message and focuses control. The calls
        /// are chained with ||, so checking stops at the first failure.
        /// </summary>
        private bool Check(bool valid, string message, Control control)
        {
            if (valid) return true;
            MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            control.Focus();
            return false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            string folder = txtLocalFolder.Text.Trim();
            // The name must be non-blank and a valid file name: Docs passes, while a/b fails on
            // the slash.
            if (!Check(name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0, m_resources.GetString("msgNameIsNotValid"), txtName)
                || !Check(folder.Length > 0, m_resources.GetString("msgFolderIsNotSpecified"), txtLocalFolder)
                || !Check(cmbAccount.AccountIsSelected, Resources.strAccountIsNotSpecified, cmbAccount))
            {
                return;
            }
            try
            {
                // Does nothing for an existing folder and creates missing parents; a bad path or
                // denied access is shown on the folder box.
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                Check(false, ex.Message, txtLocalFolder);
                return;
            }

            // A new pair joins the settings list only here, after every check has passed; Cancel
            // adds nothing.
            if (m_pairSettings == null)
            {
                m_pairSettings = new PairSettings { Active = true };
                ProductSettings.Instance.PairSettings.Add(m_pairSettings);
            }
            m_pairSettings.Name = name;
            m_pairSettings.LocalFolder = folder;
            // The selected account's ID must parse as a Guid.
            m_pairSettings.AccountID = new Guid(cmbAccount.SelectedConnection.Settings.ID);
            m_pairSettings.StatusChanged = true;
            // Saved before the dialog closes, so the pair is stored whatever the caller does next.
            ProductSettings.SettingsSave();
            DialogResult = DialogResult.OK;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dlg = new FolderBrowserDialog { SelectedPath = txtLocalFolder.Text, ShowNewFolderButton = true, Description = Resources.strSelectNewLocalFolderHeader })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                txtLocalFolder.Text = dlg.SelectedPath;
                if (txtName.Text.Trim().Length == 0)
                {
                    // Fills a blank name from the folder: C:\Data\Photos\ is trimmed to
                    // C:\Data\Photos, giving Photos.
                    txtName.Text = Path.GetFileName(dlg.SelectedPath.TrimEnd(Path.DirectorySeparatorChar));
                }
            }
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
            m_resources = new ComponentResourceManager(typeof(PairSettingsDialog));
            this.panel = new Panel();
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblLocalFolder = new Label();
            this.txtLocalFolder = new TextBox();
            this.btnBrowse = new Button();
            this.lblAccount = new Label();
            this.cmbAccount = new SelectAccountComboBox();
            this.ButtonsPanel.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            m_resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            m_resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // ButtonsPanel
            // 
            m_resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.lblName);
            this.panel.Controls.Add(this.txtName);
            this.panel.Controls.Add(this.lblLocalFolder);
            this.panel.Controls.Add(this.txtLocalFolder);
            this.panel.Controls.Add(this.btnBrowse);
            this.panel.Controls.Add(this.lblAccount);
            this.panel.Controls.Add(this.cmbAccount);
            m_resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // lblName
            // 
            m_resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // txtName
            // 
            m_resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblLocalFolder
            // 
            m_resources.ApplyResources(this.lblLocalFolder, "lblLocalFolder");
            this.lblLocalFolder.Name = "lblLocalFolder";
            // 
            // txtLocalFolder
            // 
            m_resources.ApplyResources(this.txtLocalFolder, "txtLocalFolder");
            this.txtLocalFolder.Name = "txtLocalFolder";
            // 
            // btnBrowse
            // 
            m_resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // lblAccount
            // 
            m_resources.ApplyResources(this.lblAccount, "lblAccount");
            this.lblAccount.Name = "lblAccount";
            // 
            // cmbAccount
            // 
            m_resources.ApplyResources(this.cmbAccount, "cmbAccount");
            this.cmbAccount.Name = "cmbAccount";
            // 
            // PairSettingsDialog
            // 
            m_resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel);
            this.Controls.SetChildIndex(this.panel, 0);
            this.Name = "PairSettingsDialog";
            this.ButtonsPanel.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
