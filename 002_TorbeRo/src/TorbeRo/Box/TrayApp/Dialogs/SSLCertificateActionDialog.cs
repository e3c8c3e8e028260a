/*
 * Builds and shows a modal warning for a server certificate with errors, then writes the user's
 * answer back into the event arguments it was given. ShowCertificateDialog picks one of two
 * messages and fills a read-only text box with the host, subject, issuer and validity range. It
 * disposes the dialog when done.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Net.Security;
    using System.Text;
    using System.Windows.Forms;
    using TorbeRo.Base;
    using TorbeRo.Box.TrayApp.Properties;

    /// <summary>
    /// Asks whether to go on with a server whose SSL certificate has errors. Continue accepts it
    /// for this connection, or for good with the check box ticked; Cancel refuses it.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SSLCertificateActionDialog : BaseDialog
    {
        private IContainer components = null;
        private PictureBox pictureIcon;
        private Label lblMessage;
        private TextBox txtDetails;
        private CheckBox chkAlwaysAccept;

        public SSLCertificateActionDialog()
        {
            InitializeComponent();
        }

        public static void ShowCertificateDialog(string caption, IWin32Window owner, CertificateErrorEventArgs e)
        {
            using (var dialog = new SSLCertificateActionDialog())
            {
                dialog.Text = caption;
                // A name mismatch takes precedence: if that flag is set, the mismatch text shows
                // even when other error flags are also set, and any other combination shows the
                // untrusted-authority text.
                dialog.lblMessage.Text = (e.Errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0
                    ? Resources.strDifferentAddressCertificate
                    : Resources.strNotATrustedCertificateAuthority;
                var details = new StringBuilder();
                // Address may be null, in which case the host line is left out and the details
                // start with the subject.
                if (e.Address != null) details.AppendLine(e.Address.Host);
                details.AppendLine(e.Certificate.Subject);
                details.AppendLine(e.Certificate.Issuer);
                // The effective and expiry dates are joined into one line, giving the validity
                // range as "start - end".
                details.AppendLine(e.Certificate.GetEffectiveDateString() + " - " + e.Certificate.GetExpirationDateString());
                dialog.txtDetails.Text = details.ToString();
                e.Accept = dialog.ShowDialog(owner) == DialogResult.OK;
                // AlwaysAccept is true only when the dialog returned OK and the box was ticked, so
                // Cancel clears both even if the box is ticked.
                e.AlwaysAccept = e.Accept && dialog.chkAlwaysAccept.Checked;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SSLCertificateActionDialog));
            this.pictureIcon = new PictureBox();
            this.lblMessage = new Label();
            this.txtDetails = new TextBox();
            this.chkAlwaysAccept = new CheckBox();
            ((ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // pictureIcon
            // 
            this.pictureIcon.Image = Resources.warning32;
            resources.ApplyResources(this.pictureIcon, "pictureIcon");
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.TabStop = false;
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // txtDetails
            // 
            resources.ApplyResources(this.txtDetails, "txtDetails");
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            // 
            // chkAlwaysAccept
            // 
            resources.ApplyResources(this.chkAlwaysAccept, "chkAlwaysAccept");
            this.chkAlwaysAccept.Name = "chkAlwaysAccept";
            this.chkAlwaysAccept.UseVisualStyleBackColor = true;
            // 
            // SSLCertificateActionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.chkAlwaysAccept);
            this.Name = "SSLCertificateActionDialog";
            ((ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
