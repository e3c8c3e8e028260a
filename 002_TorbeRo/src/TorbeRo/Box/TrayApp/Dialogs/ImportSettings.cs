/*
 * A dialog that lists the accounts found in another product's XML settings file. LoadAccounts
 * hands every element that has a Name child, along with the master password, to the importer
 * registered for the cloud type, and lists the settings it returns. CloudType must be set before a
 * load; OK stays disabled until an entry is selected, and ImportedSettings returns that entry.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;
    using TorbeRo.Base;
    using TorbeRo.Box.TrayApp.Properties;
    using TorbeRo.Box.TrayApp.Utils;
    using TorbeRo.Client.Options;

    /// <summary>
    /// Imports one account from the settings file of another product: every element of the file
    /// that the provider's importer reads as an account of CloudType is listed, and OK hands the
    /// chosen one back in ImportedSettings.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ImportSettings : BaseDialog
    {
        /// <summary>
        /// Picks the importer from CloudStorageHelper.StoragesResources at load time.
        /// </summary>
        private CloudType m_cloudType;
        private string m_nameOfExplorerFree;
        private string m_nameOfExplorerPro;
        /// <summary>
        /// Created in InitializeComponent and kept for the localized messages and the source text
        /// format.
        /// </summary>
        private ComponentResourceManager m_resources;

        private IContainer components = null;
        private Label lblSource;
        private Label lblFile;
        private TextBox txtFile;
        private Button btnBrowse;
        private Label lblMasterPassword;
        private TextBox txtMasterPassword;
        private Button btnLoad;
        private ListBox lstAccounts;

        public ImportSettings()
        {
            InitializeComponent();
            // Enabled only once an account is selected.
            btnOK.Enabled = false;
        }

        public string NameOfExplorerFree
        {
            // Either setter reformats the source text; a name not yet set formats as empty.
            set { m_nameOfExplorerFree = value; ShowSource(); }
        }

        public string NameOfExplorerPro
        {
            set { m_nameOfExplorerPro = value; ShowSource(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CloudType CloudType
        {
            set { m_cloudType = value; }
        }

        [Browsable(false)]
        public Settings ImportedSettings
        {
            // Null when nothing is selected.
            get { return lstAccounts.SelectedItem as Settings; }
        }

        private void ShowSource()
        {
            lblSource.Text = string.Format(m_resources.GetString("lblSource.Text"), m_nameOfExplorerFree, m_nameOfExplorerPro);
        }

        private void LoadAccounts()
        {
            // Cleared first, so a failed or empty load leaves nothing listed.
            lstAccounts.Items.Clear();
            var found = new List<Settings>();
            try
            {
                var document = new XmlDocument();
                // A missing or malformed file throws here into the outer catch.
                document.Load(txtFile.Text.Trim());
                SettingsFromXmlHandler import = CloudStorageHelper.StoragesResources[m_cloudType].ImportAccountSettings;
                foreach (XmlNode node in document.SelectNodes("//*[Name]"))
                {
                    try
                    {
                        Settings settings = import(node, txtMasterPassword.Text);
                        if (settings != null) found.Add(settings);
                    }
                    catch (Exception ex)
                    {
                        // Elements of other kinds lack the importer's fields.
                        LogFacade.LogDebug("Not an account element: " + node.Name, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures of the whole file are logged and shown, and the list stays empty.
                LogFacade.LogError("Import settings error.", ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A readable file with no account the importer accepts gets its own message.
            if (found.Count == 0)
            {
                MessageBox.Show(this, m_resources.GetString("msgNoAccounts"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Entries show each Settings' Name; selecting the first enables OK.
            lstAccounts.DisplayMember = "Name";
            lstAccounts.Items.AddRange(found.ToArray());
            lstAccounts.SelectedIndex = 0;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Starts in the roaming application data folder; a chosen file loads at once.
            using (var dlg = new OpenFileDialog { Filter = Resources.strConfigFileFilter, InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                txtFile.Text = dlg.FileName;
                LoadAccounts();
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadAccounts();
        }

        private void lstAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = lstAccounts.SelectedItem != null;
        }

        private void txtFile_TextChanged(object sender, EventArgs e)
        {
            // Load needs a non-blank path.
            btnLoad.Enabled = txtFile.Text.Trim().Length > 0;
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
            m_resources = new ComponentResourceManager(typeof(ImportSettings));
            this.lblSource = new Label();
            this.lblFile = new Label();
            this.txtFile = new TextBox();
            this.btnBrowse = new Button();
            this.lblMasterPassword = new Label();
            this.txtMasterPassword = new TextBox();
            this.btnLoad = new Button();
            this.lstAccounts = new ListBox();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            m_resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // btnCancel
            // 
            m_resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // lblSource
            // 
            m_resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // lblFile
            // 
            m_resources.ApplyResources(this.lblFile, "lblFile");
            this.lblFile.Name = "lblFile";
            // 
            // txtFile
            // 
            m_resources.ApplyResources(this.txtFile, "txtFile");
            this.txtFile.Name = "txtFile";
            this.txtFile.TextChanged += new EventHandler(this.txtFile_TextChanged);
            // 
            // btnBrowse
            // 
            m_resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // lblMasterPassword
            // 
            m_resources.ApplyResources(this.lblMasterPassword, "lblMasterPassword");
            this.lblMasterPassword.Name = "lblMasterPassword";
            // 
            // txtMasterPassword
            // 
            m_resources.ApplyResources(this.txtMasterPassword, "txtMasterPassword");
            this.txtMasterPassword.Name = "txtMasterPassword";
            this.txtMasterPassword.UseSystemPasswordChar = true;
            // 
            // btnLoad
            // 
            m_resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Enabled = false;
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new EventHandler(this.btnLoad_Click);
            // 
            // lstAccounts
            // 
            m_resources.ApplyResources(this.lstAccounts, "lstAccounts");
            this.lstAccounts.Name = "lstAccounts";
            this.lstAccounts.SelectedIndexChanged += new EventHandler(this.lstAccounts_SelectedIndexChanged);
            // 
            // ImportSettings
            // 
            m_resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblMasterPassword);
            this.Controls.Add(this.txtMasterPassword);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lstAccounts);
            this.Name = "ImportSettings";
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
