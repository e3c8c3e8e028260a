/*
 * Options page for sync settings: the sync period in a combo box, whether deletions go to the
 * recycle bin, whether balloons are shown, and the local sync folder. Init copies ProductSettings
 * into the controls while m_skipOnChanged is held true. Apply writes the values back and saves
 * them. Edits to the period, recycle-bin and balloon controls call OnChanged. The folder text box
 * is read-only and changes only through the select-folder dialog. That dialog saves its own
 * settings and updates the folder watcher at once, instead of waiting for Apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using System.Reflection;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using System.Globalization;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    /// <summary>
    /// Options UserControl used for Syncronization options
    /// </summary>
    [System.Reflection.Obfuscation]
    public class SyncOptions : BaseOptions
    {
        /// <summary>
        /// Set by KeyDown and read by the KeyPress that follows it, so that any character which is
        /// not a plain digit or an editing key is swallowed.
        /// </summary>
        private bool m_ignoreSymbol;
        /// <summary>
        /// Fallback returned when the combo text is not a whole number.
        /// </summary>
        private long m_defaultSyncPeriod = 30;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.ComboBox cmbPeriod;
        private System.Windows.Forms.Label lblSyncPeriod;
        private System.Windows.Forms.CheckBox chkRemoveToRecycleBin;
        private System.Windows.Forms.Button btnExplore;
        private System.Windows.Forms.TextBox txtLocalSyncFolder;
        private System.Windows.Forms.Label lblSyncFolder;
        private System.Windows.Forms.Panel panelSyncFolder;
        private System.Windows.Forms.Panel panelSyncOptions;
        private System.Windows.Forms.Button btnSelectFolder;
        private System.Windows.Forms.CheckBox chkShowBalloon;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        private String LocalSyncFolder
        {
            get
            {
                // Trimmed, so a path of only spaces counts as empty for the explore button.
                return txtLocalSyncFolder.Text.Trim();
            }
            set
            {
                txtLocalSyncFolder.Text = value;
            }
        }

        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long SyncPeriod
        {
            get
            {
                long val;

                // Reading this property can rewrite the combo text, which fires TextChanged. For
                // example, "0" or "-5" becomes 1, "abc" or an empty box becomes 30, and "45"
                // returns 45 unchanged.
                if (long.TryParse(cmbPeriod.Text, out val))
                {
                    if (val <= 0)
                    {
                        val = 1;
                        cmbPeriod.Text = val.ToString(CultureInfo.InvariantCulture);
                    }
                    return val;
                }
                else
                {
                    cmbPeriod.Text = m_defaultSyncPeriod.ToString(CultureInfo.InvariantCulture);
                    return m_defaultSyncPeriod;
                }
            }
            set
            {
                // Text is assigned while the item list is empty. The items are then re-added in
                // their original order, leaving the dropdown contents as they were.
                object[] items = new object[cmbPeriod.Items.Count];

                cmbPeriod.Items.CopyTo(items, 0);
                cmbPeriod.Items.Clear();
                cmbPeriod.Text = value.ToString(CultureInfo.InvariantCulture);

                foreach (object item in items)
                {
                    cmbPeriod.Items.Add(item);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public bool RemoveToRecycleBin
        {
            get
            {
                return chkRemoveToRecycleBin.Checked;
            }
            set
            {
                chkRemoveToRecycleBin.Checked = value;
            }
        }

        /// <summary>
        /// Indicates if balloons should be shown
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        [Browsable(false)]
        public bool ShowBalloon
        {
            get
            {
                return chkShowBalloon.Checked;
            }
            set
            {
                chkShowBalloon.Checked = value;
            }
        }

        public SyncOptions()
        {
            // Held true while the designer code runs; the design-mode return below leaves it true.
            m_skipOnChanged = true;
            InitializeComponent();

            if (DesignModeChecker.IsInDesignMode(this))
            {
                return;
            }

            // The folder panel is hidden whenever FeatureFlags.IsInSyncFolderTaskPane reports
            // true.
            panelSyncFolder.Visible = !FeatureFlags.IsInSyncFolderTaskPane();
            m_skipOnChanged = false;
        }

        public override void Init()
        {
            // Assigning the controls below fires their change handlers, so the flag is set first
            // and cleared only at the end.
            m_skipOnChanged = true;

            base.Init();

            // Only the first pair's folder is shown; with no pairs, the default folder path is
            // shown instead.
            if (ProductSettings.Instance.PairSettings.Count > 0)
            {
                LocalSyncFolder = ProductSettings.Instance.PairSettings[0].LocalFolder;
            }
            else
            {
                LocalSyncFolder = ProductSettings.DefaultSyncFolderFullPath;
            }

            // The select button is shown only in mass storage development mode. In that mode the
            // text box narrows from 280 to 250 to leave room for it.
            btnSelectFolder.Enabled = FeatureFlags.IsMassStorageDevelopmentMode();
            btnSelectFolder.Visible = btnSelectFolder.Enabled;
            txtLocalSyncFolder.Width = FeatureFlags.IsMassStorageDevelopmentMode() ? 250 : 280;

            SyncPeriod = ProductSettings.Instance.CommonOptions.SyncPeriod;
            // The checkbox shows DeleteToTrash; Apply writes it back the same way.
            RemoveToRecycleBin = ProductSettings.Instance.CommonOptions.DeleteToTrash == YesNo._Yes;
            ShowBalloon = ProductSettings.Instance.CommonOptions.Performance.ShowBalloon;

            m_skipOnChanged = false;
        }

        public override bool Apply()
        {
            // Reading SyncPeriod here also normalises the combo text, so an invalid entry is saved
            // as 1 or as the default 30.
            ProductSettings.Instance.CommonOptions.SyncPeriod = SyncPeriod;
            ProductSettings.Instance.CommonOptions.DeleteToTrash = RemoveToRecycleBin ? YesNo._Yes : YesNo._No;
            ProductSettings.Instance.CommonOptions.Performance.ShowBalloon = ShowBalloon;
            AppState.SetSettingsSaving(true);
            
            ProductSettings.SettingsSave();
            // Cleared after saving so the page no longer counts as changed; base.Apply is called
            // last and gives the result.
            m_isChanged = false;
            
            return base.Apply();
        }

        #region Methods

        private void cmbPeriod_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key starts as ignored. Only unshifted top-row or keypad digits, Backspace,
            // Delete, Escape and Enter clear the flag. For example, Shift+1 stays ignored, so the
            // "!" is dropped in KeyPress.
            m_ignoreSymbol = true;

            if (((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9) && !e.Shift) ||
                ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9) && !e.Shift) ||
                (e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Escape) || (e.KeyCode == Keys.Return))
            {

                m_ignoreSymbol = false;
            } 
        }

        private void cmbPeriod_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (m_ignoreSymbol)
            {
                // Marking the event handled keeps the character out of the box. Keys such as the
                // arrows raise no KeyPress and are not affected.
                e.Handled = true;
            }
        }
        #endregion

        #region Pages events
        private void cmbPeriod_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
        #endregion

        #region Group events
        private void txtLocalSyncFolder_TextChanged(object sender, EventArgs e)
        {
            // The explore button is enabled only while a folder path is shown.
            btnExplore.Enabled = !string.IsNullOrEmpty(LocalSyncFolder);
        }
        #endregion
        private void btnExplore_Click(object sender, EventArgs e)
        {
            UiHelpers.OpenLinkAsync(LocalSyncFolder);
        }

        #region Events

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            // A trailing backslash is appended to the current path for the dialog's starting
            // selection.
            FolderBrowserDialog folderPathDlg = new FolderBrowserDialog() { SelectedPath = LocalSyncFolder + "\\", ShowNewFolderButton = true, Description = Resources.strSelectNewLocalFolderHeader };

            if (folderPathDlg.ShowDialog() == DialogResult.OK)
            {
                //save new path
               
                if (FeatureFlags.IsCompatibleLocalFolder(folderPathDlg.SelectedPath))
                {
                    // A compatible folder still needs a Yes from the user before anything changes.
                    DialogResult dlgResult = MessageBox.Show(this, Resources.strSelectNewLocalFolder, ProductSettings.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                    if (dlgResult == DialogResult.Yes)
                    {
                        LocalSyncFolder = folderPathDlg.SelectedPath;
                        // A first pair is created when none exists, so index 0 below always
                        // exists.
                        if (ProductSettings.Instance.PairSettings.Count == 0)
                        {
                            ProductSettings.Instance.PairSettings.Add(new PairSettings());
                        }

                        // PausedByMarker is reset to -1 together with the new folder.
                        ProductSettings.Instance.PairSettings[0].PausedByMarker = -1;
                        ProductSettings.Instance.PairSettings[0].LocalFolder = LocalSyncFolder;
                        // The pair is linked to the first registered account; its ID string must
                        // parse as a Guid, otherwise the Guid constructor throws.
                        if (ProductSettings.RegisteredAccounts.CBSettingsCollection.Count > 0)
                        {
                            ProductSettings.Instance.PairSettings[0].AccountID = new Guid(ProductSettings.RegisteredAccounts.CBSettingsCollection[0].Settings.ID);
                        }

                        // The settings are saved and passed to the folder watcher here, apart from
                        // Apply and from the page's changed state.
                        AppState.SetSettingsSaving(true);
                        ProductSettings.SettingsSave();
                        FolderWatcher.UpdateSyncModuleSettings(ProductSettings.Instance.PairSettings[0].LocalFolder, true);
                    }
                }
                else
                {
                    MessageBox.Show(this, Resources.strSelectIncompatibleFolder, ProductSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            // Reached after Cancel, after an incompatible folder and after No, so the dialog is
            // disposed on each of those paths.
            folderPathDlg.Dispose();
        }
        #endregion
        private void chkRemoveToRecycleBin_CheckedChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void chkShowBalloon_CheckedChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The period choices come from resources, and both checkboxes start
        /// checked until Init overwrites them. The folder box is read-only. Handlers are wired
        /// here, so they are already live when Init assigns values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncOptions));
            this.lblSyncPeriod = new System.Windows.Forms.Label();
            this.cmbPeriod = new System.Windows.Forms.ComboBox();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.chkRemoveToRecycleBin = new System.Windows.Forms.CheckBox();
            this.lblSyncFolder = new System.Windows.Forms.Label();
            this.txtLocalSyncFolder = new System.Windows.Forms.TextBox();
            this.btnExplore = new System.Windows.Forms.Button();
            this.panelSyncFolder = new System.Windows.Forms.Panel();
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.panelSyncOptions = new System.Windows.Forms.Panel();
            this.chkShowBalloon = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.panelSyncFolder.SuspendLayout();
            this.panelSyncOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.panelSyncOptions);
            this.panel.Controls.Add(this.panelSyncFolder);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // lblSyncPeriod
            // 
            resources.ApplyResources(this.lblSyncPeriod, "lblSyncPeriod");
            this.lblSyncPeriod.Name = "lblSyncPeriod";
            // 
            // cmbPeriod
            // 
            this.cmbPeriod.FormattingEnabled = true;
            this.cmbPeriod.Items.AddRange(new object[] {
            resources.GetString("cmbPeriod.Items"),
            resources.GetString("cmbPeriod.Items1"),
            resources.GetString("cmbPeriod.Items2"),
            resources.GetString("cmbPeriod.Items3"),
            resources.GetString("cmbPeriod.Items4"),
            resources.GetString("cmbPeriod.Items5"),
            resources.GetString("cmbPeriod.Items6")});
            resources.ApplyResources(this.cmbPeriod, "cmbPeriod");
            this.cmbPeriod.Name = "cmbPeriod";
            this.cmbPeriod.TextChanged += new System.EventHandler(this.cmbPeriod_TextChanged);
            this.cmbPeriod.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbPeriod_KeyDown);
            this.cmbPeriod.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbPeriod_KeyPress);
            // 
            // lblSeconds
            // 
            resources.ApplyResources(this.lblSeconds, "lblSeconds");
            this.lblSeconds.Name = "lblSeconds";
            // 
            // chkRemoveToRecycleBin
            // 
            resources.ApplyResources(this.chkRemoveToRecycleBin, "chkRemoveToRecycleBin");
            this.chkRemoveToRecycleBin.Checked = true;
            this.chkRemoveToRecycleBin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRemoveToRecycleBin.Name = "chkRemoveToRecycleBin";
            this.chkRemoveToRecycleBin.UseVisualStyleBackColor = true;
            this.chkRemoveToRecycleBin.CheckedChanged += new System.EventHandler(this.chkRemoveToRecycleBin_CheckedChanged);
            // 
            // lblSyncFolder
            // 
            resources.ApplyResources(this.lblSyncFolder, "lblSyncFolder");
            this.lblSyncFolder.Name = "lblSyncFolder";
            // 
            // txtLocalSyncFolder
            // 
            resources.ApplyResources(this.txtLocalSyncFolder, "txtLocalSyncFolder");
            this.txtLocalSyncFolder.Name = "txtLocalSyncFolder";
            this.txtLocalSyncFolder.ReadOnly = true;
            this.txtLocalSyncFolder.TextChanged += new System.EventHandler(this.txtLocalSyncFolder_TextChanged);
            // 
            // btnExplore
            // 
            resources.ApplyResources(this.btnExplore, "btnExplore");
            this.btnExplore.Name = "btnExplore";
            this.btnExplore.UseVisualStyleBackColor = true;
            this.btnExplore.Click += new System.EventHandler(this.btnExplore_Click);
            // 
            // panelSyncFolder
            // 
            resources.ApplyResources(this.panelSyncFolder, "panelSyncFolder");
            this.panelSyncFolder.Controls.Add(this.btnSelectFolder);
            this.panelSyncFolder.Controls.Add(this.txtLocalSyncFolder);
            this.panelSyncFolder.Controls.Add(this.btnExplore);
            this.panelSyncFolder.Controls.Add(this.lblSyncFolder);
            this.panelSyncFolder.Name = "panelSyncFolder";
            // 
            // btnSelectFolder
            // 
            resources.ApplyResources(this.btnSelectFolder, "btnSelectFolder");
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // panelSyncOptions
            // 
            this.panelSyncOptions.Controls.Add(this.chkShowBalloon);
            this.panelSyncOptions.Controls.Add(this.lblSyncPeriod);
            this.panelSyncOptions.Controls.Add(this.cmbPeriod);
            this.panelSyncOptions.Controls.Add(this.chkRemoveToRecycleBin);
            this.panelSyncOptions.Controls.Add(this.lblSeconds);
            resources.ApplyResources(this.panelSyncOptions, "panelSyncOptions");
            this.panelSyncOptions.Name = "panelSyncOptions";
            // 
            // chkShowBalloon
            // 
            resources.ApplyResources(this.chkShowBalloon, "chkShowBalloon");
            this.chkShowBalloon.Checked = true;
            this.chkShowBalloon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowBalloon.Name = "chkShowBalloon";
            this.chkShowBalloon.UseVisualStyleBackColor = true;
            this.chkShowBalloon.CheckedChanged += new System.EventHandler(this.chkShowBalloon_CheckedChanged);
            // 
            // SyncOptions
            // 
            this.Name = "SyncOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.panelSyncFolder.ResumeLayout(false);
            this.panelSyncFolder.PerformLayout();
            this.panelSyncOptions.ResumeLayout(false);
            this.panelSyncOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
