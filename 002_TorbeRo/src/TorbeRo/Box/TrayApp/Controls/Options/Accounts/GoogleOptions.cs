/*
 * Edits a GoogleSettings account on an options page that offers installed-application OAuth and
 * service-account sign-in, each with its own child control, plus a shared project ID panel. The
 * auth combo holds AuthTypeItem objects, and the selected item decides which panels are visible,
 * which inputs IsAccountSpecified checks, and which AuthType and OAuth20AppType pair ApplySettings
 * writes. Init fills the controls under m_skipOnChanged and ends by loading the bucket selector,
 * while ApplySettings copies the controls back and finishes with the bucket name. The project ID
 * panel stays disabled until the visible child control reports itself valid.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
	public class GoogleOptions : BaseAccountOptions
	{
		#region Nested Types
		/// <summary>
		/// Page-local modes; ApplySettings translates each one into a GoogleAuthType and
		/// GoogleOAuth20AppType pair.
		/// </summary>
		private enum AuthMode
		{
			AccessSecretKey = 0,
			InstalledApplication = 1,
			ServiceAccount = 2
		}

		/// <summary>
		/// Combo entry pairing a mode with its resource label; ToString returns the label, so the
		/// combo displays it. Matches compares modes only, which lets a freshly built item locate
		/// the bound instance through List.Find, as Init does.
		/// </summary>
		private class AuthTypeItem
		{
			public AuthTypeItem(AuthMode authType)
			{
				AuthType = authType;
				switch (AuthType)
				{
					case AuthMode.AccessSecretKey:
						Label = Resources.strGoogleAuthTypeAccessSecretKey;
						break;
					case AuthMode.InstalledApplication:
						Label = Resources.strGoogleAuthTypeInstalledApplication;
						break;
					case AuthMode.ServiceAccount:
						Label = Resources.strGoogleAuthTypeServiceAccount;
						break;
				}
			}

			public bool Matches(AuthTypeItem another)
			{
				return this.AuthType == another.AuthType;
			}

			public string Label { get; private set; }
			public AuthMode AuthType { get; private set; }

			public override string ToString()
			{
				return Label;
			}
		}
		#endregion

		#region Constructors
		public GoogleOptions()
		{
			InitializeComponent();
			m_nameOfExplorerFreeForImport = "TordaFen Explorer for Google Storage";
			m_nameofExplorerProForImport = "TordaFen Explorer for Google Storage PRO";

			FillAuthTypeComboBox();

			txtProjectId.TextChanged += projectID_TextChanged;
			txtAccessKey.TextChanged += textBox_TextChanged;
			txtSecretKey.TextChanged += textBox_TextChanged;

			// The child control obtains the page's settings, and a connection built from them, on
			// demand. Both go through GetGoogleSettings.
			installedApplicationOptions.GetSettingsFunc = GetGoogleSettings;
			installedApplicationOptions.GetCloudInstanceFunc = () => CloudConnectionFactory.Create(GetGoogleSettings());

			installedApplicationOptions.Changed += textBox_TextChanged;
			installedApplicationOptions.SettingsUpdated += installedApplicationOptions_SettingsUpdated;

			// Setting index 0 may raise no event when that item is already selected, so the
			// handler is called directly to lay out the panels.
			cmbAuthType.SelectedIndex = 0;
			cmbAuthType_SelectedIndexChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Public events
		/// <summary>
		/// Raised from installedApplicationOptions_SettingsUpdated when the installed-application
		/// control is no longer valid.
		/// </summary>
		public event EventHandler SignedOut;
		#endregion

		#region Properties
		protected string AccessKey
		{
			get { return txtAccessKey.Text.Trim(); }
			set { txtAccessKey.Text = value; }
		}

		protected string SecurityKey
		{
			get { return txtSecretKey.Text.Trim(); }
			set { txtSecretKey.Text = value; }
		}

		protected string ProjectID
		{
			get { return txtProjectId.Text.Trim(); }
			set { txtProjectId.Text = value; }
		}

		public override bool IsValid
		{
			get
			{
				m_isValid = false;

				if (!IsAccountSpecified)
					return false;

				m_isValid = base.IsValid;
				return m_isValid;
			}
		}

		/// <summary>
		/// Only the selected mode's inputs are checked, in order. For example, in ServiceAccount
		/// mode an empty project ID is reported even when the service account is also missing. An
		/// item must be selected, since the cast result is dereferenced.
		/// </summary>
		protected override bool IsAccountSpecified
		{
			get
			{
				var authType = (AuthTypeItem)cmbAuthType.SelectedItem;
				switch (authType.AuthType)
				{
					case AuthMode.AccessSecretKey:
						if (string.IsNullOrEmpty(AccessKey))
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strAccessKeyIsNotSpecified;
							m_invalidControl = txtAccessKey;
							return false;
						}

						if (string.IsNullOrEmpty(SecurityKey))
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strSecretKeyIsNotSpecified;
							m_invalidControl = txtSecretKey;
							return false;
						}
						break;
					case AuthMode.InstalledApplication:
						if (string.IsNullOrEmpty(ProjectID))
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strProjectIdIsNotSpecified;
							m_invalidControl = txtProjectId;
							return false;
						}

						if (!installedApplicationOptions.IsValid)
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strAccountIsNotSigned;
							m_invalidControl = installedApplicationOptions;
							return false;
						}
						break;
					case AuthMode.ServiceAccount:
						if (string.IsNullOrEmpty(ProjectID))
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strProjectIdIsNotSpecified;
							m_invalidControl = txtProjectId;
							return false;
						}

						if (!googleServiceAccountOptions.IsValid)
						{
							m_errorMessage = TorbeRo.Box.TrayApp.Properties.Resources.strServiceAccountIsNotSpecified;
							m_invalidControl = googleServiceAccountOptions;
							return false;
						}
						break;
				}

				return true;
			}
		}
		#endregion

		#region Fields
		/// <summary>
		/// Carried from Init to ApplySettings unchanged; no control on this page edits it.
		/// </summary>
		private StringCollection m_shareToMe = new StringCollection();

		/// <summary>
		/// Blocks cmbAuthType_SelectedIndexChanged while the combo is being rebound.
		/// </summary>
		private bool m_skipAuthTypeChanged = false;
		#endregion

		#region Methods

		/// <summary>
		/// When no AccountSettings exist yet, Apply is called first, so the child control can ask
		/// for settings before the page was ever applied.
		/// </summary>
		protected TorbeRo.Client.Options.Settings GetGoogleSettings()
		{
			// Possible when GetCloudInstanceFunc is called
			if (AccountSettings == null)
				Apply();

			return AccountSettings.Settings;
		}

		/// <summary>
		/// Clears the three string items added at design time and binds two AuthTypeItem objects,
		/// so AccessSecretKey is not offered. The flag keeps the selection handler from running
		/// while binding changes the selection.
		/// </summary>
		private void FillAuthTypeComboBox()
		{
			m_skipAuthTypeChanged = true;
			cmbAuthType.Items.Clear();

			// we should not support Access Secret Key
			var authTypeItemSource = new List<AuthTypeItem>
			                         {
				                         new AuthTypeItem(AuthMode.InstalledApplication),
				                         new AuthTypeItem(AuthMode.ServiceAccount)
			                         };

			cmbAuthType.DataSource = authTypeItemSource;
			m_skipAuthTypeChanged = false;
		}

		/// <summary>
		/// Shows only the panels of the selected mode. SSL and certificate controls appear only for
		/// the key-pair mode, and the project ID panel is visible in both OAuth modes but enabled
		/// only once that mode's child control is valid.
		/// </summary>
		private void cmbAuthType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(m_skipAuthTypeChanged)
				return;

			var selectAuthType = (AuthTypeItem)cmbAuthType.SelectedItem;
			switch (selectAuthType.AuthType)
			{
				case AuthMode.AccessSecretKey:
					panelProjectID.Visible = false;
					googleServiceAccountOptions.Visible = false;
					installedApplicationOptions.Visible = false;

					panelAccessSecretKeys.Visible = true;

					chkUseSSL.Visible = true;
					lnkTestCertificate.Visible = true;
					break;
				case AuthMode.InstalledApplication:
					panelAccessSecretKeys.Visible = false;
					googleServiceAccountOptions.Visible = false;

					chkUseSSL.Visible = false;
					lnkTestCertificate.Visible = false;

					panelProjectID.Visible = true;
					panelProjectID.Enabled = installedApplicationOptions.IsValid;

					installedApplicationOptions.Visible = true;
					break;
				case AuthMode.ServiceAccount:
					panelAccessSecretKeys.Visible = false;
					installedApplicationOptions.Visible = false;

					chkUseSSL.Visible = false;
					lnkTestCertificate.Visible = false;

					panelProjectID.Visible = true;
					panelProjectID.Enabled = googleServiceAccountOptions.IsValid;

					googleServiceAccountOptions.Visible = true;
					break;
			}
			OnChanged();
		}

		/// <summary>
		/// Writes the service account email and key straight into the current settings, so
		/// AccountSettings must already exist when this fires. ApplySettings does not copy them
		/// again.
		/// </summary>
		void googleServiceAccountOptions_Changed(object sender, EventArgs e)
		{
			var googleSettings = (GoogleSettings)AccountSettings.Settings;
			googleSettings.ServiceAccountEMail = googleServiceAccountOptions.ServiceAccountEmail;
			googleSettings.PrivateKey = googleServiceAccountOptions.PrivateKey;

			panelProjectID.Enabled = googleServiceAccountOptions.IsValid;
			OnChanged();
		}

		/// <summary>
		/// Re-enables project ID according to sign-in validity and calls Apply. Listeners of
		/// SignedOut are notified when the control is no longer valid.
		/// </summary>
		void installedApplicationOptions_SettingsUpdated(object sender, EventArgs e)
		{
			panelProjectID.Enabled = installedApplicationOptions.IsValid;
			Apply();
			if (!installedApplicationOptions.IsValid && SignedOut != null)
				SignedOut(this, EventArgs.Empty);
		}

		/// <summary>
		/// The bucket list belongs to the project, so it is cleared. The flag hides that clearing
		/// so exactly one change is reported, and none while Init loads the page.
		/// </summary>
		protected virtual void projectID_TextChanged(object sender, EventArgs e)
		{
			bool skipOnChanged = m_skipOnChanged;
			m_skipOnChanged = true;
			selectBucket.ClearBucket();
			m_skipOnChanged = skipOnChanged;
			OnChanged();
		}

		/// <summary>
		/// Starts from the base settings and swaps in an empty GoogleSettings; the auth mode is set
		/// later by ApplySettings.
		/// </summary>
		protected override SolleToAccountSettings CreateNewSettings()
		{
			SolleToAccountSettings accountSettings = base.CreateNewSettings();
			accountSettings.Settings = new GoogleSettings();
			return accountSettings;
		}

		protected override void Init(SolleToAccountSettings settings)
		{
			m_skipOnChanged = true;
			var googleSettings = (GoogleSettings) settings.Settings;

			DisplayName = googleSettings.Name;
			ProjectID = googleSettings.ProjectID;
			// The access key is blanked here and refilled only in the non-OAuth branch below.
			AccessKey = string.Empty;
			SecurityKey = googleSettings.SecretKey;
			chkUseSSL.Checked = googleSettings.UseSSL;
			m_shareToMe = googleSettings.SharedToMe;
			
			switch (googleSettings.AuthType)
			{
				case GoogleAuthType.OAuth20:
					if (googleSettings.OAuth20AppType == GoogleOAuth20AppType.InstalledApp)
					{
						// Selects the bound item whose mode matches. CheckSigning then refreshes
						// the sign-in state, and the project ID panel is enabled from the result.
						cmbAuthType.SelectedItem = ((List<AuthTypeItem>) cmbAuthType.DataSource).Find(new AuthTypeItem(AuthMode.InstalledApplication).Matches);
						installedApplicationOptions.CheckSigning();
						panelProjectID.Enabled = installedApplicationOptions.IsValid;
					}
					else
					{
						cmbAuthType.SelectedItem = ((List<AuthTypeItem>) cmbAuthType.DataSource).Find(new AuthTypeItem(AuthMode.ServiceAccount).Matches);
						
						// To avoid query 
						googleServiceAccountOptions.RawMode = true;
						// The finally block restores RawMode even if either setter throws, so the
						// control does not stay in raw mode.
						try
						{
							googleServiceAccountOptions.ServiceAccountEmail = googleSettings.ServiceAccountEMail;
							googleServiceAccountOptions.PrivateKey = googleSettings.PrivateKey;
						}
						finally
						{
							googleServiceAccountOptions.RawMode = false;
						}
						panelProjectID.Enabled = googleServiceAccountOptions.IsValid;
					}
					break;
				default:
					// We may have account from Explorer, so we should check it
					AccessKey = googleSettings.AccessKey;
					// Any non-OAuth auth type selects index 0, which after rebinding is the first
					// bound item.
					cmbAuthType.SelectedIndex = 0;
					break;
			}
			// Notifications resume before the bucket selector is loaded from the settings.
			m_skipOnChanged = false;
			InitSelectBucketComboBox(settings);
		}

		protected override void ApplySettings(SolleToAccountSettings settings)
		{
			var googleSettings = (GoogleSettings) settings.Settings;
			googleSettings.Name = DisplayName;
			googleSettings.ProjectID = ProjectID;
			googleSettings.UseSSL = chkUseSSL.Checked;
			googleSettings.SharedToMe = m_shareToMe;
			
			var authType = (AuthTypeItem)cmbAuthType.SelectedItem;
			// Keys are written only in AccessSecretKey mode. The OAuth modes leave the stored
			// AccessKey and SecretKey as they are, and only the AuthType and OAuth20AppType pair
			// distinguishes installed-app from service-account sign-in.
			switch (authType.AuthType)
			{
				case AuthMode.AccessSecretKey:
					googleSettings.AuthType = GoogleAuthType.AccessSecretKey;
					googleSettings.OAuth20AppType = GoogleOAuth20AppType.InstalledApp;
					googleSettings.AccessKey = AccessKey;
					googleSettings.SecretKey = SecurityKey;
					break;
				case AuthMode.InstalledApplication:
					googleSettings.AuthType = GoogleAuthType.OAuth20;
					googleSettings.OAuth20AppType = GoogleOAuth20AppType.InstalledApp;
					break;
				case AuthMode.ServiceAccount:
					googleSettings.AuthType = GoogleAuthType.OAuth20;
					googleSettings.OAuth20AppType = GoogleOAuth20AppType.Assigned;
					break;
			}

			SetBucketNameToSettings(settings);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoogleOptions));
			this.panelAuthentication = new System.Windows.Forms.Panel();
			this.lblAuthentication = new System.Windows.Forms.Label();
			this.cmbAuthType = new System.Windows.Forms.ComboBox();
			this.panelProjectID = new System.Windows.Forms.Panel();
			this.lblProjectId = new System.Windows.Forms.Label();
			this.txtProjectId = new System.Windows.Forms.TextBox();
			this.panelAccessSecretKeys = new System.Windows.Forms.Panel();
			this.lblSecretKey = new System.Windows.Forms.Label();
			this.txtSecretKey = new System.Windows.Forms.TextBox();
			this.lblAccessKey = new System.Windows.Forms.Label();
			this.txtAccessKey = new System.Windows.Forms.TextBox();
			this.installedApplicationOptions = new TorbeRo.Shared.Controls.GoogleInstalledApplicationOptions();
			this.googleServiceAccountOptions = new TorbeRo.Shared.Controls.GoogleServiceAccountOptions();
			this.panelControls.SuspendLayout();
			this.panelTest.SuspendLayout();
			this.panelDisplayName.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.panelAuthentication.SuspendLayout();
			this.panelProjectID.SuspendLayout();
			this.panelAccessSecretKeys.SuspendLayout();
			this.SuspendLayout();
			// 
			// selectBucket
			// 
			resources.ApplyResources(this.selectBucket, "selectBucket");
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.panelProjectID);
			this.panelControls.Controls.Add(this.installedApplicationOptions);
			this.panelControls.Controls.Add(this.googleServiceAccountOptions);
			this.panelControls.Controls.Add(this.panelAccessSecretKeys);
			this.panelControls.Controls.Add(this.panelAuthentication);
			resources.ApplyResources(this.panelControls, "panelControls");
			// 
			// panelTest
			// 
			resources.ApplyResources(this.panelTest, "panelTest");
			// 
			// panelAuthentication
			// 
			this.panelAuthentication.Controls.Add(this.lblAuthentication);
			this.panelAuthentication.Controls.Add(this.cmbAuthType);
			resources.ApplyResources(this.panelAuthentication, "panelAuthentication");
			this.panelAuthentication.Name = "panelAuthentication";
			// 
			// lblAuthentication
			// 
			resources.ApplyResources(this.lblAuthentication, "lblAuthentication");
			this.lblAuthentication.Name = "lblAuthentication";
			// 
			// cmbAuthType
			// 
			resources.ApplyResources(this.cmbAuthType, "cmbAuthType");
			this.cmbAuthType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAuthType.FormattingEnabled = true;
			this.cmbAuthType.Items.AddRange(new object[] {
            resources.GetString("cmbAuthType.Items"),
            resources.GetString("cmbAuthType.Items1"),
            resources.GetString("cmbAuthType.Items2")});
			this.cmbAuthType.Name = "cmbAuthType";
			this.cmbAuthType.SelectedIndexChanged += new System.EventHandler(this.cmbAuthType_SelectedIndexChanged);
			// 
			// panelProjectID
			// 
			this.panelProjectID.Controls.Add(this.lblProjectId);
			this.panelProjectID.Controls.Add(this.txtProjectId);
			resources.ApplyResources(this.panelProjectID, "panelProjectID");
			this.panelProjectID.Name = "panelProjectID";
			// 
			// lblProjectId
			// 
			resources.ApplyResources(this.lblProjectId, "lblProjectId");
			this.lblProjectId.Name = "lblProjectId";
			// 
			// txtProjectId
			// 
			resources.ApplyResources(this.txtProjectId, "txtProjectId");
			this.txtProjectId.Name = "txtProjectId";
			// 
			// panelAccessSecretKeys
			// 
			this.panelAccessSecretKeys.Controls.Add(this.lblSecretKey);
			this.panelAccessSecretKeys.Controls.Add(this.txtSecretKey);
			this.panelAccessSecretKeys.Controls.Add(this.lblAccessKey);
			this.panelAccessSecretKeys.Controls.Add(this.txtAccessKey);
			resources.ApplyResources(this.panelAccessSecretKeys, "panelAccessSecretKeys");
			this.panelAccessSecretKeys.Name = "panelAccessSecretKeys";
			// 
			// lblSecretKey
			// 
			resources.ApplyResources(this.lblSecretKey, "lblSecretKey");
			this.lblSecretKey.Name = "lblSecretKey";
			// 
			// txtSecretKey
			// 
			resources.ApplyResources(this.txtSecretKey, "txtSecretKey");
			this.txtSecretKey.Name = "txtSecretKey";
			// 
			// lblAccessKey
			// 
			resources.ApplyResources(this.lblAccessKey, "lblAccessKey");
			this.lblAccessKey.Name = "lblAccessKey";
			// 
			// txtAccessKey
			// 
			resources.ApplyResources(this.txtAccessKey, "txtAccessKey");
			this.txtAccessKey.Name = "txtAccessKey";
			// 
			// installedApplicationOptions
			// 
			resources.ApplyResources(this.installedApplicationOptions, "installedApplicationOptions");
			this.installedApplicationOptions.Name = "installedApplicationOptions";
			// 
			// googleServiceAccountOptions
			// 
			resources.ApplyResources(this.googleServiceAccountOptions, "googleServiceAccountOptions");
			this.googleServiceAccountOptions.Name = "googleServiceAccountOptions";
			this.googleServiceAccountOptions.Changed += new System.EventHandler(this.googleServiceAccountOptions_Changed);
			// 
			// GoogleOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "GoogleOptions";
			this.panelControls.ResumeLayout(false);
			this.panelTest.ResumeLayout(false);
			this.panelTest.PerformLayout();
			this.panelDisplayName.ResumeLayout(false);
			this.panelDisplayName.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.panelAuthentication.ResumeLayout(false);
			this.panelAuthentication.PerformLayout();
			this.panelProjectID.ResumeLayout(false);
			this.panelProjectID.PerformLayout();
			this.panelAccessSecretKeys.ResumeLayout(false);
			this.panelAccessSecretKeys.PerformLayout();
			this.ResumeLayout(false);

		} 
		#endregion

		#region Control Fields
		private IContainer components;
		private Panel panelAccessSecretKeys;
		private Label lblSecretKey;
		private TextBox txtSecretKey;
		private Label lblAccessKey;
		private TextBox txtAccessKey;

		private Panel panelProjectID;
		private Label lblProjectId;
		private TextBox txtProjectId;
		private Panel panelAuthentication;
		private Label lblAuthentication;
		private ComboBox cmbAuthType;
		/// <summary>
		/// The constructor wires this control's settings callbacks and its Changed and
		/// SettingsUpdated events.
		/// </summary>
		private GoogleInstalledApplicationOptions installedApplicationOptions;
		private GoogleServiceAccountOptions googleServiceAccountOptions; 
		#endregion
	}
}
