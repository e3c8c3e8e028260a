/*
 * Two-step license activation dialog: the user enters an email and a license key, or ticks trial,
 * generates a service key that can be copied or mailed to the support address, then enters an
 * activation key and activates. The static LicenseActivation and Logger must be set before the
 * dialog is used, and LicenseActivation is cast to LicenseActivator throughout. BaseName must also
 * be set before any message box text is looked up, because m_resourceManager is created only by
 * its setter.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace TorbeRo.Shared.Dialogs
{
    [System.Reflection.Obfuscation(Feature = "renaming", StripAfterObfuscation = true)]
    public partial class OfflineActivation : Form
    {
        /// <summary>
        /// Shared by every instance; the handlers dereference both without null checks, so they
        /// must be assigned first.
        /// </summary>
        public static AppLogger Logger { get; set; }
        public static LicenseActivationBase LicenseActivation { get; set; }

        public string BaseName
        {
            set
            {
                // Until this setter runs, m_resourceManager stays null and the activation result
                // messages cannot be loaded.
                m_resourceManager = new System.Resources.ResourceManager(value,
                    System.Reflection.Assembly.GetExecutingAssembly());
            }
        }

        public string Email
        {
            // Trimmed, so an email of only spaces counts as empty in the enable check.
            private get { return txtEmail.Text.Trim(); }
            set
            {
                // Assigning Text raises TextChanged, which re-runs the generate-button check.
                if (String.IsNullOrEmpty(value))
                {
                    txtEmail.Text = string.Empty;
                }
                else
                {
                    txtEmail.Text = value;
                    // Once an email is supplied, focus moves on to the license key box.
                    txtLicenseKey.Select();
                }
            }
        }

        public string LicenseKey
        {
            private get { return txtLicenseKey.Text.Trim(); }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    txtLicenseKey.Text = string.Empty;
                }
                else
                {
                    txtLicenseKey.Text = value;
                    // With a license key supplied, focus moves to the generate button.
                    btnGenerateServiceKey.Select();
                }
            }
        }

        private string ActivationKey
        {
            get { return txtActivationKey.Text.Trim(); }
        }

        public OfflineActivation()
        {
            InitializeComponent();
            txtEmail.Select();      
            if (LicenseActivation != null)
            {
                int start = lnkSupportEmail.LinkArea.Start;
                lnkSupportEmail.Text = String.Format(lnkSupportEmail.Text, ((LicenseActivator)LicenseActivation).SupportEmail);
                lnkSupportEmail.LinkArea = new LinkArea(start, ((LicenseActivator)LicenseActivation).SupportEmail.Length);
            }
        }

        private void txtLicenseKey_TextChanged(object sender, EventArgs e)
        {
            // Shared by the email box, the license key box and the trial checkbox: enabled when
            // the trimmed email is non-empty and either a key is entered or trial is ticked.
            btnGenerateServiceKey.Enabled = !string.IsNullOrEmpty(Email) && (!string.IsNullOrEmpty(LicenseKey) || checkTrial.Checked);
        }

        private void btnGenerateServiceKey_Click(object sender, EventArgs e)
        {
            LicenseActivation.CheckLicense(Email, LicenseKey);
            // With trial ticked, Guid.Empty as a string is passed in place of whatever is typed in
            // the key box.
            txtServiceKey.Text = ((LicenseActivator)LicenseActivation).GetServiceKey(Email, checkTrial.Checked ? Guid.Empty.ToString() : LicenseKey);
        }

        private void lnkSupportEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The service key is URI-escaped so it is carried intact as the mail body.
            string mailLink = String.Format("mailto:{0}?subject=Offline Activation&body={1}", ((LicenseActivator)LicenseActivation).SupportEmail, Uri.EscapeDataString(txtServiceKey.Text));
            Logger.InfoFormat("SupportEmail_click parameters: {0}", mailLink);
            try
            {
                // Opens the mailto link with the system's handler; a failure is logged and shown
                // in a message box instead of propagating.
                Process.Start(mailLink);
            }
            catch (Exception ex)
            {
                Logger.Error("SupportEmail_click error.", ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtServiceKey_TextChanged(object sender, EventArgs e)
        {
            // Copying is possible only while the read-only service key box has text.
            btnCopyToClipboard.Enabled = !string.IsNullOrEmpty(txtServiceKey.Text);
        }

        private void btnCopyToClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                // Clipboard errors are only logged; the user sees no message.
                Clipboard.SetText(txtServiceKey.Text);
            }
            catch (Exception ex)
            {
                Logger.Error("Error copy a service key to clipboard.", ex);
            }
        }

        private void txtActivationKey_TextChanged(object sender, EventArgs e)
        {
            btnActivate.Enabled = !string.IsNullOrEmpty(ActivationKey);
        }

        private bool TryParseDate(string stringValue, TextBox textBox, out DateTime date)
        {
            if (DateTime.TryParseExact(stringValue, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || DateTime.TryParse(stringValue, out date))
            {
                return true;
            }
            Logger.ErrorFormat("Failed to parse date from value: {0}", stringValue);
            MessageBox.Show(this, String.Format(m_resourceManager.GetString("strFailedParseDate", CultureInfo.CurrentUICulture), stringValue), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            textBox.Select();
            textBox.SelectAll();
            return false;
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            // Uses the email and license key from the first tab plus the trimmed activation key;
            // on success, setting DialogResult to Yes closes a modal dialog and lets callers tell
            // it apart from the Close button's OK.
            if (((LicenseActivator)LicenseActivation).Activate(Email, LicenseKey, ActivationKey))
            {
                MessageBox.Show(this, m_resourceManager.GetString("strProductActivated", CultureInfo.CurrentUICulture), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = System.Windows.Forms.DialogResult.Yes;
            }
            else
            {
                Logger.ErrorFormat("Offline activation failed. Email: {0}", Email);

                // The default error names the support address; an expired license replaces it with
                // the expiry message.
                string error = string.Format(m_resourceManager.GetString("strActivationFailed", CultureInfo.CurrentUICulture), ((LicenseActivator)LicenseActivation).SupportEmail);
                if (LicenseActivation.IsExpired)
                {
                    error = m_resourceManager.GetString("strActivationLicenseExpired", CultureInfo.CurrentUICulture);
                }
                MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkTrial_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the checkbox changes no text, so the enable check is run directly after the
            // key box is disabled or re-enabled.
            txtLicenseKey.Enabled = !checkTrial.Checked;
            txtLicenseKey_TextChanged(this, EventArgs.Empty);
        }
    }
}
