/*
 * Shows an OAuth sign-in page for Google, OneDrive or Amazon in a WebBrowser and captures the
 * authorization code it returns. Each Get*AuthToken method builds the provider's authorize URL and
 * calls ShowDialogInThread, which shows this form modally on ConsoleForm's thread. It then reads
 * Token and exchanges it through that provider's auth flow. ctlBrowser_DocumentCompleted takes the
 * code from the page title for Google or from the URL query otherwise, then hides the form to end
 * the modal wait. m_oneDrive and m_amazon pick the parsing rule and must match the running
 * sign-in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Base.Exceptions;
using TorbeRo.GoogleClient.Data;

namespace TorbeRo.Shared.Dialogs
{
	[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = true)]
	public class InteractiveAuthenticationForm : Form
	{
		string m_token;
		/// <summary>
		/// With both flags false, the code is read from the page title.
		/// </summary>
		bool m_oneDrive = false;
		bool m_amazon = false;
		public InteractiveAuthenticationForm()
		{
			InitializeComponent();
		}

		public string Url { get; set; }

		public Control ConsoleForm { get; set; }

		public string Token
		{
			get { return m_token; }
		}

		[STAThread]
		public GoogleAuthToken GetAuthToken(string clientId, string secretKey, string scope)
		{
			// Repeats the call on the form's UI thread through Invoke and returns its result.
			if (InvokeRequired)
			{
				return (GoogleAuthToken)Invoke(new Func<GoogleAuthToken>(() => GetAuthToken(clientId, secretKey, scope)));
			}

			m_oneDrive = m_amazon = false;
			Url = string.Format("https://accounts.google.com/o/oauth2/auth?scope={0}&response_type=code&redirect_uri=urn:ietf:wg:oauth:2.0:oob&client_id={1}&accout_type=HOSTED", scope, clientId);

			ShowDialogInThread();

			string token = Token;
			// An empty token means no code came back: the form was closed, an error page appeared,
			// or ConsoleForm was null.
			if (string.IsNullOrEmpty(token))
			{
				throw new Status403Exception("Access denied");
			}

			GoogleAuthFlow authTokenProvider = new GoogleAuthFlow();
			// Trades the one-time code for a token, using clientId and secretKey.
			return (GoogleAuthToken)authTokenProvider.RequestToken(clientId, secretKey, token, null);
		}

		public OneDriveAuthToken GetOneDriveAuthToken(string clientId, string secretKey, string scope)
		{
			// Set before the thread switch; each sign-in sets the flags of its own provider.
			m_oneDrive = true;
			m_amazon = false;
			if (InvokeRequired)
			{
				return (OneDriveAuthToken)Invoke(new Func<OneDriveAuthToken>(() => GetOneDriveAuthToken(clientId, secretKey, scope)));
			}

			var redirectUri = "https://login.live.com/oauth20_desktop.srf";
			Url = string.Format("https://login.live.com/oauth20_authorize.srf?client_id={0}&scope={1}&response_type=code&redirect_uri={2}&display=page", clientId, scope, redirectUri);

			ShowDialogInThread();

			string token = Token;
			if (string.IsNullOrEmpty(token))
			{
				throw new Status403Exception("Access denied");
			}

			OneDriveAuthFlow authTokenProvider = new OneDriveAuthFlow();
			return (OneDriveAuthToken)authTokenProvider.RequestToken(clientId, secretKey, token, null);
		}


		public AmazonAuthToken GetAmazonCloudDriveAuthToken(string clientId, string secretKey, String scope)
		{
			m_amazon = true;
			m_oneDrive = false;
			if (InvokeRequired)
			{
				return (AmazonAuthToken)Invoke(new Func<AmazonAuthToken>(() => GetAmazonCloudDriveAuthToken(clientId, secretKey, scope)));
			}

			var redirectUri = "https://aws.amazon.com";
			Url = string.Format("https://www.amazon.com/ap/oa?client_id={0}&scope={1}&response_type=code&redirect_uri={2}", clientId, scope, redirectUri);

			ShowDialogInThread();

			string token = Token;
			if (string.IsNullOrEmpty(token))
			{
				throw new Status403Exception("Access denied");
			}

			AmazonAuthFlow authTokenProvider = new AmazonAuthFlow();
			return (AmazonAuthToken)authTokenProvider.RequestToken(clientId, secretKey, token, null);
		}

		public void ShowDialogInThread()
		{
			// With no ConsoleForm, this returns without showing the form or clearing m_token.
			if (ConsoleForm == null)
			{
				return;
			}
			// Cleared before showing, so a code from an earlier sign-in is not read again.
			m_token = null;
			ConsoleForm.Invoke(new MethodInvoker(() =>
			{
				// Load navigates on the first show only, so a reused form is sent to the new sign-in
				// page here; ShowDialog blocks until the form is hidden after a code or an error.
				Navigate();
				ShowDialog(ConsoleForm);
			}));
		}

		public void Navigate()
		{
			ctlBrowser.Navigate(Url);
		}

		private void InteractiveAuthenticationForm_Load(object sender, EventArgs e)
		{
			Navigate();
		}

		private void ctlBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
		}

		/// <summary>
		/// Example: the OneDrive query "?code=M.abc&amp;lc=1033" splits on "code=" into "?" and
		/// "M.abc&amp;lc=1033", and cutting at "&amp;" leaves "M.abc". A Google title "Success
		/// code=4/xyz" gives "4/xyz".
		/// </summary>
		private void ctlBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			string token = null;
			var response = ctlBrowser.DocumentTitle;

			if (m_oneDrive || m_amazon)
			{
				// OneDrive and Amazon return the code in the redirect URL's query, not in the
				// title.
				response = ctlBrowser.Url.Query;
			}

			Text = ctlBrowser.DocumentTitle;

			var split = response.Split(new[] { "code=" }, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length > 1)
			{
				token = split[1];
				if (m_oneDrive)
				{
					// Cuts off every query parameter that follows the code.
					var idx = token.IndexOf("&");
					if (idx > -1)
					{
						token = token.Substring(0, idx);
					}
				}

				if (m_amazon)
				{
					var idx = token.IndexOf("&");
					if (idx > -1)
					{
						token = token.Substring(0, idx);
					}
				}

				// Hiding ends the modal ShowDialog, so the waiting Get*AuthToken method goes on to
				// read Token.
				Hide();
			}
			if (!string.IsNullOrEmpty(token))
			{
				m_token = token;
				return;
			}

			// With no code, a response holding "error=" hides the form with m_token null, so the
			// caller throws. Any other page stays open for the user to continue.
			split = response.Split(new[] { "error=" }, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length > 1)
			{
				Hide();
			}

		}

		#region Designer

		private IContainer components = null;
		private WebBrowser ctlBrowser;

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
			this.ctlBrowser = new WebBrowser();
			this.SuspendLayout();
			// 
			// ctlBrowser
			// 
			this.ctlBrowser.Dock = DockStyle.Fill;
			this.ctlBrowser.Location = new Point(0, 0);
			this.ctlBrowser.MinimumSize = new Size(20, 20);
			this.ctlBrowser.Name = "ctlBrowser";
			this.ctlBrowser.Size = new Size(795, 562);
			this.ctlBrowser.TabIndex = 0;
			this.ctlBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.ctlBrowser_DocumentCompleted);
			this.ctlBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.ctlBrowser_Navigated);
			// 
			// InteractiveAuthenticationForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(795, 562);
			this.Controls.Add(this.ctlBrowser);
			this.Name = "InteractiveAuthenticationForm";
			this.Text = "InteractiveAuthenticationForm";
			this.Load += new EventHandler(this.InteractiveAuthenticationForm_Load);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
