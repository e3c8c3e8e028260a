/*
 * Activation page that starts a trial for the e-mail entered in the inherited e-mail field, or
 * opens the offline activation dialog through a link. DoOperation first checks that
 * LicenseActivator.GetHashSha1 yields a non-empty value for the environment data. It then requests
 * the trial on a background task and handles the result on the UI thread, completing the operation
 * only when the request succeeds. IsValid gates the page on a non-empty e-mail that passes
 * IsCorrectEmail.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cloud.Box;
using TorbeRo.Shared.Dialogs;
using log4net;

namespace TorbeRo.Shared.Controls.Activation {
	[Obfuscation]
	public class RequestTrial : ActivationControlBase {
		private IContainer components;
		private FlowLayoutPanel flowLayoutPanel;
		private Label lblEnterEmail;
		private LinkLabel lnkOfflineActivation;

		public RequestTrial() {
			InitializeComponent();
		}

		public override string GetButtonName() {
			return "Start &Trial";
		}

		public override string GetDialogName() {
			return "Request Trial";
		}

		public override void DoOperation() {
			// An empty hash aborts before OnOperationStarted, so no operation is left running.
			if (string.IsNullOrEmpty(LicenseActivator.GetHashSha1(LicenseActivation.GetEnvironmentData()))) {
				Logger.Error("An error occurred on getting environment details.");
				MessageBox.Show(this, string.Format(m_resourceManager.GetString("strErrorOnGettingEnvironmentDetails", CultureInfo.CurrentUICulture),
					LicenseActivation.GetProductName()), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			OnOperationStarted();
			// Captured before StartNew so that both continuations run on the UI thread.
			var uiThreadScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			Func<Tuple<bool, string>> trialRequestFunc = () => {
				string message;
				// The key argument is passed as an empty string, so only the e-mail goes with the
				// request.
				var result = LicenseActivation.AssignTrialWithKey(Email, string.Empty, out message);
				return new Tuple<bool, string>(result, message);
			};

			var t = Task<Tuple<bool, string>>.Factory.StartNew(trialRequestFunc);
			t.ContinueWith(t1 => {
				if (t1.Result.Item1) {
					// On success Stopped is raised before Completed. On a returned failure only
					// Stopped is raised, which leaves the page open.
					OnOperationStopped();
					OnOperationCompleted();
				} else {
					MessageBox.Show(this, t1.Result.Item2, Text,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnOperationStopped();
				}
			}, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiThreadScheduler);

			// Runs only if the task faults. The exception text goes to the log, while the user
			// sees the localized failure message with the product name.
			t.ContinueWith(t1 => {
				var message = "Failed to activate trial";
				if (t1.Exception != null) {
					message = t1.Exception.InnerException == null
						? t1.Exception.Message
						: t1.Exception.InnerException.Message;
				}

				Logger.ErrorFormat("Error on getting trial license: {0}", message);
				MessageBox.Show(this,
					string.Format(m_resourceManager.GetString("strTrialRequestFailed", CultureInfo.CurrentUICulture),
						LicenseActivation.GetProductName()),
					Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				OnOperationStopped();
			}, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiThreadScheduler);
		}

		private void lnkOfflineActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Logger and LicenseActivation are assigned on the OfflineActivation type before the
			// instance is created.
			OfflineActivation.Logger = Logger;
			OfflineActivation.LicenseActivation = LicenseActivation;
			var dialog = new OfflineActivation();
			// Derives the dialog's resource name from this control's, e.g.
			// "X.Controls.Activation.ActivationResources" becomes
			// "X.Dialogs.OfflineActivationResources". A name without that suffix passes through
			// unchanged.
			dialog.BaseName = BaseName.Replace(".Controls.Activation.ActivationResources",
				".Dialogs.OfflineActivationResources");
			if (!string.IsNullOrEmpty(Email)) {
				dialog.Email = Email;
			}
			dialog.Icon = FindForm().Icon;
			var result = dialog.ShowDialog(this);
			// Only a Yes result completes this page; any other result leaves it open.
			if (result == DialogResult.Yes) {
				OnOperationCompleted();
			}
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

		public override bool IsValid {
			get {
				return !string.IsNullOrEmpty(Email) && LicenseActivator.IsCorrectEmail(Email);
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestTrial));
			this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.lblEnterEmail = new System.Windows.Forms.Label();
			this.lnkOfflineActivation = new System.Windows.Forms.LinkLabel();
			this.panelEmail.SuspendLayout();
			this.flowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEmail
			// 
			resources.ApplyResources(this.panelEmail, "panelEmail");
			resources.ApplyResources(this.panelLinks, "panelLinks");
			// 
			// txtEmail
			// 
			resources.ApplyResources(this.txtEmail, "txtEmail");
			// 
			// lblEmail
			// 
			resources.ApplyResources(this.lblEmail, "lblEmail");
			// 
			// flowLayoutPanel
			// 
			resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
			this.flowLayoutPanel.Controls.Add(this.lblEnterEmail);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			// 
			// lblEnterEmail
			// 
			resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
			this.lblEnterEmail.Name = "lblEnterEmail";
			// 
			// lnkOfflineActivation
			// 
			resources.ApplyResources(this.lnkOfflineActivation, "lnkOfflineActivation");
			this.lnkOfflineActivation.Name = "lnkOfflineActivation";
			this.lnkOfflineActivation.TabStop = true;
			this.lnkOfflineActivation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOfflineActivation_LinkClicked);
			// 
			// RequestTrial
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lnkOfflineActivation);
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = "RequestTrial";
			this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
			this.Controls.SetChildIndex(this.panelLinks, 0);
			this.Controls.SetChildIndex(this.panelEmail, 0);
			this.Controls.SetChildIndex(this.lnkOfflineActivation, 0);
			this.panelEmail.ResumeLayout(false);
			this.panelEmail.PerformLayout();
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
