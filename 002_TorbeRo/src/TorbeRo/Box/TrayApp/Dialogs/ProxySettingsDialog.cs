/*
 * Shows the proxy options page as a dialog whose OK button does not close it by itself. The click
 * handler checks the page first. If the check fails, focus moves to the offending field and the
 * dialog stays open. Otherwise the settings are applied, and only then is the OK result set that
 * closes the form.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TorbeRo.Box.TrayApp.Controls.Options;

    /// <summary>
    /// The proxy page on its own, for windows that connect before the options are set up. OK
    /// applies and saves the proxy settings once the page is valid.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ProxySettingsDialog : BaseDialog
    {
        private IContainer components = null;
        private ProxyOptions proxyOptions;

        public ProxySettingsDialog()
        {
            InitializeComponent();
            // With DialogResult.None, clicking OK no longer closes the form automatically, so
            // btnOK_Click alone decides when to close.
            btnOK.DialogResult = DialogResult.None;
            // This has to follow InitializeComponent because proxyOptions is created there.
            proxyOptions.Init();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!proxyOptions.IsValid)
            {
                proxyOptions.SetFocusToInvalidControl();
                return;
            }
            proxyOptions.Apply();
            DialogResult = DialogResult.OK;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxySettingsDialog));
            this.proxyOptions = new ProxyOptions();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // proxyOptions
            // 
            resources.ApplyResources(this.proxyOptions, "proxyOptions");
            this.proxyOptions.Name = "proxyOptions";
            // 
            // ProxySettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.proxyOptions);
            this.Controls.SetChildIndex(this.proxyOptions, 0);
            this.Name = "ProxySettingsDialog";
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
