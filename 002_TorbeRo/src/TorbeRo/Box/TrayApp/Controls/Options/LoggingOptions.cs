/*
 * Options page for the logging level and the log file folder, built on BaseOptions. Init fills the
 * level combo and the path box from ProductSettings.Instance. IsValid checks the path whenever
 * logging is on. Apply writes both values back, reconfigures AppLogger and saves the settings.
 * Choosing level None disables the path box and its browse button, which also exempts the path
 * from validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Base;
using TorbeRo.Box.TrayApp.Dialogs;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    public class LoggingOptions : BaseOptions
    {
        private IContainer components;
        private Button m_buttonSelectLogFilePath;
        private Label lblLoggingLevel;
        private ComboBox cbLoggingLevel;
        private TextBox txtLogFilePath;
        private Label lblLogFilePath;
        private LinkLabel llLogFile;
        private FolderBrowserDialog m_folderBrowserDialogLogFilePath;

        public LoggingOptions()
        {

            // m_skipOnChanged is held true while controls are filled by code, here during designer
            // setup, and reset afterwards.
            m_skipOnChanged = true;
            InitializeComponent();
            m_skipOnChanged = false;
        }

        public override void Init()
        {

            m_skipOnChanged = true;

            LogFacade.LogDebug("Logging options");
            List<LevelItem> loggingLevels = new List<LevelItem>();
            loggingLevels.Add(new LevelItem(LoggingLevel.None));
            loggingLevels.Add(new LevelItem(LoggingLevel.Errors));
            loggingLevels.Add(new LevelItem(LoggingLevel.Information));
            // Detail is offered only when it is already the saved level, so it cannot be picked
            // from this combo otherwise.
            if (ProductSettings.Instance.LoggingOptions.Level == LoggingLevel.Detail)
                loggingLevels.Add(new LevelItem(LoggingLevel.Detail));

            cbLoggingLevel.DataSource = loggingLevels;
            // Selection uses IsCompatibleWith, so a saved Warning or Critical level selects the
            // Errors item. If no item is compatible, Find returns null.
            cbLoggingLevel.SelectedItem = loggingLevels.Find(new LevelItem(ProductSettings.Instance.LoggingOptions.Level).IsCompatibleWith);
            txtLogFilePath.Text = ProductSettings.Instance.LoggingOptions.LogFile;

            m_skipOnChanged = false;
        }

        public override bool IsValid
        {
            get
            {
                // An empty or whitespace-only path fails only while the box is enabled. A failure
                // records the message and the control for the caller; otherwise m_isValid stays
                // true.
                m_isValid = true;

                if (!txtLogFilePath.Enabled)
                    return true;

                if (!string.IsNullOrEmpty(txtLogFilePath.Text.Trim()))
                    return true;

                m_isValid = false;
                m_errorMessage = Resources.strLogFileIsNotSpecified;
                m_invalidControl = txtLogFilePath;
                return m_isValid;
            }
        }

        public override bool Apply()
        {
            // Settings are updated before AppLogger is reconfigured and before SettingsSave runs,
            // so the saved file and the running logger receive the same values.
            ProductSettings.Instance.LoggingOptions.Level = ((LevelItem)cbLoggingLevel.SelectedItem).Level;
            ProductSettings.Instance.LoggingOptions.LogFile = txtLogFilePath.Text;
            AppLogger.SetLogFilePath(ProductSettings.Instance.LoggingOptions.LogFile);
            AppLogger.SetLoggingLevel(ProductSettings.Instance.LoggingOptions.Level);

            ProductSettings.SettingsSave();

            m_isChanged = false;
            return base.Apply();
        }

        public void SetViewLogLinkVisible(bool visible)
        {
            llLogFile.Visible = visible;
        }

        private void cbLoggingLevel_SelectedValueChanged(object sender, EventArgs e)
        {
            // With no ValueMember set, SelectedValue is the LevelItem itself.
            bool loggingEnabled = ((LevelItem)cbLoggingLevel.SelectedValue).Level != LoggingLevel.None;
            txtLogFilePath.Enabled = loggingEnabled;
            m_buttonSelectLogFilePath.Enabled = loggingEnabled;
            OnChanged();
        }


        private void OnSelectLogFilePath(object sender, EventArgs e)
        {
            // The dialog opens at the current text. The text changes only on OK, which raises
            // TextChanged and so OnChanged.
            m_folderBrowserDialogLogFilePath.SelectedPath = txtLogFilePath.Text;
            if (m_folderBrowserDialogLogFilePath.ShowDialog(this) == DialogResult.OK)
            {
                txtLogFilePath.Text = m_folderBrowserDialogLogFilePath.SelectedPath;
            }
        }

        private void OnLlLogFileLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the diagnostic dialog modally with its own link to the log hidden, and
            // disposes it when closed.
            using (var diagnostic = new Diagnostic { ShowLinkToLog = false })
                diagnostic.ShowDialog(this);
        }

        private void txtLogFilePath_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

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
            ComponentResourceManager resourceManager = new ComponentResourceManager(typeof(LoggingOptions));
            m_buttonSelectLogFilePath = new Button();
            llLogFile = new LinkLabel();
            lblLogFilePath = new Label();
            txtLogFilePath = new TextBox();
            cbLoggingLevel = new ComboBox();
            lblLoggingLevel = new Label();
            m_folderBrowserDialogLogFilePath = new FolderBrowserDialog();
            ((ISupportInitialize)pictureBox).BeginInit();
            panel.SuspendLayout();
            topPanel.SuspendLayout();
            SuspendLayout();
            resourceManager.ApplyResources(lblDescription, "lblDescription");
            resourceManager.ApplyResources(line, "line");
            panel.Controls.Add(lblLoggingLevel);
            panel.Controls.Add(cbLoggingLevel);
            panel.Controls.Add(txtLogFilePath);
            panel.Controls.Add(lblLogFilePath);
            panel.Controls.Add(llLogFile);
            panel.Controls.Add(m_buttonSelectLogFilePath);
            resourceManager.ApplyResources(panel, "panel");
            resourceManager.ApplyResources(topPanel, "topPanel");
            resourceManager.ApplyResources(m_buttonSelectLogFilePath, "m_buttonSelectLogFilePath");
            m_buttonSelectLogFilePath.Name = "m_buttonSelectLogFilePath";
            m_buttonSelectLogFilePath.UseVisualStyleBackColor = true;
            m_buttonSelectLogFilePath.Click += new EventHandler(OnSelectLogFilePath);
            resourceManager.ApplyResources(llLogFile, "llLogFile");
            llLogFile.Name = "llLogFile";
            llLogFile.TabStop = true;
            llLogFile.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLlLogFileLinkClicked);
            resourceManager.ApplyResources(lblLogFilePath, "lblLogFilePath");
            lblLogFilePath.Name = "lblLogFilePath";
            resourceManager.ApplyResources(txtLogFilePath, "txtLogFilePath");
            txtLogFilePath.Name = "txtLogFilePath";
            txtLogFilePath.TextChanged += new EventHandler(txtLogFilePath_TextChanged);
            resourceManager.ApplyResources(cbLoggingLevel, "cbLoggingLevel");
            cbLoggingLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLoggingLevel.FormattingEnabled = true;
            cbLoggingLevel.Name = "cbLoggingLevel";
            cbLoggingLevel.SelectedValueChanged += new EventHandler(cbLoggingLevel_SelectedValueChanged);
            resourceManager.ApplyResources(lblLoggingLevel, "lblLoggingLevel");
            lblLoggingLevel.Name = "lblLoggingLevel";
            resourceManager.ApplyResources(m_folderBrowserDialogLogFilePath, "m_folderBrowserDialogLogFilePath");
            Name = "LoggingOptions";
            resourceManager.ApplyResources(this, "$this");
            ((ISupportInitialize)pictureBox).EndInit();
            panel.ResumeLayout(false);
            panel.PerformLayout();
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Combo entry that pairs a level with its display text; ToString returns that text, so the
        /// combo shows it.
        /// </summary>
        public class LevelItem
        {
            private readonly LoggingLevel m_loggingLevel;
            private readonly string m_loggingLevelString;

            public LoggingLevel Level
            {
                get { return m_loggingLevel; }
            }

            public LevelItem(LoggingLevel level)
            {
                m_loggingLevelString = UiHelpers.GetLoggingLevelText(level);
                m_loggingLevel = level;
            }

            /// <summary>
            /// True for equal levels, or when both levels are among Critical, Warning and Errors.
            /// For example, Critical with Errors gives true, while Errors with Information gives
            /// false.
            /// </summary>
            public bool IsCompatibleWith(LevelItem levelItem)
            {
                if (Level == levelItem.Level)
                    return true;

                if (Level == LoggingLevel.Critical ||
                    Level == LoggingLevel.Warning ||
                    Level == LoggingLevel.Errors)
                    if (levelItem.Level == LoggingLevel.Critical ||
                        levelItem.Level == LoggingLevel.Warning ||
                        levelItem.Level == LoggingLevel.Errors)
                        return true;
                return false;
            }

            public override string ToString()
            {
                return m_loggingLevelString;
            }

        }
    }
}
