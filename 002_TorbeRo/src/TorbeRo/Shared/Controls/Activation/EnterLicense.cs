/*
 * Activation page that collects an email and a license key, and is valid only when the key is
 * non-empty and the email passes IsValidEmail. DoOperation first checks the environment
 * synchronously. It then runs online activation on a background task and reports the outcome on
 * the UI thread, raising OperationStarted, then OperationStopped, and OperationCompleted only on
 * success. The offline link opens a dialog prefilled with the current values and completes when
 * that dialog returns Yes.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TorbeRo.Shared.Dialogs;

namespace TorbeRo.Shared.Controls.Activation
{
	[Obfuscation]
	public partial class EnterLicense : ActivationControlBase
	{
		protected string LicenseKey
		{
			get { return txtLicenseKey.Text.Trim(); }
		}

		public override bool IsValid
		{
			get
			{
				if (string.IsNullOrEmpty(LicenseKey))
				{
					return false;
				}

				return !string.IsNullOrEmpty(Email) && LicenseActivator.IsValidEmail(Email);
			}
		}

		public EnterLicense()
		{
			InitializeComponent();
			// The designer wires only the email box, so key edits need this to raise Changed.
			txtLicenseKey.TextChanged += textBox_TextChanged;
		}

		public override string GetButtonName()
		{
			return "&Activate";
		}

		public override string GetDialogName()
		{
			return "Enter License";
		}

		public override void DoOperation()
		{
			// An empty password from the environment info aborts here, before OperationStarted, so
			// no OperationStopped is owed. The message lookup needs BaseName to have been set.
			if (string.IsNullOrEmpty(LicenseActivator.CreatePasswordForConsumer(((LicenseActivator)LicenseActivation).GetEnvironmentInfo())))
			{
				Logger.Error("Environment check failed");
				MessageBox.Show(this, string.Format(m_resourceManager.GetString("strErrorOnGettingEnvironmentDetails", System.Globalization.CultureInfo.CurrentUICulture), ((LicenseActivator)LicenseActivation).EnvironmentError), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				 
				return;
			}

			OnOperationStarted();

			// Captured on the calling UI thread so both continuations run there and can show
			// message boxes and raise events on it.
			var taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			Func<Tuple<bool, string>> act = () =>
			{
			    string errorMessage;
			    // Runs on a pool thread. The out message becomes Item2 and is shown for both
			    // success and failure.
			    bool result = ((LicenseActivator)LicenseActivation).ActivateOnline(Email, LicenseKey, out errorMessage);
                return new Tuple<bool, string>(result, errorMessage);
			};

			var task = Task.Factory.StartNew(act);
			// Handles normal completion. Together with the OnlyOnFaulted continuation below, each
			// task outcome gets exactly one handler.
			task.ContinueWith(t =>
			{
                if (t.Result.Item1)
				{
					Logger.Info("License activated");
					MessageBox.Show(this, t.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					OnOperationStopped();
					OnOperationCompleted();
				}
				else
				{
                    Logger.ErrorFormat("Failed to activate license: {0}", t.Result.Item2);
					MessageBox.Show(this, t.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnOperationStopped();
				}
			}, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, taskScheduler);

			task.ContinueWith(t =>
			{
			    string message = "Failed to activate license";
                if (t.Exception != null)
                {
                    // Exceptions from the task arrive wrapped in an AggregateException, so the
                    // inner message is preferred when there is one.
                    message = t.Exception.InnerException == null ? t.Exception.Message : t.Exception.InnerException.Message;
                }

                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				OnOperationStopped();
			}, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
		}

        private void lnkOfflineActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OfflineActivation.Logger = Logger;
            OfflineActivation.LicenseActivation = LicenseActivation;
            var offlineActivationForm = new OfflineActivation();
            // Swaps the resource base name to the offline dialog's. If the substring is absent,
            // the name is passed on unchanged.
            offlineActivationForm.BaseName = BaseName.Replace(".Controls.Activation.ActivationResources", ".Dialogs.OfflineActivationResources");
            if (!string.IsNullOrEmpty(Email))
            {
                offlineActivationForm.Email = Email;
            }

            if (!string.IsNullOrEmpty(txtLicenseKey.Text.Trim()))
            {
                offlineActivationForm.LicenseKey = txtLicenseKey.Text.Trim();
            }

            offlineActivationForm.Icon = FindForm().Icon;
            var result = offlineActivationForm.ShowDialog(this);
            // Only a Yes result counts as a finished activation. Other results leave this page as
            // it was.
            if (result == DialogResult.Yes)
            {
                OnOperationCompleted();
            }
        }
	}
}
