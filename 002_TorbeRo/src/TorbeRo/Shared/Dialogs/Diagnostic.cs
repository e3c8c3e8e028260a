/*
 * Problem report form that leaves the sending to derived classes. On load it calls
 * FillUserNameEmail and then starts the background worker, whose DoWork handler is the overridable
 * worker_DoWork. Send checks the e-mail and the description itself and only then calls
 * CallReportIssueService. The derived class reports the outcome through submitCompleted, which
 * unlocks the inputs and shows either the thank-you text or the error in the status label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TorbeRo.Base;

namespace TorbeRo.Shared.Dialogs
{
    /// <summary>
    /// Problem report dialog: the user's name, e-mail and a description. This base checks the
    /// fields, hands the sending to the derived CallReportIssueService and shows its outcome.
    /// </summary>
    public class Diagnostic : Form
    {
        protected string strThankYouForFeedback;
        protected bool showRequestCounters;

        public Diagnostic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows or hides the link that opens the log folder.
        /// </summary>
        public bool ShowLinkToLog
        {
            set { lnkViewLog.Visible = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on the UI thread before the worker starts, so an override may fill the text
            // boxes directly; worker_DoWork runs on a thread-pool thread and must not touch
            // controls.
            FillUserNameEmail();
            worker.RunWorkerAsync();
        }

        protected virtual void worker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        protected virtual void FillUserNameEmail()
        {
        }

        protected virtual void CallReportIssueService()
        {
        }

        protected virtual void lnkLoggingOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// The text boxes become read-only rather than disabled, and btnClose and the log link are
        /// left as they are, so the dialog can still be closed while it is locked.
        /// </summary>
        protected void LockControls(bool locked)
        {
            textUserName.ReadOnly = locked;
            textUserEmail.ReadOnly = locked;
            textBox.ReadOnly = locked;
            btnSend.Enabled = !locked;
            lnkLoggingOptions.Enabled = !locked;
        }

        /// <summary>
        /// Called by the derived class when the report was sent (null) or failed.
        /// </summary>
        protected void submitCompleted(Exception error)
        {
            // A completion that arrives after the form was disposed is dropped, since its controls
            // can no longer be updated.
            if (IsDisposed)
            {
                return;
            }
            LockControls(false);
            if (error == null)
            {
                // Only the description is cleared, so the name and e-mail stay for another report.
                textBox.Text = string.Empty;
                ShowStatus(strThankYouForFeedback, false);
            }
            else
            {
                // A cancellation clears the status line instead of showing a red message.
                ShowStatus(error is OperationCanceledException ? string.Empty : error.Message, true);
            }
        }

        private void ShowStatus(string text, bool isError)
        {
            lblStatus.ForeColor = isError ? Color.Red : SystemColors.ControlText;
            lblStatus.Text = text;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            Control invalid = null;
            string message = null;
            if (textUserEmail.Text.Trim().Length == 0)
            {
                invalid = textUserEmail;
                message = resources.GetString("strEmailIsEmpty");
            }
            else if (!Regex.IsMatch(textUserEmail.Text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                invalid = textUserEmail;
                message = resources.GetString("strEmailIsNotValid");
            }
            else if (textBox.Text.Trim().Length == 0)
            {
                invalid = textBox;
                message = resources.GetString("strDescriptionIsEmpty");
            }

            if (invalid != null)
            {
                ShowStatus(message, true);
                invalid.Focus();
                return;
            }

            ShowStatus(string.Empty, false);
            CallReportIssueService();
        }

        private void lnkViewLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UiHelpers.OpenLinkAsync(LoggingHelpers.LogDirectory);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && worker != null)
            {
                worker.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            resources = new ComponentResourceManager(typeof(Diagnostic));
            this.lblInfo = new Label();
            this.lblUserName = new Label();
            this.textUserName = new TextBox();
            this.lblUserEmail = new Label();
            this.textUserEmail = new TextBox();
            this.lblDescription = new Label();
            this.textBox = new TextBox();
            this.lblStatus = new Label();
            this.lnkLoggingOptions = new LinkLabel();
            this.lnkViewLog = new LinkLabel();
            this.btnSend = new Button();
            this.btnClose = new Button();
            this.worker = new BackgroundWorker();
            this.SuspendLayout();
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            resources.ApplyResources(this.textUserName, "textUserName");
            this.textUserName.Name = "textUserName";
            resources.ApplyResources(this.lblUserEmail, "lblUserEmail");
            this.lblUserEmail.Name = "lblUserEmail";
            resources.ApplyResources(this.textUserEmail, "textUserEmail");
            this.textUserEmail.Name = "textUserEmail";
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            this.textBox.Multiline = true;
            this.textBox.AcceptsReturn = true;
            this.textBox.ScrollBars = ScrollBars.Vertical;
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            resources.ApplyResources(this.lnkLoggingOptions, "lnkLoggingOptions");
            this.lnkLoggingOptions.Name = "lnkLoggingOptions";
            this.lnkLoggingOptions.TabStop = true;
            this.lnkLoggingOptions.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLoggingOptions_LinkClicked);
            resources.ApplyResources(this.lnkViewLog, "lnkViewLog");
            this.lnkViewLog.Name = "lnkViewLog";
            this.lnkViewLog.TabStop = true;
            this.lnkViewLog.Visible = false;
            this.lnkViewLog.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkViewLog_LinkClicked);
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.textUserName);
            this.Controls.Add(this.lblUserEmail);
            this.Controls.Add(this.textUserEmail);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lnkLoggingOptions);
            this.Controls.Add(this.lnkViewLog);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Diagnostic";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ComponentResourceManager resources;
        private Label lblInfo;
        private Label lblUserName;
        protected TextBox textUserName;
        private Label lblUserEmail;
        protected TextBox textUserEmail;
        private Label lblDescription;
        protected TextBox textBox;
        private Label lblStatus;
        private LinkLabel lnkLoggingOptions;
        private LinkLabel lnkViewLog;
        protected Button btnSend;
        protected Button btnClose;
        private BackgroundWorker worker;
    }
}
