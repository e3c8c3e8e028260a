using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.TrayApp.Properties;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    partial class MBSAccount
    {
        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MBSAccount));
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.cmbDestination = new System.Windows.Forms.ComboBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblDestination = new System.Windows.Forms.Label();
            this.lnkProxySettings = new System.Windows.Forms.LinkLabel();
            this.warningPromptLimit = new TorbeRo.Shared.Controls.WarningPrompt();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.warningPromptLimit);
            this.panel.Controls.Add(this.lnkProxySettings);
            this.panel.Controls.Add(this.lblDestination);
            this.panel.Controls.Add(this.txtPassword);
            this.panel.Controls.Add(this.lblPassword);
            this.panel.Controls.Add(this.cmbDestination);
            this.panel.Controls.Add(this.txtEmail);
            this.panel.Controls.Add(this.lblEmail);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // cmbDestination
            // 
            resources.ApplyResources(this.cmbDestination, "cmbDestination");
            this.cmbDestination.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDestination.FormattingEnabled = true;
            this.cmbDestination.Name = "cmbDestination";
            this.cmbDestination.DropDown += new System.EventHandler(this.cmbDestination_DropDown);
            this.cmbDestination.SelectedIndexChanged += new System.EventHandler(this.cmbDestination_SelectedIndexChanged);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // lblDestination
            // 
            resources.ApplyResources(this.lblDestination, "lblDestination");
            this.lblDestination.Name = "lblDestination";
            // 
            // lnkProxySettings
            // 
            resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
            this.lnkProxySettings.Name = "lnkProxySettings";
            this.lnkProxySettings.TabStop = true;
            this.lnkProxySettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySettings_LinkClicked);
            // 
            // warningPromptLimit
            // 
            this.warningPromptLimit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningPromptLimit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.warningPromptLimit, "warningPromptLimit");
            this.warningPromptLimit.Image = global::TorbeRo.Box.TrayApp.Properties.Resources.warning32;
            this.warningPromptLimit.Name = "warningPromptLimit";
            this.warningPromptLimit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.warningPromptLimit_LinkClicked);
            // 
            // MBSAccount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MBSAccount";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        # endregion

        #region Controls
        /// <summary>
        /// Account username label
        /// </summary>
        private Label lblEmail;
        /// <summary>
        /// Destination combo box
        /// </summary>
        private ComboBox cmbDestination;
        /// <summary>
        /// Required components
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Account username textbox
        /// </summary>
        private TextBox txtEmail;
        /// <summary>
        /// Account password textbox
        /// </summary>
        private TextBox txtPassword;
        /// <summary>
        /// Account password label
        /// </summary>
        private Label lblPassword;
        /// <summary>
        /// Destination label
        /// </summary>
        private Label lblDestination;
        /// <summary>
        /// Proxy settings link
        /// </summary>
        protected LinkLabel lnkProxySettings;
        private TorbeRo.Shared.Controls.WarningPrompt warningPromptLimit;
        #endregion
    }
}
