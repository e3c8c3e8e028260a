/*
 * Base user control for license-activation pages. It holds an email box docked at the top and a
 * strip of links docked at the bottom, and it re-raises link clicks and text edits as its own
 * events. Subclasses override IsValid, GetButtonName, GetDialogName and DoOperation, and raise
 * OperationStarted, OperationStopped and OperationCompleted around their work. The static Logger
 * and LicenseActivation are shared by every instance; LicenseActivation must be set before a
 * control is constructed for the email to be prefilled. BaseName must be set before subclasses
 * look up strings through m_resourceManager.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls.Activation
{
    [Obfuscation]
    public class ActivationControlBase : UserControl
    {
        protected string m_baseName;
        protected ResourceManager m_resourceManager;
        /// <summary>
        /// While true, OnChanged raises nothing, so the constructor's programmatic email assignment
        /// does not fire Changed.
        /// </summary>
        protected bool m_skipOnChanged;

        private IContainer components;
        private LinkLabel lnkReportIssue;
        private LinkLabel lnkProxy;
        protected Panel panelEmail;
        protected Panel panelLinks;
        protected TextBox txtEmail;
        protected Label lblEmail;

        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected string Email
        {
            get { return txtEmail.Text.Trim(); }

            set { txtEmail.Text = value ?? string.Empty; }
        }
        public event LinkLabelLinkClickedEventHandler ReportIssueLinkClicked;
        public event LinkLabelLinkClickedEventHandler ProxySettingsLinkClicked;

        public event EventHandler Changed;
        public event EventHandler OperationStarted;
        public event EventHandler OperationStopped;
        public event EventHandler OperationCompleted;

        public static AppLogger Logger { get; set; }
        public static LicenseActivationBase LicenseActivation { get; set; }

        public string BaseName
        {
            protected get { return m_baseName; }

            set
            {
                m_baseName = value;
                // Each assignment replaces the manager, which looks up resources under the given
                // base name in the assembly containing this class.
                m_resourceManager = new ResourceManager(value, System.Reflection.Assembly.GetExecutingAssembly());
            }
        }

        public virtual bool IsValid
        {
            // The base accepts any input. Subclasses tighten this check.
            get { return true; }
        }

        public bool ShowReportIssue
        {
            get { return lnkReportIssue.Visible; }
            set { lnkReportIssue.Visible = value; }
        }

        public ActivationControlBase()
        {
            InitializeComponent();
            // In the designer, construction stops here, so the static LicenseActivation is not
            // touched.
            if (DesignModeChecker.IsInDesignMode(this))
            {
                return;
            }

            m_skipOnChanged = true;

            if (LicenseActivation != null)
            {
                // This requires the shared instance to be a LicenseActivator at runtime; any other
                // subtype makes the cast throw.
                Email = ((LicenseActivator)LicenseActivation).AssociateWith;
            }

            m_skipOnChanged = false;
        }

        public virtual string GetButtonName()
        {
            return string.Empty;
        }

        public virtual string GetDialogName()
        {
            return string.Empty;
        }

        public virtual void DoOperation()
        {
        }

        protected virtual void OnChanged()
        {
            // Suppression takes priority over subscribers.
            if (m_skipOnChanged)
            {
                return;
            }

            if (Changed == null)
            {
                return;
            }

            Changed(this, EventArgs.Empty);
        }

        protected void OnOperationStarted()
        {
            if (OperationStarted == null)
            {
                return;
            }
            OperationStarted(this, EventArgs.Empty);
        }

        protected void OnOperationStopped()
        {
            if (OperationStopped == null)
            {
                return;
            }
            OperationStopped(this, EventArgs.Empty);
        }

        protected void OnOperationCompleted()
        {
            if (OperationCompleted == null)
            {
                return;
            }
            OperationCompleted(this, EventArgs.Empty);
        }

        private void lnkReportIssue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (ReportIssueLinkClicked == null)
            {
                return;
            }
            // This forwards the LinkLabel as sender, not this control.
            ReportIssueLinkClicked(sender, e);
        }

        private void lnkProxy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (ProxySettingsLinkClicked == null)
            {
                return;
            }
            ProxySettingsLinkClicked(sender, e);
        }

        /// <summary>
        /// It is protected so subclasses can attach their own text boxes to the same Changed path.
        /// </summary>
        protected void textBox_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a top email row (label left, box filling the rest, at most 128 characters) and
        /// a bottom row with the report link on the left and the proxy link on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLinks = new System.Windows.Forms.Panel();
            this.lnkProxy = new System.Windows.Forms.LinkLabel();
            this.lnkReportIssue = new System.Windows.Forms.LinkLabel();
            this.panelEmail = new System.Windows.Forms.Panel();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.panelLinks.SuspendLayout();
            this.panelEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLinks
            // 
            this.panelLinks.Controls.Add(this.lnkProxy);
            this.panelLinks.Controls.Add(this.lnkReportIssue);
            this.panelLinks.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelLinks.Location = new System.Drawing.Point(0, 355);
            this.panelLinks.Name = "panelLinks";
            this.panelLinks.Size = new System.Drawing.Size(608, 22);
            this.panelLinks.TabIndex = 5;
            // 
            // lnkProxy
            // 
            // Sized to its text: Mono draws no text for a right-aligned LinkLabel wider than it.
            this.lnkProxy.AutoSize = true;
            this.lnkProxy.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkProxy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkProxy.Location = new System.Drawing.Point(289, 0);
            this.lnkProxy.Margin = new System.Windows.Forms.Padding(0);
            this.lnkProxy.Name = "lnkProxy";
            this.lnkProxy.Size = new System.Drawing.Size(319, 22);
            this.lnkProxy.TabIndex = 1;
            this.lnkProxy.TabStop = true;
            this.lnkProxy.Text = "Proxy Settings";
            this.lnkProxy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkProxy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxy_LinkClicked);
            // 
            // lnkReportIssue
            // 
            this.lnkReportIssue.Dock = System.Windows.Forms.DockStyle.Left;
            this.lnkReportIssue.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkReportIssue.Location = new System.Drawing.Point(0, 0);
            this.lnkReportIssue.Name = "lnkReportIssue";
            this.lnkReportIssue.Size = new System.Drawing.Size(289, 22);
            this.lnkReportIssue.TabIndex = 0;
            this.lnkReportIssue.TabStop = true;
            this.lnkReportIssue.Text = "Report issue";
            this.lnkReportIssue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkReportIssue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkReportIssue_LinkClicked);
            // 
            // panelEmail
            // 
            this.panelEmail.Controls.Add(this.txtEmail);
            this.panelEmail.Controls.Add(this.lblEmail);
            this.panelEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEmail.Location = new System.Drawing.Point(0, 0);
            this.panelEmail.Name = "panelEmail";
            this.panelEmail.Size = new System.Drawing.Size(608, 20);
            this.panelEmail.TabIndex = 6;
            // 
            // txtEmail
            // 
            this.txtEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEmail.Location = new System.Drawing.Point(97, 0);
            this.txtEmail.Margin = new System.Windows.Forms.Padding(0);
            this.txtEmail.MaxLength = 128;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(511, 20);
            this.txtEmail.TabIndex = 1;
            this.txtEmail.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblEmail
            // 
            this.lblEmail.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblEmail.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblEmail.Location = new System.Drawing.Point(0, 0);
            this.lblEmail.Margin = new System.Windows.Forms.Padding(0);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblEmail.Size = new System.Drawing.Size(97, 20);
            this.lblEmail.TabIndex = 0;
            this.lblEmail.Text = "&Email:";
            // 
            // ActivationControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEmail);
            this.Controls.Add(this.panelLinks);
            this.Name = "ActivationControlBase";
            this.Size = new System.Drawing.Size(608, 377);
            this.panelLinks.ResumeLayout(false);
            this.panelEmail.ResumeLayout(false);
            this.panelEmail.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
