/*
 * Offers three ways to activate the product and a link to buy it, with each button opening a
 * nested modal dialog. The form closes itself with OK or Yes only when that nested dialog reports
 * success, and Close gives Cancel. The Exception property also sets the message label, so the text
 * always reflects the last value assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Shared.Dialogs;

namespace TorbeRo.Box.TrayApp.Dialogs
{
	/// <summary>
	/// Product activation: the user enters a licence, requests a trial or activates offline.
	/// ShowDialog returns OK (online pages) or Yes (offline activation) only when a licence was
	/// activated; otherwise Cancel.
	/// </summary>
	[System.Reflection.Obfuscation]
	public class UnregisteredForm : Form
	{
		private Exception m_exception;
		private Panel topPanel;
		private Label lblMessage;
		private Button btnEnterLicense;
		private Button btnRequestTrial;
		private Button btnOfflineActivation;
		private LinkLabel lnkBuy;
		private Button btnClose;

		/// <summary>
		/// The licence failure that opened the form; null when the user opened it.
		/// </summary>
		public Exception Exception
		{
			get { return m_exception; }
			set
			{
				m_exception = value;
				// Null shows the generic not-licensed text built from the product name; otherwise
				// the failure's own message is shown.
				lblMessage.Text = value != null ? value.Message : String.Format(Resources.strIsNotLicensed, ProductSettings.ProductName);
			}
		}

		public UnregisteredForm()
		{
			InitializeComponent();
			Text = ProductSettings.ProductName;
			Icon = Resources.TordaFenBox;
			topPanel.BackgroundImage = Resources.DialogTopBanner;
			btnEnterLicense.Text = Resources.strActivate;
			btnRequestTrial.Text = Resources.strStartTrial;
			btnClose.Text = Resources.strClose;
			// Assigning null runs the setter, so the label has text before any caller supplies a
			// real failure.
			Exception = null;
		}

		private void btnEnterLicense_Click(object sender, EventArgs e)
		{
			ShowActivation(UiHelpers.CreateAlternateActivationDialog());
		}

		private void btnRequestTrial_Click(object sender, EventArgs e)
		{
			ShowActivation(UiHelpers.CreateActivationOnlyDialog());
		}

		private void ShowActivation(Form activationForm)
		{
			// The form passed in is disposed here whatever the result, so each call must hand over
			// a new instance.
			using (activationForm)
			{
				if (activationForm.ShowDialog(this) == DialogResult.OK)
				{
					// Setting DialogResult on a modal form closes it, while a failed or cancelled
					// activation leaves this form open for another attempt.
					DialogResult = DialogResult.OK;
				}
			}
		}

		private void btnOfflineActivation_Click(object sender, EventArgs e)
		{
			// The dialog reads these statics; the activation pages set them the same way.
			OfflineActivation.Logger = LogFacade.GetLogger();
			OfflineActivation.LicenseActivation = LicenseManager<HardwareInfo>.a();
			using (var dialog = new OfflineActivation())
			{
				dialog.BaseName = Localization.Messages.bU().Replace(".Controls.Activation.ActivationResources", ".Dialogs.OfflineActivationResources");
				dialog.Email = LicenseSettings.Instance.UserEmail;
				dialog.Icon = Icon;
				// Only Yes from the offline dialog counts, and this form then closes with Yes
				// rather than OK, so callers must treat both as success.
				if (dialog.ShowDialog(this) == DialogResult.Yes)
				{
					DialogResult = DialogResult.Yes;
				}
			}
		}

		private void lnkBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UiHelpers.OpenLinkAsync(ProductSettings.BuyPage);
		}

		private void InitializeComponent()
		{
			this.topPanel = new Panel();
			this.lblMessage = new Label();
			this.btnEnterLicense = new Button();
			this.btnRequestTrial = new Button();
			this.btnOfflineActivation = new Button();
			this.lnkBuy = new LinkLabel();
			this.btnClose = new Button();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.BackgroundImageLayout = ImageLayout.Stretch;
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new Size(424, 50);
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new Point(12, 62);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(400, 48);
			// 
			// btnEnterLicense
			// 
			this.btnEnterLicense.Location = new Point(12, 116);
			this.btnEnterLicense.Name = "btnEnterLicense";
			this.btnEnterLicense.Size = new Size(400, 28);
			this.btnEnterLicense.TabIndex = 0;
			this.btnEnterLicense.Click += new EventHandler(this.btnEnterLicense_Click);
			// 
			// btnRequestTrial
			// 
			this.btnRequestTrial.Location = new Point(12, 150);
			this.btnRequestTrial.Name = "btnRequestTrial";
			this.btnRequestTrial.Size = new Size(400, 28);
			this.btnRequestTrial.TabIndex = 1;
			this.btnRequestTrial.Click += new EventHandler(this.btnRequestTrial_Click);
			// 
			// btnOfflineActivation
			// 
			this.btnOfflineActivation.Location = new Point(12, 184);
			this.btnOfflineActivation.Name = "btnOfflineActivation";
			this.btnOfflineActivation.Size = new Size(400, 28);
			this.btnOfflineActivation.TabIndex = 2;
			this.btnOfflineActivation.Text = "&Offline activation...";
			this.btnOfflineActivation.Click += new EventHandler(this.btnOfflineActivation_Click);
			// 
			// lnkBuy
			// 
			this.lnkBuy.Location = new Point(12, 229);
			this.lnkBuy.Name = "lnkBuy";
			this.lnkBuy.Size = new Size(300, 20);
			this.lnkBuy.TabIndex = 3;
			this.lnkBuy.TabStop = true;
			this.lnkBuy.Text = "Buy a license";
			this.lnkBuy.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkBuy_LinkClicked);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(337, 225);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 25);
			this.btnClose.TabIndex = 4;
			// 
			// UnregisteredForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(424, 262);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lnkBuy);
			this.Controls.Add(this.btnOfflineActivation);
			this.Controls.Add(this.btnRequestTrial);
			this.Controls.Add(this.btnEnterLicense);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.topPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UnregisteredForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
