/*
 * Adapts the shared diagnostic dialog to the tray app. It fills the contact fields from
 * LicenseSettings and stores any edited name or email before sending. It then hands the trimmed
 * contact details and description to an IssueReporter, which submits them with logs
 * asynchronously. The constructor attaches one completion handler, which restores the Send button
 * and passes the outcome on to submitCompleted. The Close button cancels any pending submission.
 * Background work is extended to reload request counters when they are displayed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.Engine.Protocol;
using TorbeRo.Shared.Controls;
using TorbeRo.Shared.Diagnostics;
using TorbeRo.Shared.Dialogs;
using TorbeRo.Shared.Extensions;
using TorbeRo.Shared.Utils;
using TorbeRo.Box.TrayApp.Properties;

namespace TorbeRo.Box.TrayApp.Dialogs
{
	[System.Reflection.Obfuscation()]
	public class Diagnostic : TorbeRo.Shared.Dialogs.Diagnostic
	{
        /// <summary>
        /// The dialog owns one reporter and reuses it for every send, so a second Send configures
        /// the same instance again.
        /// </summary>
        private readonly IssueReporter m_feedbackHelper = new IssueReporter();

		public Diagnostic()
            : base()
		{
			InitializeComponent();
		    ShowLinkToLog = false;

            Icon = Properties.Resources.TordaFenBox;

            strThankYouForFeedback = Properties.Resources.strThankYouForFeedback;

            // Subscribed once here, so each SubmitAsync call in CallReportIssueService ends in
            // m_feedbackHelper_Completed.
            m_feedbackHelper.AddCompleted(new EventHandler<IssueReporter.ReportSubmittedEventArgs>(m_feedbackHelper_Completed));

            btnClose.Click += new EventHandler(btnClose_Click);
		}

        public static void ShowDiagnostic(IWin32Window owner)
        {
            // The using block disposes the dialog as soon as the modal ShowDialog returns.
            using (TorbeRo.Box.TrayApp.Dialogs.Diagnostic d = new Diagnostic())
                d.ShowDialog(owner);
        }

        protected override void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            base.worker_DoWork(sender, e);

            // This runs on the worker thread after the base work, and only when counters are
            // shown.
            if (showRequestCounters)
            {
                RequestCounters.Instance.Reload();
                RequestCounterLog.ReloadConnections();
            }
        }

        protected override void FillUserNameEmail()
        {
            textUserName.Text = LicenseSettings.Instance.UserName;
            textUserEmail.Text = LicenseSettings.Instance.UserEmail;
        }

        protected override void CallReportIssueService()
        {
            try
            {
                // The comparisons are ordinal and case-sensitive. Save runs only when at least one
                // field actually differs, so unchanged values cause no write.
                bool needToSave = false;

                if (String.CompareOrdinal(LicenseSettings.Instance.UserName, textUserName.Text) != 0)
                {
                    LicenseSettings.Instance.UserName = textUserName.Text;
                    needToSave = true;
                }

                // In slave mode the email is never stored, but the typed value is still sent with
                // the report below.
                if (!LicenseManager<HardwareInfo>.IsSlave && String.CompareOrdinal(LicenseSettings.Instance.UserEmail, textUserEmail.Text) != 0)
                {
                    LicenseSettings.Instance.UserEmail = textUserEmail.Text;
                    needToSave = true;
                }

                if (needToSave)
                {
                    LicenseSettings.Instance.Save(); 
                }
            }
            catch
            {
                // A failed save is logged and rethrown before any controls are locked, so no
                // report is submitted.
                LogFacade.LogError("Error on saving license data");
                throw;
            }

            // The busy image and text set here stay until m_feedbackHelper_Completed puts the
            // normal Send label back.
            LockControls(true);
            btnSend.Image = Resources.process4;
            btnSend.Text = Resources.strSending;
	        try
	        {
	            m_feedbackHelper.SetIsEnabled(true);
                m_feedbackHelper.SetContactEmail(textUserEmail.Text.Trim());
                m_feedbackHelper.SetContactName(textUserName.Text.Trim());
                m_feedbackHelper.SetIssueDescription(textBox.Text.Trim());
                m_feedbackHelper.SetIncludeLogs(true);
	            m_feedbackHelper.SubmitAsync();
	        }
	        catch (Exception ex)
	        {
	            // This catches only failures while setting up or starting the submission. The
	            // outcome of the send itself reaches the completion handler through e.GetError().
	            LogFacade.LogError("Error on sending error log", ex);
	            throw;
	        }
		}

        void m_feedbackHelper_Completed(object sender, IssueReporter.ReportSubmittedEventArgs e)
        {
            btnSend.Image = null;
            btnSend.Text = Properties.Resources.strSendToSupport;

            // The error, if any, goes to the base dialog's submitCompleted, which reports the
            // result.
            submitCompleted(e.GetError());
        }

        protected override void lnkLoggingOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (OptionsDialog dlg = new OptionsDialog())
            {
                // Opens the options dialog straight on its Diagnostic page with the log link
                // hidden.
                dlg.ShowLinkToLog = false;
                dlg.SelectPage(OptionsDialog.Page.Diagnostic);
                dlg.ShowDialog(this);
            }
        }
	    private void btnClose_Click(object sender, EventArgs e)
	    {
	        // Cancels any submission still in progress so its completion does not arrive after the
	        // dialog has closed.
	        m_feedbackHelper.Cancel();
	        Close();
	    }

        #region Dispose and Designer region
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Diagnostic));
			this.SuspendLayout();
			// 
			// Diagnostic
			// 
			this.Name = "Diagnostic";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
