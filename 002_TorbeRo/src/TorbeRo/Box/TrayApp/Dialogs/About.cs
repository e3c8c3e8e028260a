using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;

using System.Web;

using TorbeRo.Box.TrayApp.Classes;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Box.Engine;

namespace TorbeRo.Box.TrayApp.Dialogs
{
	/// <summary>
	/// Represents an "About" dialog.
	/// </summary>
	[Obfuscation]
	public class About : BaseBannerDialog
	{
		private IContainer components;
		private System.Windows.Forms.Label lblProductName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Label lblLicenseKey;
		private System.Windows.Forms.LinkLabel lnkWebsite;
		private System.Windows.Forms.LinkLabel lnkLicenseAgreement;
		private System.Windows.Forms.Label lblRegisteredTo;
		private System.Windows.Forms.Label lblEdition;
		private System.Windows.Forms.LinkLabel lnkBuyPro;
		private System.Windows.Forms.TextBox txtLicenseKey;
		private System.Windows.Forms.TextBox txtRegisteredTo;
		private System.Windows.Forms.TextBox txtLicenseExpiresOnValue;
		private System.Windows.Forms.Label lblLicenseExpiresOn;
		private System.Windows.Forms.TextBox textNotForResell;
		private System.Windows.Forms.LinkLabel lnkRegister;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Panel panelLicenseKey;
		private System.Windows.Forms.Panel panelRegisteredTo;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel panelExpires;
		private System.Windows.Forms.LinkLabel lnkActivate;

		/// <summary>
		/// Write-only. A null or empty value leaves the designer's lblVersion text unchanged;
		/// otherwise the value is formatted through strBuild.
		/// </summary>
		public string ProductVersion
		{
			set
			{
				if (String.IsNullOrEmpty(value))
					return;

				lblVersion.Text = String.Format(Resources.strBuild, value);
			}
		}

		public About()
		{
			InitializeComponent();

			// Must run after InitializeComponent, because it writes to the controls created there.
			MyInitializeComponent();
		}

		/// <summary>
		/// Also rerun after successful registration or activation, so the branches set panel and
		/// link visibility explicitly instead of relying on the previous layout.
		/// </summary>
		void MyInitializeComponent()
		{
				// Set title
				this.Text = String.Format(Resources.strAbout, ProductSettings.ProductName);
				// Set dialog caption
				lblProductName.Text = ProductSettings.ProductName;
				lblCopyright.Text = Product.Resources.CopyrightText;
				txtLicenseKey.BackColor = this.BackColor;
				txtRegisteredTo.BackColor = this.BackColor;
				txtLicenseExpiresOnValue.BackColor = this.BackColor;
				textNotForResell.BackColor = this.BackColor;
				btnOK.Location = btnCancel.Location;
				lnkWebsite.Text = ProductSettings.WebSite;

				ProductVersion = ProductSettings.Version;
				
                if (LicenseManager<HardwareInfo>.IsLicensedProVersion())
				{
					lblEdition.Visible = true;
					lblEdition.Text = "Commercial edition (PRO)";

					panelRegisteredTo.Visible = true;

					lblRegisteredTo.Text = "Licensed to:";
					txtRegisteredTo.Text = LicenseSettings.Instance.UserEmail;

					lnkRegister.Visible = false;
					panelLicenseKey.Visible = true;
					txtLicenseKey.Text = LicenseSettings.Instance.ActivateKey;

					lnkBuyPro.Visible = false;
					lnkActivate.Visible = false;

                    DateTime? expireDate = LicenseSettings.Instance.LicenseExpireDate;
					if(expireDate.HasValue)
					{
						panelExpires.Visible = true;
						txtLicenseExpiresOnValue.Text = LicenseSettings.Instance.LicenseExpireDate.Value.ToLongDateString();	
					}
					else
					{
						panelExpires.Visible = false;
					}
				}
				else if (LicenseManager<HardwareInfo>.GetLicenseStatus() == LicenseStatus2.Trial)
				{
					lblEdition.Visible = true;
					lblEdition.Text = String.Format(Resources.strLabelTrialExpiresOn, LicenseManager<HardwareInfo>.GetTrialExpirationDate().Value.ToLongDateString());

					panelRegisteredTo.Visible = false;
					panelLicenseKey.Visible = false;
					
					panelLicenseKey.Visible = false;
					lnkBuyPro.Visible = true;
					lnkActivate.Visible = true;

					panelExpires.Visible = false;
				}
				else
				{
					lblEdition.Visible = true;
					lblEdition.Text = "Freeware";

					panelRegisteredTo.Visible = true;
					
					lblRegisteredTo.Text = "Registered to:";

					if (LicenseManager<HardwareInfo>.IsRegisteredFreeVersion())
					{
						txtRegisteredTo.Text = LicenseSettings.Instance.UserEmail;
						lnkRegister.Visible = false;
					}
					else
					{
						txtRegisteredTo.Text = String.Empty;
						lnkRegister.Visible = true;
					}

					
					panelLicenseKey.Visible = false;
					lnkBuyPro.Visible = true;

					lnkActivate.Visible = true;

					panelExpires.Visible = false;
				}
		}

		private void lnkWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UiHelpers.OpenLinkAsync(ProductSettings.WebSite);
		}

		private void lnkLicenseAgreement_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Process.Start on a file path opens it with the shell's associated program; a
				// failure, such as a missing license.txt, is shown in an error box instead of
				// propagating.
				Process.Start(System.IO.Path.Combine(Application.StartupPath, "license.txt"));
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void linkBuyProduct_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UiHelpers.OpenLinkAsync(ProductSettings.BuyPage);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The designer makes btnOK the CancelButton, so pressing Esc also ends up here.
			this.Close();
		}

		private void lnkRegisterFree_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
		    // The open and close events bracket the modal registration dialog; the close event
		    // fires whether or not registration succeeded.
		    this.OnRegisteredLinkOpen();

		    Form registerForm = UiHelpers.CreateFreeRegistrationDialog();
		    if (registerForm.ShowDialog() == DialogResult.OK)
		    {
		        this.OnRegisteredFreeVersion();

		        // Rebuilding the layout lets the freeware branch re-read the registration state
		        // and swap the register link for the email.
		        MyInitializeComponent();
		    }

		    this.OnRegisteredLinkClose();
		}

		private void lnkActivate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
		    this.OnActivatedLinkOpen();

		    Form ulf = new UnregisteredForm() { Exception = null };

		    DialogResult activateResult = ulf.ShowDialog();

			// Both OK and Yes count as a successful activation; any other result skips the
			// notification and the rebuild.
			if (activateResult == DialogResult.OK || activateResult ==  DialogResult.Yes)
		    {
		        this.OnActivatedProVersion();

		        MyInitializeComponent();
		    }

		    this.OnActivatedLinkClose();
		}

		#region OnRegisteredFreeVersion()
		public event EventHandler<EventArgs> RegisteredFreeVersion;
		/// <summary>
		/// Like the other On methods below, this raises its event with empty EventArgs and does
		/// nothing when no handler is attached.
		/// </summary>
		public void OnRegisteredFreeVersion()
		{
			if (RegisteredFreeVersion != null)
			{
				RegisteredFreeVersion(this, new EventArgs());
			}
		}
		#endregion
		#region OnActivatedProVersion()
		public event EventHandler<EventArgs> ActivatedProVersion;
		public void OnActivatedProVersion()
		{
			if (ActivatedProVersion != null)
			{
				ActivatedProVersion(this, new EventArgs());
			}
		}
		#endregion

		#region OnRegisteredLinkOpen()
		public event EventHandler<EventArgs> RegisteredLinkOpen;
		public void OnRegisteredLinkOpen()
		{
			if (RegisteredLinkOpen != null)
			{
				RegisteredLinkOpen(this, new EventArgs());
			}
		}
		#endregion
		#region OnActivatedLinkOpen()
		public event EventHandler<EventArgs> ActivatedLinkOpen;
		public void OnActivatedLinkOpen()
		{
			if (ActivatedLinkOpen != null)
			{
				ActivatedLinkOpen(this, new EventArgs());
			}
		}
		#endregion
		#region OnRegisteredLinkClose()
		public event EventHandler<EventArgs> RegisteredLinkClose;
		public void OnRegisteredLinkClose()
		{
			if (RegisteredLinkClose != null)
			{
				RegisteredLinkClose(this, new EventArgs());
			}
		}
		#endregion
		#region OnActivatedLinkClose()
		public event EventHandler<EventArgs> ActivatedLinkClose;
		public void OnActivatedLinkClose()
		{
			if (ActivatedLinkClose != null)
			{
				ActivatedLinkClose(this, new EventArgs());
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		///Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The base Dispose call still runs when components is null, so the form's own cleanup
			// always happens.
			if (disposing && components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.lblLicenseKey = new System.Windows.Forms.Label();
			this.lnkWebsite = new System.Windows.Forms.LinkLabel();
			this.lnkLicenseAgreement = new System.Windows.Forms.LinkLabel();
			this.lblRegisteredTo = new System.Windows.Forms.Label();
			this.lblEdition = new System.Windows.Forms.Label();
			this.lnkBuyPro = new System.Windows.Forms.LinkLabel();
			this.txtLicenseKey = new System.Windows.Forms.TextBox();
			this.txtRegisteredTo = new System.Windows.Forms.TextBox();
			this.txtLicenseExpiresOnValue = new System.Windows.Forms.TextBox();
			this.lblLicenseExpiresOn = new System.Windows.Forms.Label();
			this.textNotForResell = new System.Windows.Forms.TextBox();
			this.lnkRegister = new System.Windows.Forms.LinkLabel();
			this.panel = new System.Windows.Forms.Panel();
			this.panelExpires = new System.Windows.Forms.Panel();
			this.lnkActivate = new System.Windows.Forms.LinkLabel();
			this.panelLicenseKey = new System.Windows.Forms.Panel();
			this.panelRegisteredTo = new System.Windows.Forms.Panel();
			this.topPanel = new System.Windows.Forms.Panel();
			this.ButtonsPanel.SuspendLayout();
			this.panel.SuspendLayout();
			this.panelExpires.SuspendLayout();
			this.panelLicenseKey.SuspendLayout();
			this.panelRegisteredTo.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// lblProductName
			// 
			resources.ApplyResources(this.lblProductName, "lblProductName");
			this.lblProductName.BackColor = System.Drawing.Color.Transparent;
			this.lblProductName.Name = "lblProductName";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblVersion.Name = "lblVersion";
			// 
			// lblCopyright
			// 
			resources.ApplyResources(this.lblCopyright, "lblCopyright");
			this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
			this.lblCopyright.Name = "lblCopyright";
			// 
			// lblLicenseKey
			// 
			resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
			this.lblLicenseKey.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseKey.Name = "lblLicenseKey";
			// 
			// lnkWebsite
			// 
			this.lnkWebsite.ActiveLinkColor = System.Drawing.Color.Navy;
			resources.ApplyResources(this.lnkWebsite, "lnkWebsite");
			this.lnkWebsite.BackColor = System.Drawing.Color.Transparent;
			this.lnkWebsite.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkWebsite.LinkColor = System.Drawing.Color.Navy;
			this.lnkWebsite.Name = "lnkWebsite";
			this.lnkWebsite.TabStop = true;
			this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
			// 
			// lnkLicenseAgreement
			// 
			this.lnkLicenseAgreement.ActiveLinkColor = System.Drawing.Color.Navy;
			this.lnkLicenseAgreement.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lnkLicenseAgreement, "lnkLicenseAgreement");
			this.lnkLicenseAgreement.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkLicenseAgreement.LinkColor = System.Drawing.Color.Navy;
			this.lnkLicenseAgreement.Name = "lnkLicenseAgreement";
			this.lnkLicenseAgreement.TabStop = true;
			this.lnkLicenseAgreement.UseCompatibleTextRendering = true;
			this.lnkLicenseAgreement.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLicenseAgreement_LinkClicked);
			// 
			// lblRegisteredTo
			// 
			resources.ApplyResources(this.lblRegisteredTo, "lblRegisteredTo");
			this.lblRegisteredTo.BackColor = System.Drawing.Color.Transparent;
			this.lblRegisteredTo.Name = "lblRegisteredTo";
			// 
			// lblEdition
			// 
			resources.ApplyResources(this.lblEdition, "lblEdition");
			this.lblEdition.BackColor = System.Drawing.Color.Transparent;
			this.lblEdition.Name = "lblEdition";
			// 
			// lnkBuyPro
			// 
			this.lnkBuyPro.ActiveLinkColor = System.Drawing.Color.Navy;
			resources.ApplyResources(this.lnkBuyPro, "lnkBuyPro");
			this.lnkBuyPro.BackColor = System.Drawing.Color.Transparent;
			this.lnkBuyPro.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkBuyPro.LinkColor = System.Drawing.Color.Navy;
			this.lnkBuyPro.Name = "lnkBuyPro";
			this.lnkBuyPro.TabStop = true;
			this.lnkBuyPro.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBuyProduct_LinkClicked);
			// 
			// txtLicenseKey
			// 
			resources.ApplyResources(this.txtLicenseKey, "txtLicenseKey");
			this.txtLicenseKey.BackColor = System.Drawing.SystemColors.Window;
			this.txtLicenseKey.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtLicenseKey.Name = "txtLicenseKey";
			this.txtLicenseKey.ReadOnly = true;
			// 
			// txtRegisteredTo
			// 
			resources.ApplyResources(this.txtRegisteredTo, "txtRegisteredTo");
			this.txtRegisteredTo.BackColor = System.Drawing.SystemColors.Window;
			this.txtRegisteredTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtRegisteredTo.Name = "txtRegisteredTo";
			this.txtRegisteredTo.ReadOnly = true;
			// 
			// txtLicenseExpiresOnValue
			// 
			resources.ApplyResources(this.txtLicenseExpiresOnValue, "txtLicenseExpiresOnValue");
			this.txtLicenseExpiresOnValue.BackColor = System.Drawing.SystemColors.Window;
			this.txtLicenseExpiresOnValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtLicenseExpiresOnValue.Name = "txtLicenseExpiresOnValue";
			this.txtLicenseExpiresOnValue.ReadOnly = true;
			// 
			// lblLicenseExpiresOn
			// 
			resources.ApplyResources(this.lblLicenseExpiresOn, "lblLicenseExpiresOn");
			this.lblLicenseExpiresOn.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseExpiresOn.Name = "lblLicenseExpiresOn";
			// 
			// textNotForResell
			// 
			resources.ApplyResources(this.textNotForResell, "textNotForResell");
			this.textNotForResell.BackColor = System.Drawing.SystemColors.Window;
			this.textNotForResell.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textNotForResell.Name = "textNotForResell";
			this.textNotForResell.ReadOnly = true;
			// 
			// lnkRegister
			// 
			this.lnkRegister.ActiveLinkColor = System.Drawing.Color.Navy;
			resources.ApplyResources(this.lnkRegister, "lnkRegister");
			this.lnkRegister.BackColor = System.Drawing.Color.Transparent;
			this.lnkRegister.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkRegister.LinkColor = System.Drawing.Color.Navy;
			this.lnkRegister.Name = "lnkRegister";
			this.lnkRegister.TabStop = true;
			this.lnkRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegisterFree_LinkClicked);
			// 
			// panel
			// 
			this.panel.Controls.Add(this.panelExpires);
			this.panel.Controls.Add(this.lnkActivate);
			this.panel.Controls.Add(this.lnkBuyPro);
			this.panel.Controls.Add(this.panelLicenseKey);
			this.panel.Controls.Add(this.panelRegisteredTo);
			this.panel.Controls.Add(this.lblEdition);
			this.panel.Controls.Add(this.topPanel);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// panelExpires
			// 
			resources.ApplyResources(this.panelExpires, "panelExpires");
			this.panelExpires.Controls.Add(this.lblLicenseExpiresOn);
			this.panelExpires.Controls.Add(this.txtLicenseExpiresOnValue);
			this.panelExpires.Controls.Add(this.textNotForResell);
			this.panelExpires.Name = "panelExpires";
			// 
			// lnkActivate
			// 
			this.lnkActivate.ActiveLinkColor = System.Drawing.Color.Navy;
			resources.ApplyResources(this.lnkActivate, "lnkActivate");
			this.lnkActivate.BackColor = System.Drawing.Color.Transparent;
			this.lnkActivate.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkActivate.LinkColor = System.Drawing.Color.Navy;
			this.lnkActivate.Name = "lnkActivate";
			this.lnkActivate.TabStop = true;
			this.lnkActivate.UseCompatibleTextRendering = true;
			this.lnkActivate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkActivate_LinkClicked);
			// 
			// panelLicenseKey
			// 
			resources.ApplyResources(this.panelLicenseKey, "panelLicenseKey");
			this.panelLicenseKey.Controls.Add(this.lblLicenseKey);
			this.panelLicenseKey.Controls.Add(this.txtLicenseKey);
			this.panelLicenseKey.Name = "panelLicenseKey";
			// 
			// panelRegisteredTo
			// 
			resources.ApplyResources(this.panelRegisteredTo, "panelRegisteredTo");
			this.panelRegisteredTo.Controls.Add(this.lnkRegister);
			this.panelRegisteredTo.Controls.Add(this.lblRegisteredTo);
			this.panelRegisteredTo.Controls.Add(this.txtRegisteredTo);
			this.panelRegisteredTo.Name = "panelRegisteredTo";
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			this.topPanel.Controls.Add(this.lblProductName);
			this.topPanel.Controls.Add(this.lblVersion);
			this.topPanel.Controls.Add(this.lblCopyright);
			this.topPanel.Controls.Add(this.lnkWebsite);
			this.topPanel.Controls.Add(this.lnkLicenseAgreement);
			this.topPanel.Name = "topPanel";
			// 
			// About
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.Controls.Add(this.panel);
			this.Name = "About";
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.bannerPanel, 0);
			this.Controls.SetChildIndex(this.panel, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.panelExpires.ResumeLayout(false);
			this.panelExpires.PerformLayout();
			this.panelLicenseKey.ResumeLayout(false);
			this.panelLicenseKey.PerformLayout();
			this.panelRegisteredTo.ResumeLayout(false);
			this.panelRegisteredTo.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
