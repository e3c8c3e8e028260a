/*
 * Variant of the S3 account editor whose new accounts get S3ChineseSettings instead of S3Settings.
 * All controls, key checks and the GovCloud box come from S3Options. Its Init and ApplySettings
 * fill and read the shared fields, then call the S3Options versions, which handle the same fields
 * again and add the GovCloud flag.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
    [System.Reflection.Obfuscation]
    public class S3OptionsChina : S3Options
    {
        private System.ComponentModel.IContainer components;
        public S3OptionsChina()
        {
            // The key boxes are the parent's, whose constructor already attached their handlers.
            InitializeComponent();
        }

        #region Protected methods

        protected override SolleToAccountSettings CreateNewSettings()
        {
            // base.CreateNewSettings is the S3Options one, which sets an S3Settings. This replaces
            // it with the China settings the provider is registered with.
            var settings = base.CreateNewSettings();
            settings.Settings = new S3ChineseSettings();
            return settings;
        }

        protected override void Init(SolleToAccountSettings settings)
        {
            m_skipOnChanged = true;
            // Works only when the stored settings are an S3Settings or derive from it. Any other
            // type throws InvalidCastException here.
            var s3Settings = (S3Settings)settings.Settings;
            DisplayName = s3Settings.Name;
            AccessKey = s3Settings.AWSKey;
            SecurityKey = s3Settings.AWSSecret;
            chkUseSSL.Checked = s3Settings.UseSSL;
            m_skipOnChanged = false;
            
            // This is S3Options.Init. It sets the skip flag again, refills these controls and the
            // GovCloud box, and then calls BaseAccountOptions.Init.
            base.Init(settings);
        }

        protected override void ApplySettings(SolleToAccountSettings settings)
        {
            var s3Settings = (S3Settings)settings.Settings;
            s3Settings.Name = DisplayName;
            s3Settings.AWSKey = AccessKey;
            s3Settings.AWSSecret = SecurityKey;
            s3Settings.UseSSL = chkUseSSL.Checked;

            // S3Options.ApplySettings writes the same four values again, adds IsGovCloudAccount
            // from the check box, and then calls the base class.
            base.ApplySettings(settings);
        }
        #endregion

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S3OptionsChina));
            this.panelControls.SuspendLayout();
            this.panelTest.SuspendLayout();
            this.panelDisplayName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkGovCloud
            // 
            resources.ApplyResources(this.chkGovCloud, "chkGovCloud");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "S3OptionsChina";
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.panelTest.ResumeLayout(false);
            this.panelTest.PerformLayout();
            this.panelDisplayName.ResumeLayout(false);
            this.panelDisplayName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
