using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;

namespace TorbeRo.Box.TrayApp.Dialogs
{
	/// <summary>
	/// Dialog for editing Internet Storage account settings
	/// </summary>
	[Obfuscation]
	public class EditStorageAccount : BaseDialog
	{
		private IContainer components = null;

		/// <summary>
		/// Protected so AddStorageAccount can apply options and reuse the same control with the
		/// storage type shown.
		/// </summary>
		protected Controls.Options.StorageAccount storageAccount;

		/// <summary>
		/// Gets or sets account settings
		/// </summary>
		[
		Browsable(false),
		Localizable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public SolleToAccountSettings AccountSettings
		{
			get { return this.storageAccount.AccountSettings; }
			set
			{
				// Setting new settings re-checks validity at once, so OK reflects the loaded
				// values before any edit.
				this.storageAccount.AccountSettings = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// Initializes a new instance of the EditStorageAccount class
		/// </summary>
		public EditStorageAccount()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Called when account setting have setting changed
		/// </summary>
		protected virtual void OnChanged()
		{
			// OK stays disabled until the storage account control reports valid settings.
			this.btnOK.Enabled = this.storageAccount.IsValid;
		}

		/// <summary>
		/// Handles the Changed event of the storageAccount control
		/// </summary>
		/// <param name="sender">Event's owner</param>
		/// <param name="e">Event parameters</param>
		protected void storageAccount_Changed(object sender, EventArgs e)
		{
			this.OnChanged();
		}

		/// <summary>
		/// Handles the Click event of the btnOK control
		/// </summary>
		/// <param name="sender">Event's owner</param>
		/// <param name="e">Event parameters</param>
		protected virtual void btnOK_Click(object sender, EventArgs e)
		{
			// Control values must be written into AccountSettings before saving, or the saved
			// settings miss the edits.
			this.storageAccount.ApplyAccountOptions();

			ProductSettings.AccountsSave();
		}

		#region Dispose()
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent()
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditStorageAccount));
			this.storageAccount = new TorbeRo.Box.TrayApp.Controls.Options.StorageAccount();
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// storageAccount
			// 
			resources.ApplyResources(this.storageAccount, "storageAccount");
			this.storageAccount.Name = "storageAccount";
			this.storageAccount.ShowStorageType = false;
			this.storageAccount.Changed += new System.EventHandler(this.storageAccount_Changed);
			// 
			// EditStorageAccount
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.storageAccount);
			this.Name = "EditStorageAccount";
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.storageAccount, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
	
	/// <summary>
	/// Dialog for addition Internet Storage account settings
	/// </summary>
	[Obfuscation]
	public class AddStorageAccount : EditStorageAccount
	{
		/// <summary>
		/// This class has its own components field, separate from the base one; each Dispose
		/// releases its own.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initializes a new instance of the AddStorageAccount class
		/// </summary>
		public AddStorageAccount()
		{
			InitializeComponent();
			// OK starts disabled until the new account's settings are valid.
			this.OnChanged();
		}

		/// <summary>
		/// Handles the Click event of the btnOK control
		/// </summary>
		/// <param name="sender">Event's owner</param>
		/// <param name="e">Event parameters</param>
		protected override void btnOK_Click(object sender, EventArgs e)
		{
			// Apply first so the collection receives the settings as edited, then persist the
			// account list.
			this.storageAccount.ApplyAccountOptions();

			// Adds the same settings object held by the control; no duplicate check is made here.
			ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(this.AccountSettings);
			ProductSettings.AccountsSave();
		}

		#region Dispose()
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent()
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddStorageAccount));
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// storageAccount
			// 
			this.storageAccount.ShowStorageType = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// AddStorageAccount
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AddStorageAccount";
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
