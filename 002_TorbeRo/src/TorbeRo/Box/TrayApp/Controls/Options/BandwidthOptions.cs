/*
 * Provides the options page for upload and download bandwidth limits stored in
 * ProductSettings.Instance.CommonOptions. Init copies each limit into a BandwidthControl, turning
 * the stored "limit enabled" flag into the control's Unlimited flag. Apply reverses that mapping,
 * saves the settings and notifies AppState. Changes from either control reach OnChanged through
 * one shared handler. IsInit and IsValid always report true, so the page never blocks on
 * validation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Box.Engine;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    [Obfuscation]
    public class BandwidthOptions : BaseOptions
    {
        private System.ComponentModel.IContainer components;
        private TorbeRo.Shared.Controls.BandwidthControl bandwidthDownload;
        private TorbeRo.Shared.Controls.BandwidthControl bandwidthUpload;
        private TorbeRo.Shared.Controls.NoteControl noteMaxSpeed;

        public override bool IsInit
        {
            get { return true; }
        }

        public override bool IsChanged
        {
            get { return base.IsChanged; }
        }

        public override bool IsValid
        {
            get
            {
                m_isValid = true;

                return m_isValid;
            }
        }


        public BandwidthOptions()
        {
            // m_skipOnChanged brackets the designer setup and Init, so values assigned from code
            // are not treated as user edits.
            m_skipOnChanged = true;
            
            this.InitializeComponent();
            
            m_skipOnChanged = false;
        }        

        public override void Init()
        {
            m_skipOnChanged = true;

            // For example, UploadBandwidthLimitEnabled false gives Unlimited true. MaxSpeed is
            // copied either way.
            bandwidthUpload.Unlimited = !ProductSettings.Instance.CommonOptions.UploadBandwidthLimitEnabled;
            bandwidthUpload.MaxSpeed = ProductSettings.Instance.CommonOptions.UploadBandwidthLimit;
            
            bandwidthDownload.Unlimited = !ProductSettings.Instance.CommonOptions.DownloadBandwidthLimitEnabled;
            bandwidthDownload.MaxSpeed = ProductSettings.Instance.CommonOptions.DownloadBandwidthLimit;
            m_skipOnChanged = false;
        }

        public override bool Apply()
        {   
            
            // MaxSpeed is written even when the control is unlimited, so the last limit value is
            // kept in settings.
            ProductSettings.Instance.CommonOptions.UploadBandwidthLimitEnabled = !bandwidthUpload.Unlimited;
            ProductSettings.Instance.CommonOptions.UploadBandwidthLimit = bandwidthUpload.MaxSpeed;

            ProductSettings.Instance.CommonOptions.DownloadBandwidthLimitEnabled = !bandwidthDownload.Unlimited;
            ProductSettings.Instance.CommonOptions.DownloadBandwidthLimit = bandwidthDownload.MaxSpeed;
            
            ProductSettings.SettingsSave();
            AppState.NotifySettingsChanged(true);
            m_isChanged = false;
            return base.Apply();
        }

        private void bandwidth_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer defaults are Unlimited true, MaxSpeed 1 and DefaultMaxSpeed 0 for both
        /// controls, until Init overwrites them from settings.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandwidthOptions));
            this.bandwidthUpload = new TorbeRo.Shared.Controls.BandwidthControl();
            this.bandwidthDownload = new TorbeRo.Shared.Controls.BandwidthControl();
            this.noteMaxSpeed = new TorbeRo.Shared.Controls.NoteControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.noteMaxSpeed);
            this.panel.Controls.Add(this.bandwidthDownload);
            this.panel.Controls.Add(this.bandwidthUpload);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // bandwidthUpload
            // 
            resources.ApplyResources(this.bandwidthUpload, "bandwidthUpload");
            this.bandwidthUpload.DefaultMaxSpeed = ((long)(0));
            this.bandwidthUpload.MaxSpeed = ((long)(1));
            this.bandwidthUpload.Name = "bandwidthUpload";
            this.bandwidthUpload.Unlimited = true;
            this.bandwidthUpload.Changed += new System.EventHandler(this.bandwidth_Changed);
            // 
            // bandwidthDownload
            // 
            resources.ApplyResources(this.bandwidthDownload, "bandwidthDownload");
            this.bandwidthDownload.DefaultMaxSpeed = ((long)(0));
            this.bandwidthDownload.MaxSpeed = ((long)(1));
            this.bandwidthDownload.Name = "bandwidthDownload";
            this.bandwidthDownload.Unlimited = true;
            this.bandwidthDownload.Changed += new System.EventHandler(this.bandwidth_Changed);
            // 
            // noteMaxSpeed
            // 
            this.noteMaxSpeed.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.noteMaxSpeed, "noteMaxSpeed");
            this.noteMaxSpeed.Name = "noteMaxSpeed";
            this.noteMaxSpeed.TabStop = false;
            // 
            // BandwidthOptions
            // 
            this.Name = "BandwidthOptions";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
