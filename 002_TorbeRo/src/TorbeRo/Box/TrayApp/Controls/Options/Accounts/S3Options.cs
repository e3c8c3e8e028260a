/*
 * Edits the settings of an S3 account in the options UI, with two key boxes and a GovCloud check
 * box alongside the shared account controls of BaseAccountOptions. Init copies a stored S3Settings
 * into the controls, and ApplySettings copies them back. Each then hands off to the base class.
 * CreateNewSettings supplies a blank S3Settings for a new account. IsValid first requires both
 * keys and only then asks the base class, so a missing key is reported before any base check runs.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
    [System.Reflection.Obfuscation]
    public class S3Options : BaseAccountOptions
    {
        private System.ComponentModel.IContainer components;
        protected CheckBox chkGovCloud;
        protected TextBox txtSecurityKey;
        protected TextBox txtAccessKey;
        protected Label lblSecurityKey;
        protected Label lblAccessKey;

        /// <summary>
        /// The getter trims, so a key made only of spaces reads as empty and fails
        /// IsAccountSpecified. The setter stores the value as given.
        /// </summary>
        protected string AccessKey
        {
            get { return txtAccessKey.Text.Trim(); }
            set { txtAccessKey.Text = value; }
        }

        protected string SecurityKey
        {
            get { return txtSecurityKey.Text.Trim(); }
            set { txtSecurityKey.Text = value; }
        }

        public override bool IsValid
        {
            get
            {
                // Reset first, so a failed key check leaves m_isValid false rather than the result
                // of an earlier call.
                m_isValid = false;
                if (!IsAccountSpecified)
                    return false;

                m_isValid = base.IsValid;

                return m_isValid;
            }
        }

        protected override bool IsAccountSpecified
        {
            get
            {
                // The access key is checked before the secret. With both boxes empty, the message
                // and m_invalidControl point at the access key box only.
                if (string.IsNullOrEmpty(AccessKey))
                {
                    m_errorMessage = Resources.strAccessKeyIsNotSpecified;
                    m_invalidControl = txtAccessKey;
                    return false;
                }

                if (string.IsNullOrEmpty(SecurityKey))
                {
                    m_errorMessage = Resources.strSecretKeyIsNotSpecified;
                    m_invalidControl = txtSecurityKey;
                    return false;
                }

                return true;
            }
        }


        public S3Options()
        {
            // Creates the text boxes, so it must run before their TextChanged handlers are
            // attached.
            InitializeComponent();
            txtAccessKey.TextChanged += textBox_TextChanged;
            txtSecurityKey.TextChanged += textBox_TextChanged;
        }

        #region Protected methods

        protected override SolleToAccountSettings CreateNewSettings()
        {
            var settings = base.CreateNewSettings();
            settings.Settings = new S3Settings();
            return settings;
        }

        protected override void Init(SolleToAccountSettings settings)
        {
            // Raised while the stored values are written into the controls, because those writes
            // can fire the TextChanged handlers and the GovCloud box's CheckedChanged handler. It
            // is lowered before base.Init runs.
            m_skipOnChanged = true;
            // Throws InvalidCastException unless Settings holds an S3Settings or a type derived
            // from it, such as the one made by CreateNewSettings.
            var s3Settings = (S3Settings) settings.Settings;
            DisplayName = s3Settings.Name;
            AccessKey = s3Settings.AWSKey;
            SecurityKey = s3Settings.AWSSecret;
            chkUseSSL.Checked = s3Settings.UseSSL;
            chkGovCloud.Checked = s3Settings.IsGovCloudAccount;
            m_skipOnChanged = false;
            
            
            base.Init(settings);
        }


        protected override void ApplySettings(SolleToAccountSettings settings)
        {
            var s3Settings = (S3Settings) settings.Settings;
            s3Settings.Name = DisplayName;
            s3Settings.AWSKey = AccessKey;
            s3Settings.AWSSecret = SecurityKey;
            s3Settings.UseSSL = chkUseSSL.Checked;
            s3Settings.IsGovCloudAccount = chkGovCloud.Checked;
            
            base.ApplySettings(settings);
        }
        #endregion


        private void chkGovCloud_CheckedChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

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
            // base.Dispose runs whether or not components exists, so the inherited controls are
            // still released.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S3Options));
            this.chkGovCloud = new System.Windows.Forms.CheckBox();
            this.txtSecurityKey = new System.Windows.Forms.TextBox();
            this.lblSecurityKey = new System.Windows.Forms.Label();
            this.txtAccessKey = new System.Windows.Forms.TextBox();
            this.lblAccessKey = new System.Windows.Forms.Label();
            this.panelControls.SuspendLayout();
            this.panelTest.SuspendLayout();
            this.panelDisplayName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            // 
            // lnkProxySettings
            // 
            resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
            // 
            // selectBucket
            // 
            resources.ApplyResources(this.selectBucket, "selectBucket");
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.txtSecurityKey);
            this.panelControls.Controls.Add(this.lblSecurityKey);
            this.panelControls.Controls.Add(this.txtAccessKey);
            this.panelControls.Controls.Add(this.lblAccessKey);
            resources.ApplyResources(this.panelControls, "panelControls");
            // 
            // panelTest
            // 
            this.panelTest.Controls.Add(this.chkGovCloud);
            resources.ApplyResources(this.panelTest, "panelTest");
            this.panelTest.Controls.SetChildIndex(this.chkGovCloud, 0);
            this.panelTest.Controls.SetChildIndex(this.chkUseSSL, 0);
            this.panelTest.Controls.SetChildIndex(this.lnkProxySettings, 0);
            this.panelTest.Controls.SetChildIndex(this.btnTest, 0);
            this.panelTest.Controls.SetChildIndex(this.lnkTestCertificate, 0);
            // 
            // chkGovCloud
            // 
            resources.ApplyResources(this.chkGovCloud, "chkGovCloud");
            this.chkGovCloud.Name = "chkGovCloud";
            this.chkGovCloud.UseVisualStyleBackColor = true;
            this.chkGovCloud.CheckedChanged += new System.EventHandler(this.chkGovCloud_CheckedChanged);
            // 
            // txtSecurityKey
            // 
            resources.ApplyResources(this.txtSecurityKey, "txtSecurityKey");
            this.txtSecurityKey.Name = "txtSecurityKey";
            // 
            // lblSecurityKey
            // 
            resources.ApplyResources(this.lblSecurityKey, "lblSecurityKey");
            this.lblSecurityKey.Name = "lblSecurityKey";
            // 
            // txtAccessKey
            // 
            resources.ApplyResources(this.txtAccessKey, "txtAccessKey");
            this.txtAccessKey.Name = "txtAccessKey";
            // 
            // lblAccessKey
            // 
            resources.ApplyResources(this.lblAccessKey, "lblAccessKey");
            this.lblAccessKey.Name = "lblAccessKey";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "S3Options";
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
