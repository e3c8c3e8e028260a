/*
 * Edits accounts for a family of S3-compatible providers, chosen by the base class's
 * AccountCloudType. It shows a service point box and two key boxes beside the shared account
 * controls. CreateNewSettings picks the settings class and preset service point for that provider
 * type and throws for any type it does not list. Init copies a stored S3SettingsBase into the
 * boxes, and ApplySettings copies the trimmed box values back; each then defers to the base class.
 * IsValid requires the service point and both keys, in that order, before it asks the base class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.TrayApp.Controls.Options.Accounts
{
    [System.Reflection.Obfuscation]
    public class ScalityOptions : BaseAccountOptions
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the service point. Its trimmed text overwrites the provider preset when
        /// ApplySettings runs.
        /// </summary>
        private TextBox txtServicePoint;
        private Label label1;
        private TextBox txtSecurityKey;
        private Label lblSecurityKey;
        private TextBox txtAccessKey;
        private Label lblAccessKey;

        /// <summary>
        /// Like the key properties, the getter trims, so a box holding only spaces counts as not
        /// specified.
        /// </summary>
        protected string ServicePoint
        {
            get { return txtServicePoint.Text.Trim(); }
            set { txtServicePoint.Text = value; }
        }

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

        protected override bool IsAccountSpecified
        {
            get
            {
                // Checked first. With all three boxes empty, only the service point message is
                // set, and m_invalidControl points at its box.
                if (string.IsNullOrEmpty(ServicePoint))
                {
                    m_errorMessage = Resources.strServicePointIsNotSpecified;
                    m_invalidControl = txtServicePoint;
                    return false;
                }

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

        public override bool IsValid
        {
            get
            {
                // Cleared before the checks, so an early return never leaves a stale true from an
                // earlier call.
                m_isValid = false;
                if (!IsAccountSpecified)
                    return false;

                m_isValid = base.IsValid;

                return m_isValid;
            }
        }

        public ScalityOptions()
        {
            // Creates the three text boxes, so it has to come before their TextChanged handlers
            // are attached.
            InitializeComponent();
            txtServicePoint.TextChanged += textBox_TextChanged;
            txtAccessKey.TextChanged += textBox_TextChanged;
            txtSecurityKey.TextChanged += textBox_TextChanged;
        }

        #region Protected methods

        protected override SolleToAccountSettings CreateNewSettings()
        {
            // The base result is kept, and only its Settings is replaced by the provider-specific
            // object built below.
            var settings = base.CreateNewSettings();

            S3SettingsBase s3Settings;
            // Each listed type gets its own settings class and a preset service point. All of
            // these are handled afterwards through S3SettingsBase. Init later shows the preset in
            // the box, where the user can change it.
            switch (AccountCloudType)
            {
                case CloudType.Scality:
                    s3Settings = new ScalitySettings();
                    s3Settings.ServicePoint = "demo.scality.com";
                    break;
                case CloudType.Dunkel:
                    s3Settings = new DunkelSettings();
                    s3Settings.ServicePoint = "dcs.dunkel.de";
                    break;
                case CloudType.Tiscali:
                    s3Settings = new TiscaliSettings();
                    s3Settings.ServicePoint = "storage.tiscali.it";
                    break;
                case CloudType.HostEurope:
                    s3Settings = new HostEuropeSettings();
                    s3Settings.ServicePoint = "cs.hosteurope.de";
                    break;
                case CloudType.Seeweb:
                    s3Settings = new SeewebSettings();
                    s3Settings.ServicePoint = "seewebstorage.it";
                    break;
                case CloudType.Connectria:
                    s3Settings = new ConnectriaSettings();
                    s3Settings.ServicePoint = "rs2.connectria.com";
                    break;
                case CloudType.Mezeo:
                {
                    s3Settings = new MezeoSettings();
                    s3Settings.ServicePoint = "iopbam.mezeo.net";
                    break;
                }
                case CloudType.Walrus:
                {
                    s3Settings = new WalrusSettings();
                    s3Settings.ServicePoint = "epc.eucalyptus.com:8773/services/Walrus";
                    // This case and one other also turn SSL on. Every other case leaves UseSSL at
                    // its settings class's initial value. This preset also carries a port and a
                    // path, not just a host.
                    s3Settings.UseSSL = true;
                    break;
                }
                case CloudType.GreenQloud:
                {
                    s3Settings = new GreenQloudSettings();
                    s3Settings.ServicePoint = "s.greenqloud.com";
                    s3Settings.UseSSL = true;
                    break;
                }
                case CloudType.Cloudian:
                {
                    s3Settings = new CloudianSettings();
                    s3Settings.ServicePoint = "s3.justappsonline.com";
                    break;
                }
                case CloudType.Constant:
                {
                    s3Settings = new ConstantSettings();
                    s3Settings.ServicePoint = "s3.constant.com";
                    break;
                }
                case CloudType.EasyStorage:
                    {
                        s3Settings = new EasyStorageSettings();
                        s3Settings.ServicePoint = "es.tcloudbiz.com";
                        break;
                    }
                case CloudType.DreamObjects:
                {
                    s3Settings = new DreamObjectsSettings();
                    s3Settings.ServicePoint = "objects.dreamhost.com";
                    break;
                }
                case CloudType.Aruba:
                    {
                        s3Settings = new ArubaSettings();
                        s3Settings.ServicePoint = "r1-it.storage.cloud.it";
                        break;
                    }
                case CloudType.HavenCo:
                    {
                        s3Settings = new HavenCoSettings();
                        s3Settings.ServicePoint = "hss.iad1.havenco.com";
                        break;
                    }
                case CloudType.ThinkOn:
                    {
                        s3Settings = new ThinkOnSettings();
                        s3Settings.ServicePoint = "objc01.thinkon.com";
                        break;
                    }
                case CloudType.IDCFrontier:
                    {
                        s3Settings = new IDCFrontierSettings();
                        s3Settings.ServicePoint = "ds.jp-east.idcfcloud.com";
                        break;
                    }
                default:
                    // Reached for any type the switch does not list. base.CreateNewSettings has
                    // already run, but no settings object is returned.
                    throw new System.NotSupportedException(string.Format("The Scality account of type {0} is not supported.", AccountCloudType));
            }

            settings.Settings = s3Settings;
            return settings;
        }

        protected override void Init(SolleToAccountSettings settings)
        {
            // Set while the stored values fill the boxes, because each Text write can raise
            // TextChanged on the hooked boxes. It is cleared before base.Init runs.
            m_skipOnChanged = true;

            // Cast to the shared base class so that one method serves every settings class created
            // above. Any other type throws InvalidCastException.
            var s3Settings = (S3SettingsBase)settings.Settings;
            DisplayName = s3Settings.Name;
            ServicePoint = s3Settings.ServicePoint;
            AccessKey = s3Settings.AWSKey;
            SecurityKey = s3Settings.AWSSecret;
            // The check box shows the stored flag, so an SSL preset of true from CreateNewSettings
            // appears checked once such settings reach Init.
            chkUseSSL.Checked = s3Settings.UseSSL;
            m_skipOnChanged = false;
            
            base.Init(settings);
        }

        protected override void ApplySettings(SolleToAccountSettings settings)
        {
            var s3Settings = (S3SettingsBase)settings.Settings;
            s3Settings.Name = DisplayName;
            // Trimmed text from the box replaces the stored service point, including any preset
            // from CreateNewSettings.
            s3Settings.ServicePoint = ServicePoint;
            s3Settings.AWSKey = AccessKey;
            s3Settings.AWSSecret = SecurityKey;
            s3Settings.UseSSL = chkUseSSL.Checked;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalityOptions));
            this.txtServicePoint = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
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
            // selectBucket
            // 
            resources.ApplyResources(this.selectBucket, "selectBucket");
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.txtServicePoint);
            this.panelControls.Controls.Add(this.label1);
            this.panelControls.Controls.Add(this.txtSecurityKey);
            this.panelControls.Controls.Add(this.lblSecurityKey);
            this.panelControls.Controls.Add(this.txtAccessKey);
            this.panelControls.Controls.Add(this.lblAccessKey);
            resources.ApplyResources(this.panelControls, "panelControls");
            // 
            // panelTest
            // 
            resources.ApplyResources(this.panelTest, "panelTest");
            // 
            // txtServicePoint
            // 
            resources.ApplyResources(this.txtServicePoint, "txtServicePoint");
            this.txtServicePoint.Name = "txtServicePoint";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            this.Name = "ScalityOptions";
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
