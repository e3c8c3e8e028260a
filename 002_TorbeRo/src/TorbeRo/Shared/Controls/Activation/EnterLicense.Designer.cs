namespace TorbeRo.Shared.Controls.Activation
{
	partial class EnterLicense
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
		private System.Windows.Forms.Label lblEnterEmail;
		private System.Windows.Forms.Panel panelLicenseKey;
		private System.Windows.Forms.Label lblLicenseKey;
		private System.Windows.Forms.TextBox txtLicenseKey;
		private System.Windows.Forms.LinkLabel lnkOfflineActivation;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterLicense));
			this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.lblEnterEmail = new System.Windows.Forms.Label();
			this.panelLicenseKey = new System.Windows.Forms.Panel();
			this.lblLicenseKey = new System.Windows.Forms.Label();
			this.txtLicenseKey = new System.Windows.Forms.TextBox();
			this.lnkOfflineActivation = new System.Windows.Forms.LinkLabel();
			this.panelEmail.SuspendLayout();
			this.flowLayoutPanel.SuspendLayout();
			this.panelLicenseKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEmail
			// 
			resources.ApplyResources(this.panelEmail, "panelEmail");
			// 
			// panelLinks
			// 
			resources.ApplyResources(this.panelLinks, "panelLinks");
			// 
			// txtEmail
			// 
			resources.ApplyResources(this.txtEmail, "txtEmail");
			// 
			// flowLayoutPanel
			// 
			resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
			this.flowLayoutPanel.Controls.Add(this.lblEnterEmail);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			// 
			// lblEnterEmail
			// 
			resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
			this.lblEnterEmail.Name = "lblEnterEmail";
			// 
			// panelLicenseKey
			// 
			resources.ApplyResources(this.panelLicenseKey, "panelLicenseKey");
			this.panelLicenseKey.Controls.Add(this.lblLicenseKey);
			this.panelLicenseKey.Controls.Add(this.txtLicenseKey);
			this.panelLicenseKey.Name = "panelLicenseKey";
			// 
			// lblLicenseKey
			// 
			resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
			this.lblLicenseKey.Name = "lblLicenseKey";
			// 
			// txtLicenseKey
			// 
			resources.ApplyResources(this.txtLicenseKey, "txtLicenseKey");
			this.txtLicenseKey.Name = "txtLicenseKey";
			// 
			// lnkOfflineActivation
			// 
			resources.ApplyResources(this.lnkOfflineActivation, "lnkOfflineActivation");
			this.lnkOfflineActivation.Name = "lnkOfflineActivation";
			this.lnkOfflineActivation.TabStop = true;
			this.lnkOfflineActivation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOfflineActivation_LinkClicked);
			// 
			// EnterLicense
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lnkOfflineActivation);
			this.Controls.Add(this.panelLicenseKey);
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = "EnterLicense";
			this.Controls.SetChildIndex(this.panelLinks, 0);
			this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
			this.Controls.SetChildIndex(this.panelEmail, 0);
			this.Controls.SetChildIndex(this.panelLicenseKey, 0);
			this.Controls.SetChildIndex(this.lnkOfflineActivation, 0);
			this.panelEmail.ResumeLayout(false);
			this.panelEmail.PerformLayout();
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.panelLicenseKey.ResumeLayout(false);
			this.panelLicenseKey.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
