/*
 * Activation page for registering the free edition. The user enters a name, an e-mail and a
 * registration key, and can request a key by e-mail through the link. When AllowDoNotRegister is
 * set, the user may finish without a key. Input edits flow through OnChanged, which enables the
 * key link once the name and e-mail are valid and raises ButtonNameChanged so the host can relabel
 * its button between Register and Finish. DoOperation either reports a skipped registration or
 * calls ActivateFreeProduct with the trimmed values, and it completes the operation only when
 * activation succeeds.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cloud.Box;
using log4net;

namespace TorbeRo.Shared.Controls.Activation {
	[Obfuscation]
	public class RegisterFree : ActivationControlBase {
		public event EventHandler ButtonNameChanged;
		private IContainer components;
		private Label lblIsNotRegistered;
		private LinkLabel lnkGetKey;
		private Label lblDescription;
		private TextBox txtRegisterKey;
		private TextBox txtUserName;
		private Label lblUserName;
		private Label lblEnterEmail;
		private FlowLayoutPanel flowLayoutPanel;
		private Panel panelName;
		private NoteControl noteControl;
		private Panel panelNote;
		/// <summary>
		/// Defaults to true, so a new page lets the user finish without a key until the host turns
		/// this off.
		/// </summary>
		private bool m_allowDoNotRegister = true;

		/// <summary>
		/// Both getters trim, so input of only spaces counts as empty in every check below.
		/// </summary>
		protected string UserName { get { return txtUserName.Text.Trim(); } set { txtUserName.Text = value; } }
		protected string RegisterKey { get { return txtRegisterKey.Text.Trim(); } }
		[Localizable(false)]
		public bool ShowNotRegisteredLabel { get { return lblIsNotRegistered.Visible; } set { lblIsNotRegistered.Visible = value; } }
		[Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowDoNotRegister {
			get { return m_allowDoNotRegister; }
			// Raises ButtonNameChanged even when the value becomes false, because the label then
			// reverts to Register whatever the input is.
			set {
				m_allowDoNotRegister = value;
				OnButtonNameChanged();
				OnChanged();
			}
		}

		public RegisterFree() {
			InitializeComponent();
			// The handlers are attached before the user name is prefilled, so the prefill goes
			// through the same TextChanged path as typing.
			txtUserName.TextChanged += textBox_TextChanged;
			txtRegisterKey.TextChanged += textBox_TextChanged;
			// In the designer the constructor returns here and LicenseActivation is not touched.
			if (DesignModeChecker.IsInDesignMode(this)) {
				return;
			}
			if (LicenseActivation != null) {
				UserName = LicenseActivation.GetUserName();
			}
		}
		public override string GetButtonName() {
			var name = "&Register";
			// Example: with AllowDoNotRegister true, a name and a valid e-mail filled in and the
			// key empty, IsCanRegister is false and the button reads Finish.
			if (AllowDoNotRegister && !IsCanRegister()) {
				name = "&Finish";
			}

			return name;
		}

		public override string GetDialogName() {
			return "Register Product";
		}

		public override void DoOperation() {
			// Without a complete name, valid e-mail and key, the page finishes without activating.
			// A skip event is sent only if the user typed a name or an e-mail, so a blank page
			// reports nothing.
			if (!IsCanRegister()) {
				//Report skip registration key
				if (!string.IsNullOrEmpty(UserName) || !string.IsNullOrEmpty(Email)) {
					LicenseActivation.AddSkipRegistrationKeyEvent(Email, UserName);
				}
				OnOperationCompleted();
				return;
			}

			// On rejection the operation is not completed, so the page stays open for another key.
			if (LicenseActivation.ActivateFreeProduct(UserName, Email, RegisterKey)) {
				LicenseActivation.UploadAccountDetails();
				MessageBox.Show(this, m_resourceManager.GetString("strProductRegisteredSuccessfully", CultureInfo.CurrentUICulture), FindForm().Text,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				OnOperationCompleted();
			} else {
				MessageBox.Show(this, m_resourceManager.GetString("strRegisteredKeyIsNotValid", CultureInfo.CurrentUICulture), FindForm().Text,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		protected override void OnChanged() {
			// m_skipOnChanged suppresses the whole update, including the button-name event.
			if (m_skipOnChanged) {
				return;
			}
			lnkGetKey.Enabled = GetKeyLinkEnabled();
			base.OnChanged();
			// Only needed when skipping is allowed, since otherwise GetButtonName always returns
			// Register.
			if (AllowDoNotRegister) {
				OnButtonNameChanged();
			}
		}

		private void OnButtonNameChanged() {
			if (ButtonNameChanged == null) {
				return;
			}
			ButtonNameChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Requires a non-empty name and an e-mail that passes LicenseActivator.IsCorrectEmail.
		/// IsCanRegister builds on this check and adds the key.
		/// </summary>
		private bool GetKeyLinkEnabled() {
			if (string.IsNullOrEmpty(UserName)) {
				return false;
			}
			if (string.IsNullOrEmpty(Email) || !LicenseActivator.IsCorrectEmail(Email)) {
				return false;
			}
			return true;
		}

		private bool IsCanRegister() {
			if (!GetKeyLinkEnabled()) {
				return false;
			}

			if (string.IsNullOrEmpty(RegisterKey)) {
				return false;
			}
			return true;
		}

		public override bool IsValid {
			get {
				// With skipping allowed the page is always valid, because DoOperation then treats
				// incomplete input as a skip.
				if (AllowDoNotRegister) {
					return true;
				}
				return IsCanRegister();
			}
		}

		private void lnkGetKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			OnOperationStarted();
			// The UI scheduler is captured here on the UI thread, so both continuations below can
			// show message boxes and call OnOperationStopped on that thread.
			var uiThreadScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			Func<Tuple<bool,string>> getFreeKey = () => {
				string message;
				var result = LicenseActivation.GetFreeLicenseKey(UserName, Email, out message);
				return new Tuple<bool,string>(result, message);
			};
			// The key request runs on a thread-pool thread. Only one of the two continuations
			// runs: one handles a returned result and the other an exception, and each ends with
			// OnOperationStopped.
			var t = Task<Tuple<bool, string>>.Factory.StartNew((getFreeKey));
			t.ContinueWith(t1 => {
				// Item1 is the success flag and Item2 the message from GetFreeLicenseKey, which is
				// shown as-is on failure.
				if (t1.Result.Item1) {
					Logger.Info("Registration key is requested.");
					MessageBox.Show(this, string.Format(m_resourceManager.GetString("strThankYouForRegistration", CultureInfo.CurrentUICulture), Email), FindForm().Text,
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				} else {
					Logger.ErrorFormat("Failed to request registration key: {0}", t1.Result.Item2);
					MessageBox.Show(this, t1.Result.Item2, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				OnOperationStopped();
			}, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiThreadScheduler);
			t.ContinueWith(t1 => {
				var message = "Failed to request registration key";
				if (t1.Exception != null) {
					message = t1.Exception.InnerException == null
						? t1.Exception.Message
						: t1.Exception.InnerException.Message;
				}

				MessageBox.Show(this, message, FindForm().Text,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				OnOperationStopped();
			}, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiThreadScheduler);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterFree));
			this.lblIsNotRegistered = new System.Windows.Forms.Label();
			this.lnkGetKey = new System.Windows.Forms.LinkLabel();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtRegisterKey = new System.Windows.Forms.TextBox();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblEnterEmail = new System.Windows.Forms.Label();
			this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.panelName = new System.Windows.Forms.Panel();
			this.noteControl = new NoteControl();
			this.panelNote = new System.Windows.Forms.Panel();
			this.flowLayoutPanel.SuspendLayout();
			this.panelName.SuspendLayout();
			this.panelNote.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEmail
			// 
			resources.ApplyResources(this.panelEmail, "panelEmail");
			resources.ApplyResources(this.panelLinks, "panelLinks");
			// 
			// lblIsNotRegistered
			// 
			resources.ApplyResources(this.lblIsNotRegistered, "lblIsNotRegistered");
			this.lblIsNotRegistered.Name = "lblIsNotRegistered";
			// 
			// lnkGetKey
			// 
			resources.ApplyResources(this.lnkGetKey, "lnkGetKey");
			this.lnkGetKey.Name = "lnkGetKey";
			this.lnkGetKey.TabStop = true;
			this.lnkGetKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkGetKey_LinkClicked);
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// txtRegisterKey
			// 
			resources.ApplyResources(this.txtRegisterKey, "txtRegisterKey");
			this.txtRegisterKey.Name = "txtRegisterKey";
			// 
			// txtUserName
			// 
			resources.ApplyResources(this.txtUserName, "txtUserName");
			this.txtUserName.Name = "txtUserName";
			// 
			// lblUserName
			// 
			resources.ApplyResources(this.lblUserName, "lblUserName");
			this.lblUserName.Name = "lblUserName";
			// 
			// lblEnterEmail
			// 
			resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
			this.lblEnterEmail.Name = "lblEnterEmail";
			// 
			// flowLayoutPanel
			// 
			resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
			this.flowLayoutPanel.Controls.Add(this.lblIsNotRegistered);
			this.flowLayoutPanel.Controls.Add(this.lblEnterEmail);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			// 
			// panelName
			// 
			resources.ApplyResources(this.panelName, "panelName");
			this.panelName.Controls.Add(this.lblUserName);
			this.panelName.Controls.Add(this.txtUserName);
			this.panelName.Name = "panelName";
			// 
			// noteControl
			// 
			resources.ApplyResources(this.noteControl, "noteControl");
			this.noteControl.BackColor = System.Drawing.Color.Transparent;
			this.noteControl.Name = "noteControl";
			this.noteControl.TabStop = false;
			// 
			// panelNote
			// 
			resources.ApplyResources(this.panelNote, "panelNote");
			this.panelNote.Controls.Add(this.noteControl);
			this.panelNote.Name = "panelNote";
			// 
			// RegisterFree
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtRegisterKey);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lnkGetKey);
			this.Controls.Add(this.panelNote);
			this.Controls.Add(this.panelName);
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = "RegisterFree";
			this.ShowReportIssue = false;
			this.Controls.SetChildIndex(this.panelLinks, 0);
			this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
			this.Controls.SetChildIndex(this.panelName, 0);
			this.Controls.SetChildIndex(this.panelEmail, 0);
			this.Controls.SetChildIndex(this.panelNote, 0);
			this.Controls.SetChildIndex(this.lnkGetKey, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.txtRegisterKey, 0);
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.panelName.ResumeLayout(false);
			this.panelName.PerformLayout();
			this.panelNote.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion



	}
}
