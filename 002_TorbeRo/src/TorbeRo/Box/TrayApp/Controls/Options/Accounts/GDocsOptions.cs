/*
 * Edits a GDocsSettings object through an account options page. Init copies the stored values into
 * the combo boxes, text boxes and check boxes, and ApplySettings copies them back; each then
 * passes the settings on to the base class. IsValid first requires a non-empty email, password and
 * account type, recording the message and the offending control in the shared error fields, and
 * only then defers to the base check.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
	[Obfuscation(Exclude = true)]
	public class GDocsOptions : BaseAccountOptions
	{
		#region Constructors
		/// <summary>
		/// The four main inputs all route their text changes to the same inherited handler, so
		/// editing any of them is handled alike.
		/// </summary>
		public GDocsOptions()
		{
			InitializeComponent();
			cmbAuthType.TextChanged += textBox_TextChanged;
			txtEmail.TextChanged += textBox_TextChanged;
			txtPassword.TextChanged += textBox_TextChanged;
			cmbAccountType.TextChanged += textBox_TextChanged;
		}
		#endregion

		#region Properties
		protected string Email
		{
			get { return txtEmail.Text.Trim(); }
			set { txtEmail.Text = value; }
		}

		protected string Password
		{
			get { return txtPassword.Text.Trim(); }
			set { txtPassword.Text = value; }
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first gap: with both email and password
		/// blank, only the email message and txtEmail are recorded. Values are trimmed, so input
		/// made only of whitespace counts as missing.
		/// </summary>
		protected override bool IsAccountSpecified
		{
			get
			{
				if (string.IsNullOrEmpty(Email))
				{
					m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strEmailIsNotSpecified;
					m_invalidControl = txtEmail;
					return false;
				}

				if (string.IsNullOrEmpty(Password))
				{
					m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strPasswordIsNotSpecified;
					m_invalidControl = txtPassword;
					return false;
				}

				if (string.IsNullOrEmpty(cmbAccountType.Text.Trim()))
				{
					m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strAccountTypeIsNotSpecified;
					m_invalidControl = cmbAccountType;
					return false;
				}

				return true;
			}
		}

		public override bool IsValid
		{
			get
			{
				// Cleared first so that a failed account check leaves m_isValid false rather than
				// a true value left over from an earlier call.
				m_isValid = false;

				if (!IsAccountSpecified)
					return false;

				m_isValid = base.IsValid;
				return m_isValid;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// A new account starts with the Standard account type, and its auth type keeps the
		/// GDocsSettings default.
		/// </summary>
		protected override SolleToAccountSettings CreateNewSettings()
		{
			var accountSettings = new SolleToAccountSettings();
			accountSettings.Settings = new GDocsSettings {AccountType = GDocAccountType.Standard };
			return accountSettings;
		}

		protected override void Init(SolleToAccountSettings settings)
		{
			// Suppresses change handling while the controls are filled from code. It is reset
			// before base.Init, so the base class runs with notifications active.
			m_skipOnChanged = true;

			var gDocsSettings = (GDocsSettings)settings.Settings;

			// OAuth20 maps to the second auth entry and every other auth type shows the first.
			// ApplySettings writes the first entry back as Encrypted, so a stored non-OAuth type
			// becomes Encrypted after a round trip.
			switch (gDocsSettings.AuthType)
			{
				case GoogleAuthType.OAuth20:
					cmbAuthType.SelectedIndex = 1;
					break;
				default:
					cmbAuthType.SelectedIndex = 0;
					break;
			}

			Email = gDocsSettings.AccessKey;
			Password = gDocsSettings.SecretKey;

			// Positions 0, 1 and 2 mirror the mapping in ApplySettings. An account type outside
			// these three leaves the current selection as it was.
			switch (gDocsSettings.AccountType)
			{
				case GDocAccountType.Standard:
					cmbAccountType.SelectedIndex = 0;
					break;
				case GDocAccountType.Apps:
					cmbAccountType.SelectedIndex = 1;
					break;
				case GDocAccountType.GoogleDriveExplorer:
					cmbAccountType.SelectedIndex = 2;
					break;
			}

			chkUseSSL.Checked = gDocsSettings.UseSSL;
			chkConvertFiles.Checked = gDocsSettings.ConvertGoogleDocs;

			m_skipOnChanged = false;
			
			base.Init(settings);
		}

		protected override void ApplySettings(SolleToAccountSettings settings)
		{
			var gDocsSettings = (GDocsSettings)settings.Settings;

			// An index of -1 (nothing selected) leaves the stored auth type unchanged; the account
			// type checks below behave the same way.
			if (cmbAuthType.SelectedIndex == 0)
			{
				gDocsSettings.AuthType = GoogleAuthType.Encrypted;
			}
			else if (cmbAuthType.SelectedIndex == 1)
			{
				gDocsSettings.AuthType = GoogleAuthType.OAuth20;
			}

			gDocsSettings.AccessKey = Email;
			gDocsSettings.SecretKey = Password;

			if(cmbAccountType.SelectedIndex == 0)
			{
				gDocsSettings.AccountType = GDocAccountType.Standard;
			}
			else if(cmbAccountType.SelectedIndex == 1)
			{
				gDocsSettings.AccountType = GDocAccountType.Apps;
			}
			else if(cmbAccountType.SelectedIndex == 2)
			{
				gDocsSettings.AccountType = GDocAccountType.GoogleDriveExplorer;
			}

			gDocsSettings.UseSSL = chkUseSSL.Checked;
			gDocsSettings.ConvertGoogleDocs = chkConvertFiles.Checked;

			base.ApplySettings(settings);
		}
		#endregion


		#region IDlgPage Implementation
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GDocsOptions));
			this.lblAuthentification = new System.Windows.Forms.Label();
			this.cmbAuthType = new System.Windows.Forms.ComboBox();
			this.cmbAccountType = new System.Windows.Forms.ComboBox();
			this.lblAccountType = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.chkConvertFiles = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnTest
			// 
			resources.ApplyResources(this.btnTest, "btnTest");
			// 
			// lnkImport
			// 
			resources.ApplyResources(this.lnkImport, "lnkImport");
			// 
			// lnkProxySettings
			// 
			resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
			// 
			// lnkTestCertificate
			// 
			resources.ApplyResources(this.lnkTestCertificate, "lnkTestCertificate");
			// 
			// chkUseSSL
			// 
			resources.ApplyResources(this.chkUseSSL, "chkUseSSL");
			// 
			// selectBucket
			// 
			resources.ApplyResources(this.selectBucket, "selectBucket");
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.lblAuthentification);
			this.panelControls.Controls.Add(this.cmbAuthType);
			this.panelControls.Controls.Add(this.cmbAccountType);
			this.panelControls.Controls.Add(this.lblAccountType);
			this.panelControls.Controls.Add(this.txtPassword);
			this.panelControls.Controls.Add(this.lblPassword);
			this.panelControls.Controls.Add(this.txtEmail);
			this.panelControls.Controls.Add(this.lblEmail);
			this.panelControls.Controls.Add(this.chkConvertFiles);
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			// 
			// lblAuthentification
			// 
			resources.ApplyResources(this.lblAuthentification, "lblAuthentification");
			this.lblAuthentification.Name = "lblAuthentification";
			// 
			// cmbAuthType
			// 
			resources.ApplyResources(this.cmbAuthType, "cmbAuthType");
			this.cmbAuthType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAuthType.FormattingEnabled = true;
			this.cmbAuthType.Items.AddRange(new object[] {
            resources.GetString("cmbAuthType.Items"),
            resources.GetString("cmbAuthType.Items1")});
			this.cmbAuthType.Name = "cmbAuthType";
			// 
			// cmbAccountType
			// 
			resources.ApplyResources(this.cmbAccountType, "cmbAccountType");
			this.cmbAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAccountType.FormattingEnabled = true;
			this.cmbAccountType.Items.AddRange(new object[] {
            resources.GetString("cmbAccountType.Items"),
            resources.GetString("cmbAccountType.Items1"),
            resources.GetString("cmbAccountType.Items2")});
			this.cmbAccountType.Name = "cmbAccountType";
			// 
			// lblAccountType
			// 
			resources.ApplyResources(this.lblAccountType, "lblAccountType");
			this.lblAccountType.Name = "lblAccountType";
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			this.lblPassword.Name = "lblPassword";
			// 
			// txtEmail
			// 
			resources.ApplyResources(this.txtEmail, "txtEmail");
			this.txtEmail.Name = "txtEmail";
			// 
			// lblEmail
			// 
			resources.ApplyResources(this.lblEmail, "lblEmail");
			this.lblEmail.Name = "lblEmail";
			// 
			// chkConvertFiles
			// 
			resources.ApplyResources(this.chkConvertFiles, "chkConvertFiles");
			this.chkConvertFiles.Checked = true;
			this.chkConvertFiles.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkConvertFiles.Name = "chkConvertFiles";
			this.chkConvertFiles.UseVisualStyleBackColor = true;
			// 
			// GDocsOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "GDocsOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);

		} 
		#endregion

		#region Control Fields
		private IContainer components;
		private Label lblAuthentification;
		private ComboBox cmbAuthType;
		private ComboBox cmbAccountType;
		private Label lblAccountType;
		private TextBox txtPassword;
		private Label lblPassword;
		private TextBox txtEmail;
		private Label lblEmail;
		private CheckBox chkConvertFiles; 
		#endregion
	}
}
