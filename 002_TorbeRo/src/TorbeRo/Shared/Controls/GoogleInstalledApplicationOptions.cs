/*
 * Shows whether a Google account is signed in and lets the user sign in or out with one button.
 * State is read through GetSettingsFunc: a non-empty refresh token means signed in. CheckSigning
 * copies that into m_signedIn, the text box and the button caption, then raises Changed. Signing
 * in runs the interactive authentication of the connection from GetCloudInstanceFunc and stores
 * the token and e-mail from its result; signing out revokes the token and clears both. Setting
 * GetSettingsFunc calls CheckSigning at once, so the Str texts must be set before it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Client.Options;
using TorbeRo.Client.IO;

namespace TorbeRo.Shared.Controls
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class GoogleInstalledApplicationOptions : UserControl
    {
        /// <summary>
        /// Set only by CheckSigning; decides whether the button signs out or in, and backs IsValid.
        /// </summary>
        private bool m_signedIn;
        private Func<Settings> m_getSettingsFunc;

        [Localizable(true)]
        public int TextBoxLocation
        {
            get
            {
                return this.txtAccountSignedIn.Location.X;
            }
            set
            {
                // Moves the left edge while keeping the right edge: X 100 and width 200, set to
                // 120, give delta 20 and width 180, the right edge stays at 300 and the button
                // moves to 306.
                int delta = value - this.txtAccountSignedIn.Location.X;
                this.txtAccountSignedIn.Location = new System.Drawing.Point(value, this.txtAccountSignedIn.Location.Y);
                this.txtAccountSignedIn.Width -= delta;
                this.btnSignInOut.Left = this.txtAccountSignedIn.Right + 6;
            }
        }

        [Localizable(true)]
        public string StrNone { get; set; }

        [Localizable(true)]
        public string StrSignIn { get; set; }

        [Localizable(true)]
        public string StrSignOut { get; set; }

        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Func<Settings> GetSettingsFunc
        {
            get
            {
                return this.m_getSettingsFunc;
            }
            set
            {
                this.m_getSettingsFunc = value;
                this.CheckSigning();
            }
        }

        /// <summary>
        /// Called on each sign-in; the returned connection must implement IInteractiveAuth and its
        /// settings IGoogleSettings, or the casts throw.
        /// </summary>
        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Func<CloudConnection> GetCloudInstanceFunc;

        [Browsable(false), Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsValid
        {
            get { return this.m_signedIn; }
        }

        public event EventHandler Changed;
        public event EventHandler SettingsUpdated;
        public event EventHandler SignedOut;

        public GoogleInstalledApplicationOptions()
        {
            InitializeComponent();
        }

        public void CheckSigning()
        {
            var settings = (IGoogleSettings)this.m_getSettingsFunc();
            // Only the refresh token decides signed-in state; a stored e-mail alone does not.
            this.m_signedIn = !string.IsNullOrEmpty(settings.RefreshToken);

            // Showing the e-mail needs both a token and an address; otherwise the box shows
            // StrNone and the button offers sign-in.
            if (string.IsNullOrEmpty(settings.ServiceAccountEMail) || !this.m_signedIn)
            {
                this.txtAccountSignedIn.Text = this.StrNone;
                this.btnSignInOut.Text = this.StrSignIn;
            }
            else
            {
                this.txtAccountSignedIn.Text = settings.ServiceAccountEMail;
                this.btnSignInOut.Text = this.StrSignOut;
            }
            this.OnChanged();
        }

        protected void OnChanged()
        {
            if (this.Changed != null)
            {
                this.Changed.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnSettingsUpdated()
        {
            if (this.SettingsUpdated != null)
            {
                this.SettingsUpdated.Invoke(this, EventArgs.Empty);
            }
        }

        private void SignOut()
        {
            var settings = (IGoogleSettings)this.m_getSettingsFunc();
            // When no token is stored nothing happens and no events fire.
            if (!string.IsNullOrEmpty(settings.RefreshToken))
            {
                AuthFlowBase authFlow = new GoogleAuthFlow();
                // Revocation comes before clearing because it needs the token; if it throws, the
                // settings keep the token.
                authFlow.RevokeToken(settings.RefreshToken, null);

                settings.RefreshToken = null;
                settings.ServiceAccountEMail = null;

                if (SignedOut != null)
                {
                    this.SignedOut(this, EventArgs.Empty);
                }

                // CheckSigning already raises Changed, so a sign-out raises Changed twice, with
                // SettingsUpdated in between.
                this.CheckSigning();
                this.OnSettingsUpdated();
                this.OnChanged();
            }
        }

        private void SignIn()
        {
            // The handler is attached before Authenticate, so it can write the token and e-mail
            // into settings before CheckSigning reads them.
            CloudConnection instance = this.GetCloudInstanceFunc();
            ((IGoogleSettings)instance.GetSettings()).InteractiveAuthenticationProceeded += settings_InteractiveAuthenticationProceeded;

            ((IInteractiveAuth)instance).Authenticate(null);

            // If authentication produced no token, CheckSigning leaves the control signed out.
            this.CheckSigning();
            this.OnSettingsUpdated();
            this.OnChanged();
        }

        private void settings_InteractiveAuthenticationProceeded(object sender, EventArgs e)
        {
            AuthenticationResultArgs googleArgs = (AuthenticationResultArgs)e;
            IGoogleSettings settings = (IGoogleSettings)this.m_getSettingsFunc();

            // Writes into the settings from GetSettingsFunc, which CheckSigning reads next.
            settings.RefreshToken = googleArgs.GetResult().RefreshToken;
            settings.ServiceAccountEMail = googleArgs.GetResult().EMail;
        }

        private void btnSignInOut_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.m_signedIn)
                {
                    this.SignOut();
                }
                else
                {
                    this.SignIn();
                }
            }
            catch (Exception ex)
            {
                // Errors from either path, including revocation and authentication, appear in a
                // box titled with the form's caption; the displayed state stays as CheckSigning
                // last set it.
                MessageBox.Show(ex.Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
