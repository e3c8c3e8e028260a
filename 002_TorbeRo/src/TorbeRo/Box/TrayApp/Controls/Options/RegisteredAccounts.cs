/*
 * Lists registered storage accounts in a grid and lets the user add, edit and remove them. The
 * constructor builds a DataTable, bound as the grid's source, with a row per account holding the
 * cloud image, cloud name, account name and the settings object itself. The buttons read that
 * object back from the selected row's Settings cell. Init refills the table from the stored
 * collection, leaving out accounts whose SGSettings is set. Removing an account also deletes, once
 * confirmed, every pair that refers to it, saves the pairs, raises PairSettingsCollectionChanged,
 * then removes and saves the account.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Box.TrayApp.Utils;
#endregion

namespace TorbeRo.Box.TrayApp.Controls.Options
{
  [System.Reflection.Obfuscation(Exclude = false, Feature = "preserve signatures")]
	public partial class RegisteredAccounts : BaseOptions 
	{	  
	  /// <summary>
	  /// Raised only by btnRemove_Click, after pairs tied to the removed account have been deleted
	  /// and saved.
	  /// </summary>
	  public event EventHandler PairSettingsCollectionChanged;

	  private readonly DataTable m_accounts;

    public RegisteredAccounts()
		{
	    m_skipOnChanged = true;
      InitializeComponent();
	    m_accounts = new DataTable();
	    m_accounts.Columns.Add("CloudImage", typeof(Image));
	    m_accounts.Columns.Add("CloudName", typeof(string));
	    m_accounts.Columns.Add("AccountName", typeof(string));
	    m_accounts.Columns.Add("Settings", typeof(SolleToAccountSettings));
	    m_skipOnChanged = false;
		}

    public override void Init()
    {
      m_skipOnChanged = true;
      m_accounts.Clear();
      foreach (SolleToAccountSettings settings in ProductSettings.RegisteredAccounts.CBSettingsCollection)
      {
        if (settings.Settings.SGSettings == null)
        {
          AddAccountToGrid(settings);
        }
      }
      // The handler is called directly so the extra columns are hidden now as well; it never reads
      // the null event args.
      dataGridView.DataSource = m_accounts;
      dataGridView_DataBindingComplete(this, null);
      m_skipOnChanged = false;
    }

    private void AddAccountToGrid(SolleToAccountSettings settings)
    {
      try
      {
        // The array order must match the columns added in the constructor. If looking up the cloud
        // type throws, the error is logged and that account gets no row.
        m_accounts.Rows.Add(new object[]
        { 
          CloudStorageHelper.StoragesResources[settings.Settings.CloudType].Image16,
          CloudStorageHelper.StoragesResources[settings.Settings.CloudType].DisplayName,
          settings.Settings.Name,
          settings
        });
      }
      catch (Exception error)
      {
        LogFacade.LogError("RegisteredAccounts.AddToGrid error.", error);
      }
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      using (var addStorageAccount = new AddStorageAccount())
      {
        if (addStorageAccount.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        AddAccountToGrid(addStorageAccount.AccountSettings);
      }
      dataGridView.Update();
    }

    private void btnEdit_Click(object sender, EventArgs e)
    {
      using (var editStorageAccount = new EditStorageAccount())
      {
        // Edit and Remove are enabled only while a row is selected, and MultiSelect is off, so
        // index 0 is the single selected row.
        DataGridViewRow row = dataGridView.SelectedRows[0];
        editStorageAccount.AccountSettings = (SolleToAccountSettings)row.Cells["Settings"].Value;
        if (editStorageAccount.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        // clmDisplayName is bound to AccountName, so this cell write also updates the bound
        // DataTable row.
        row.Cells["clmDisplayName"].Value = editStorageAccount.AccountSettings.Settings.Name;
        row.Cells["Settings"].Value = editStorageAccount.AccountSettings;
      }
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
      DataGridViewRow row = dataGridView.SelectedRows[0];
      var accountSettings = (SolleToAccountSettings)row.Cells["Settings"].Value;
      var pairs= new List<PairSettings>();
      foreach (var pairSettings in ProductSettings.Instance.PairSettings)
      {
        // Account IDs are held as strings and parsed into a Guid on each comparison. A string that
        // is not a Guid throws FormatException here.
        if (pairSettings.AccountID.Equals(new Guid(accountSettings.Settings.ID)))
        {
          pairs.Add(pairSettings);
        }
      }
      // The user is asked only when pairs use the account, with No as the default button.
      // Answering No returns before anything is removed.
      if (pairs.Count > 0)
      {
        if (MessageBox.Show(this, Resources.strRemoveStorageAccountWarning, Resources.strRemoveStorageAccount,
          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
        {
          return;
        }
        // The pairs were collected in a separate list first, because removing items from the
        // collection while enumerating it would throw.
        foreach (var pairSettings in pairs)
        {
          ProductSettings.Instance.PairSettings.Remove(pairSettings);
        }
        ProductSettings.SettingsSave();
        ProductSettings.Instance.OnPairSettingsCollectionChanged();
        if (PairSettingsCollectionChanged != null)
        {
          PairSettingsCollectionChanged(this, EventArgs.Empty);
        }
      }
      // Finds the stored entry by the object kept in the row's Settings cell.
      ProductSettings.RegisteredAccounts.CBSettingsCollection.Remove(accountSettings);
      ProductSettings.AccountsSave();
      dataGridView.Rows.Remove(row);
    }

    /// <summary>
    /// Binding adds columns after the three designer columns, among them "Settings"; they are hidden
    /// after every binding, since the grid may bind again when it is shown.
    /// </summary>
    private void dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
      for (int i = 3; i < dataGridView.Columns.Count; i++)
      {
        dataGridView.Columns[i].Visible = false;
      }
      dataGridView.PerformLayout();
    }

    private void dataGridView_SelectionChanged(object sender, EventArgs e)
    {
      btnEdit.Enabled = btnRemove.Enabled = dataGridView.SelectedRows.Count > 0;
    }

    #region Designer

    private IContainer components;
    private Button btnRemove;
    private Button btnEdit;
    private Button btnAdd;
    private DataGridView dataGridView;
    private DataGridViewImageColumn clmCloudTypeImage;
    private DataGridViewTextBoxColumn clmCloudTypeName;
    private DataGridViewTextBoxColumn clmDisplayName;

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
      var resources = new ComponentResourceManager(typeof(RegisteredAccounts));
      this.btnRemove = new Button();
      this.btnEdit = new Button();
      this.btnAdd = new Button();
      this.dataGridView = new DataGridView();
      this.clmCloudTypeImage = new DataGridViewImageColumn();
      this.clmCloudTypeName = new DataGridViewTextBoxColumn();
      this.clmDisplayName = new DataGridViewTextBoxColumn();
      ((ISupportInitialize)this.pictureBox).BeginInit();
      this.panel.SuspendLayout();
      this.topPanel.SuspendLayout();
      ((ISupportInitialize)this.dataGridView).BeginInit();
      this.SuspendLayout();
      // 
      // pictureBox
      // 
      this.pictureBox.Image = Resources.tordafen_icon32;
      resources.ApplyResources(this.pictureBox, "pictureBox");
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      // 
      // panel
      // 
      this.panel.Controls.Add(this.btnRemove);
      this.panel.Controls.Add(this.btnEdit);
      this.panel.Controls.Add(this.btnAdd);
      this.panel.Controls.Add(this.dataGridView);
      resources.ApplyResources(this.panel, "panel");
      // 
      // btnRemove
      // 
      resources.ApplyResources(this.btnRemove, "btnRemove");
      this.btnRemove.Name = "btnRemove";
      this.btnRemove.UseVisualStyleBackColor = true;
      this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
      // 
      // btnEdit
      // 
      resources.ApplyResources(this.btnEdit, "btnEdit");
      this.btnEdit.Name = "btnEdit";
      this.btnEdit.UseVisualStyleBackColor = true;
      this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
      // 
      // btnAdd
      // 
      resources.ApplyResources(this.btnAdd, "btnAdd");
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.UseVisualStyleBackColor = true;
      this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
      // 
      // dataGridView
      // 
      this.dataGridView.AllowUserToAddRows = false;
      this.dataGridView.AllowUserToDeleteRows = false;
      this.dataGridView.AllowUserToResizeRows = false;
      resources.ApplyResources(this.dataGridView, "dataGridView");
      this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridView.BackgroundColor = SystemColors.Window;
      this.dataGridView.BorderStyle = BorderStyle.Fixed3D;
      this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
      this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dataGridView.ColumnHeadersVisible = false;
      this.dataGridView.Columns.AddRange(new DataGridViewColumn[]
      {
        this.clmCloudTypeImage,
        this.clmCloudTypeName,
        this.clmDisplayName
      });
      this.dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
      this.dataGridView.MultiSelect = false;
      this.dataGridView.Name = "dataGridView";
      this.dataGridView.ReadOnly = true;
      this.dataGridView.RowHeadersVisible = false;
      this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
      this.dataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.dataGridView_DataBindingComplete);
      // 
      // clmCloudTypeImage
      // 
      this.clmCloudTypeImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      this.clmCloudTypeImage.DataPropertyName = "CloudImage";
      this.clmCloudTypeImage.FillWeight = 19F;
      resources.ApplyResources(this.clmCloudTypeImage, "clmCloudTypeImage");
      this.clmCloudTypeImage.Name = "clmCloudTypeImage";
      this.clmCloudTypeImage.ReadOnly = true;
      this.clmCloudTypeImage.Resizable = DataGridViewTriState.False;
      // 
      // clmCloudTypeName
      // 
      this.clmCloudTypeName.DataPropertyName = "CloudName";
      this.clmCloudTypeName.FillWeight = 63.81449F;
      resources.ApplyResources(this.clmCloudTypeName, "clmCloudTypeName");
      this.clmCloudTypeName.Name = "clmCloudTypeName";
      this.clmCloudTypeName.ReadOnly = true;
      // 
      // clmDisplayName
      // 
      this.clmDisplayName.DataPropertyName = "AccountName";
      this.clmDisplayName.FillWeight = 96.93788F;
      resources.ApplyResources(this.clmDisplayName, "clmDisplayName");
      this.clmDisplayName.Name = "clmDisplayName";
      this.clmDisplayName.ReadOnly = true;
      // 
      // RegisteredAccounts
      // 
      this.Name = "RegisteredAccounts";
      ((ISupportInitialize)this.pictureBox).EndInit();
      this.panel.ResumeLayout(false);
      this.topPanel.ResumeLayout(false);
      this.topPanel.PerformLayout();
      ((ISupportInitialize)this.dataGridView).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
	}
}
