/*
 * Shows the folder pairs stored in the product settings in a read-only grid and lets the user add,
 * edit, remove, enable, disable, open and sync them, or import them from another settings file.
 * Each pair whose account is registered and has settings becomes one row of a DataTable holding
 * its icon, a three-line description, the PairSettings object itself and its cloud type. Handlers
 * read that object back from the "Settings" cell of the one selected row, change ProductSettings
 * and save it, then either rebuild the whole list or patch the row in place. The selection handler
 * decides which buttons are on. The control subscribes to the settings' collection-changed event
 * when it is built and unsubscribes in Dispose.
 */
namespace TorbeRo.Box.TrayApp.Controls.Options
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Drawing;

    using TorbeRo.Base;
    using TorbeRo.Box.Engine;
    using TorbeRo.Box.TrayApp.Dialogs;
    using TorbeRo.Client.Options;
    using TorbeRo.Box.TrayApp.Properties;

    [System.Reflection.Obfuscation]
    public class Folders : BaseOptions
    {
        /// <summary>
        /// Backing table for the grid with columns CloudImage, Path, Settings and CloudType; the
        /// same instance is cleared and refilled on every rebuild.
        /// </summary>
        private readonly DataTable m_dataSource;

        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView;
        private Button btnRemove;
        private Button btnEdit;
        private Button btnAdd;
        private Panel drivesPanel;
        private DataGridViewImageColumn clmCloudType;
        private DataGridViewTextBoxColumn clmPath;
        private DataGridViewTextBoxColumn clmDriveLetter;
        private DataGridViewCheckBoxColumn clmIsMapped;
        private Button btnEnable;
        private Button btnDisable;
        private Button btnExplore;
        private Button btnSync;
        private LinkLabel lnkImportSyncFolders;

        /// <summary>
        /// Returns the base class's m_isRestartService flag; this class only reads it.
        /// </summary>
        public bool RestartService
        {
            get { return m_isRestartService; }
        }

        public Folders()
        {
            m_skipOnChanged = true;
            InitializeComponent();
            // The names "CloudImage" and "Path" match the DataPropertyName of the first two
            // designer columns; "Settings" and "CloudType" get generated columns.
            m_dataSource = new DataTable();
            m_dataSource.Columns.Add("CloudImage", typeof(Image));
            m_dataSource.Columns.Add("Path", typeof(string));
            m_dataSource.Columns.Add("Settings", typeof(PairSettings));
            m_dataSource.Columns.Add("CloudType", typeof(CloudType));
            // ProductSettings.Instance outlives this control, so this handler must be removed in
            // Dispose or the instance keeps the control referenced and keeps rebuilding its list.
            ProductSettings.Instance.PairSettingsCollectionChanged += Instance_PairSettingsCollectionChanged;
            m_skipOnChanged = false;
        }        

        /// <summary>
        /// Any change to the pair collection rebuilds the whole grid, which also resets the button
        /// states.
        /// </summary>
        void Instance_PairSettingsCollectionChanged(object sender, EventArgs e)
        {
            FillFoldersList();
        }

        public override void Init()
        {
            m_skipOnChanged = true;
            FillFoldersList();
            m_skipOnChanged = false;
        }
     
        private string PairToString(PairSettings pairSettings, Settings settings)
        {
            string format = "{0}" + Environment.NewLine + "Local Folder: {1}" + Environment.NewLine + "Cloud Account: {2}";
            // Example: a pair "Docs" on account "Work" gives "Docs", "Local Folder: " plus the
            // shortened folder, and "Cloud Account: Work" on three lines; with no account settings
            // the last line ends after the colon.
            return string.Format(format, pairSettings.Name, UiHelpers.ShortenPath(pairSettings.LocalFolder), settings != null ? settings.Name : string.Empty);
        }

        private void AddToGrid(PairSettings pairSettings)
        {
            // A failure on one pair is logged and only that row is skipped, so the rest of the
            // list still fills.
            try
            {
                Settings settings = null;
                Bitmap cloudImage = UiHelpers.GetAccountIcon(pairSettings, out settings);
                // CloudType falls back to CloudType.Base when no account settings are found.
                m_dataSource.Rows.Add(new object[]{ cloudImage, PairToString(pairSettings, settings), pairSettings, settings != null ? settings.CloudType : CloudType.Base});
            }
            catch (Exception ex)
            {
                LogFacade.LogError("MappedDrives.AddToGrid error.", ex);
            }
        }

        private void FillFoldersList()
        {
            // The grid is cleared and the row buttons stay off until a row is selected again.
            m_dataSource.Clear();
            EnableButtonsForSelectedPair(false);
            foreach (PairSettings pairSettings in ProductSettings.Instance.PairSettings)
            {
                // Pairs with no registered account, or whose account has no Settings, are logged
                // and left out of the grid but stay in ProductSettings.
                var accountSettings = ProductSettings.RegisteredAccounts.GetById(pairSettings.AccountID.ToString());
                if (accountSettings == null)
                {
                    LogFacade.LogWarnFormat("Could not find account with Id {0} for pair {1}", pairSettings.AccountID, pairSettings.Name);
                    continue;
                }

                var accountData = accountSettings.Settings;

                if (accountData == null)
                {
                    LogFacade.LogWarnFormat("Could not find account with Id {0} for pair {1}", pairSettings.AccountID, pairSettings.Name);
                    continue;
                }
                
                // The row stores the same PairSettings object held in
                // ProductSettings.Instance.PairSettings, so later changes through the row change
                // the saved settings.
                AddToGrid(pairSettings);
            }
            dataGridView.DataSource = m_dataSource;
            // Called directly so hiding the extra columns and sizing the rows do not depend on the
            // grid raising DataBindingComplete for this assignment.
            dataGridView_DataBindingComplete(this, null);
            // The buttons follow the selection the grid ends with (Mono may drop it silently).
            dataGridView_SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Binding generates extra columns after the four designer columns, among them "Settings"
        /// and "CloudType". They stay in place so their cells can be read by name, but are hidden
        /// from view. The grid may bind again when it is shown, so this runs after every binding.
        /// </summary>
        private void dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Starts at 4, the number of columns added by the designer.
            for (int i = 4; i < dataGridView.Columns.Count; i++)
            {
                dataGridView.Columns[i].Visible = false;
            }
            // The filled widths are worked out again without the hidden columns, then the heights.
            dataGridView.PerformLayout();
            dataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        }

        /// <summary>
        /// Every button that acts on the selected row; with a row selected, Enable, Disable and
        /// Sync then follow the pair's Active flag in the selection handler.
        /// </summary>
        void EnableButtonsForSelectedPair(bool enabled)
        {
            btnEdit.Enabled = enabled;
            btnRemove.Enabled = enabled;
            btnEnable.Enabled = btnDisable.Enabled = btnSync.Enabled = btnExplore.Enabled = enabled;
        }

        private void EnablePair(DataGridViewRow dataRow, bool enable)
        {
            // With MultiSelect off and full-row selection, SelectedRows[0] is the only selected
            // row; the button is off when nothing is selected.
            PairSettings pairSettings = (PairSettings)dataRow.Cells["Settings"].Value;
            // Changes the PairSettings object held in the row, saves it and reloads the icon for
            // its new state. Only one of Enable or Disable is left available.
            pairSettings.Active = enable;
            pairSettings.StatusChanged = true;
            ProductSettings.SettingsSave();
            Settings accountData;
            Bitmap cloudImage = UiHelpers.GetAccountIcon(pairSettings, out accountData);
            dataRow.Cells["clmCloudType"].Value = cloudImage;
            btnEnable.Enabled = !enable;
            btnDisable.Enabled = enable;
            btnSync.Enabled = enable;
        }

        #region Events
        
        private void btnAdd_Click(object sender, EventArgs e)
        {
            PairSettingsDialog pairSettingsDlg = new PairSettingsDialog();
            if (pairSettingsDlg.ShowDialog(this) != DialogResult.OK)
                return;
            // The dialog has added and saved the pair; the list is read again from the settings.
            FillFoldersList();
            // Repaints the grid at once instead of waiting for the next paint message.
            dataGridView.Update();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            PairSettingsDialog pairSettingsDlg = new PairSettingsDialog();
            // Safe to index only because this button is enabled solely while a row is selected.
            DataGridViewRow dataRow = dataGridView.SelectedRows[0];
            pairSettingsDlg.PairSettings = (PairSettings)dataRow.Cells["Settings"].Value;
            if (pairSettingsDlg.ShowDialog(this) != DialogResult.OK)
                return;
            
            PairSettings pairSettings = pairSettingsDlg.PairSettings;
            Settings settings;
            Bitmap bitmap = UiHelpers.GetAccountIcon(pairSettings, out settings);
            // When the edited pair's account settings cannot be found, the row is left showing its
            // old values.
            if (settings == null)
                return;

            dataRow.Cells["clmCloudType"].Value = bitmap;
            dataRow.Cells["clmPath"].Value = PairToString(pairSettings, settings);
            dataRow.Cells["CloudType"].Value = settings != null ? settings.CloudType : CloudType.Base;
            // Re-applies the button states, since the dialog may have changed the pair's Active
            // flag.
            dataGridView_SelectionChanged(this, EventArgs.Empty);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            DataGridViewRow dataRow = dataGridView.SelectedRows[0];
            PairSettings pairSettings = (PairSettings)dataRow.Cells["Settings"].Value;
            // The settings are changed and saved first; removing the bound grid row then also
            // removes its row from m_dataSource.
            ProductSettings.Instance.PairSettings.Remove(pairSettings);
            ProductSettings.SettingsSave();
            dataGridView.Rows.Remove(dataRow);
        }

        private void btnEnable_Click(object sender, EventArgs e)
        {
            EnablePair(dataGridView.SelectedRows[0], true);
        }

        private void btnDisable_Click(object sender, EventArgs e)
        {
            EnablePair(dataGridView.SelectedRows[0], false);
        }

        private void btnExplore_Click(object sender, EventArgs e)
        {
            DataGridViewRow dataRow = dataGridView.SelectedRows[0];
            PairSettings pairSettings = (PairSettings)dataRow.Cells["Settings"].Value;
            string folder = pairSettings.LocalFolder;
            try
            {
                // Passing a folder path to Process.Start opens it in the shell; a missing folder
                // throws and is logged and shown below.
                Process.Start(folder);
            }
            catch (Exception ex)
            {
                LogFacade.LogError(String.Format("Explore drive. Path='{0}'", folder), ex);
                ErrorForm.ShowErrorDialog(this, "Error exploring local folder.", ex);
            }
        }

        #endregion
        
        private void btnSync_Click(object sender, EventArgs e)
        {
            // No cycle while the tray keeps sync off for want of a licence or a configuration.
            switch (AppState2.Status)
            {
                case AppStatus.Unregistered:
                case AppStatus.LicenseExpired:
                case AppStatus.LicenseReleased:
                case AppStatus.NotConfigured:
                    return;
            }
            // Any status not listed above, including values added later, falls through to SyncNow.
            AppState.SyncNow();
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count <= 0)
            {
                EnableButtonsForSelectedPair(false);
                return;
            }
            DataGridViewRow dataRow = dataGridView.SelectedRows[0];
            // Edit, Remove and Explore need only a selection; e.g. an active pair gets Disable and
            // Sync on and Enable off, and an inactive one the reverse.
            btnEdit.Enabled = btnRemove.Enabled = btnExplore.Enabled = true;
            PairSettings pairSettings = (PairSettings)dataRow.Cells["Settings"].Value;
            btnEnable.Enabled = !pairSettings.Active;
            btnDisable.Enabled = pairSettings.Active;
            btnSync.Enabled = pairSettings.Active;

        }

        private void lnkImportSyncFolders_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The using block disposes the dialog; cancelling leaves the settings untouched.
            using (var dlg = new OpenFileDialog { Filter = Resources.strConfigFileFilter })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ImportSyncFolders(dlg.FileName);
            }
        }

        /// <summary>
        /// Adds the pairs of another installation's settings file, except those whose local folder
        /// is already a pair here, and saves them.
        /// </summary>
        internal void ImportSyncFolders(string fileName)
        {
            ProductSettings imported;
            try
            {
                // A file that cannot be loaded is logged and reported, and nothing is imported.
                imported = ProductSettings.Load(fileName);
            }
            catch (Exception ex)
            {
                LogFacade.LogError(String.Format("Import sync folders. Path='{0}'", fileName), ex);
                ErrorForm.ShowErrorDialog(this, Resources.strErrorImportingSyncFolders, ex);
                return;
            }
            foreach (PairSettings pairSettings in imported.PairSettings)
            {
                // The check is an exact, case-sensitive string match, so "C:\Docs" and "c:\docs"
                // count as different; because it runs against the live list, a second pair in the
                // file with an already added folder is skipped too.
                if (!ProductSettings.Instance.PairSettings.Exists(p => p.LocalFolder == pairSettings.LocalFolder))
                    ProductSettings.Instance.PairSettings.Add(pairSettings);
            }
            // Saves and rebuilds even when every imported pair was skipped.
            ProductSettings.SettingsSave();
            FillFoldersList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Paired with the subscription in the constructor.
                ProductSettings.Instance.PairSettingsCollectionChanged -= Instance_PairSettingsCollectionChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a read-only grid with single full-row selection, hidden headers and
        /// fill-mode widths shared by the columns' FillWeight values, with texts and placement
        /// taken from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Folders));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.dataGridView = new DataGridView();
            this.clmCloudType = new DataGridViewImageColumn();
            this.clmPath = new DataGridViewTextBoxColumn();
            this.clmDriveLetter = new DataGridViewTextBoxColumn();
            this.clmIsMapped = new DataGridViewCheckBoxColumn();
            this.btnAdd = new Button();
            this.btnEdit = new Button();
            this.btnRemove = new Button();
            this.drivesPanel = new Panel();
            this.btnSync = new Button();
            this.btnExplore = new Button();
            this.btnDisable = new Button();
            this.btnEnable = new Button();
            this.lnkImportSyncFolders = new LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.drivesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = Resources.SyncFolders32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.drivesPanel);
            this.panel.Controls.Add(this.lnkImportSyncFolders);
            resources.ApplyResources(this.panel, "panel");
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView.BackgroundColor = SystemColors.Window;
            this.dataGridView.BorderStyle = BorderStyle.Fixed3D;
            this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.ColumnHeadersVisible = false;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.clmCloudType,
                this.clmPath,
                this.clmDriveLetter,
                this.clmIsMapped});
            this.dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
            this.dataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.dataGridView_DataBindingComplete);
            // 
            // clmCloudType
            // 
            this.clmCloudType.DataPropertyName = "CloudImage";
            this.clmCloudType.FillWeight = 19.00507F;
            this.clmCloudType.Name = "clmCloudType";
            this.clmCloudType.ReadOnly = true;
            this.clmCloudType.Resizable = DataGridViewTriState.False;
            // 
            // clmPath
            // 
            this.clmPath.DataPropertyName = "Path";
            this.clmPath.FillWeight = 142.0552F;
            this.clmPath.Name = "clmPath";
            this.clmPath.ReadOnly = true;
            // 
            // clmDriveLetter
            // 
            this.clmDriveLetter.DataPropertyName = "DriveLetter";
            this.clmDriveLetter.FillWeight = 24.94954F;
            this.clmDriveLetter.Name = "clmDriveLetter";
            this.clmDriveLetter.ReadOnly = true;
            resources.ApplyResources(this.clmDriveLetter, "clmDriveLetter");
            // 
            // clmIsMapped
            // 
            this.clmIsMapped.DataPropertyName = "Enabled";
            this.clmIsMapped.FillWeight = 21.99019F;
            this.clmIsMapped.Name = "clmIsMapped";
            this.clmIsMapped.ReadOnly = true;
            resources.ApplyResources(this.clmIsMapped, "clmIsMapped");
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // drivesPanel
            // 
            this.drivesPanel.Controls.Add(this.btnSync);
            this.drivesPanel.Controls.Add(this.btnExplore);
            this.drivesPanel.Controls.Add(this.btnDisable);
            this.drivesPanel.Controls.Add(this.btnEnable);
            this.drivesPanel.Controls.Add(this.dataGridView);
            this.drivesPanel.Controls.Add(this.btnAdd);
            this.drivesPanel.Controls.Add(this.btnEdit);
            this.drivesPanel.Controls.Add(this.btnRemove);
            resources.ApplyResources(this.drivesPanel, "drivesPanel");
            this.drivesPanel.Name = "drivesPanel";
            // 
            // btnSync
            // 
            resources.ApplyResources(this.btnSync, "btnSync");
            this.btnSync.Name = "btnSync";
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new EventHandler(this.btnSync_Click);
            // 
            // btnExplore
            // 
            resources.ApplyResources(this.btnExplore, "btnExplore");
            this.btnExplore.Name = "btnExplore";
            this.btnExplore.UseVisualStyleBackColor = true;
            this.btnExplore.Click += new EventHandler(this.btnExplore_Click);
            // 
            // btnDisable
            // 
            resources.ApplyResources(this.btnDisable, "btnDisable");
            this.btnDisable.Name = "btnDisable";
            this.btnDisable.UseVisualStyleBackColor = true;
            this.btnDisable.Click += new EventHandler(this.btnDisable_Click);
            // 
            // btnEnable
            // 
            resources.ApplyResources(this.btnEnable, "btnEnable");
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.UseVisualStyleBackColor = true;
            this.btnEnable.Click += new EventHandler(this.btnEnable_Click);
            // 
            // lnkImportSyncFolders
            // 
            resources.ApplyResources(this.lnkImportSyncFolders, "lnkImportSyncFolders");
            this.lnkImportSyncFolders.Name = "lnkImportSyncFolders";
            this.lnkImportSyncFolders.TabStop = true;
            this.lnkImportSyncFolders.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkImportSyncFolders_LinkClicked);
            // 
            // Folders
            // 
            this.Name = "Folders";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.drivesPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
