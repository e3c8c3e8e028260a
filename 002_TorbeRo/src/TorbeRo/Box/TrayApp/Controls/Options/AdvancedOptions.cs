/*
 * Provides the options page for compression and encryption, working on the values in
 * ProductSettings.Instance.CommonOptions.CoEncryption. The constructor builds the controls and
 * enables each one from its feature flag. Init subscribes to AppState events, copies stored
 * settings into the controls, then calls EnableControls, which sets which controls are enabled and
 * picks the warning prompt. Apply writes the control values back. If encryption or the password
 * would change, it asks for confirmation first, then saves and notifies AppState. Sync and
 * encryption-access events are marshalled to the UI thread and re-run EnableControls.
 * m_skipOnChanged is held true while code, rather than the user, fills the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Shared.Controls;
using TorbeRo.Base.Encryption;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;

namespace TorbeRo.Box.TrayApp.Controls.Options
{
    [Obfuscation]
    public class AdvancedOptions : BaseOptions
    {
        private System.ComponentModel.IContainer components;
        private TorbeRo.Shared.Controls.EncryptionControl encryptionControl;
        private System.Windows.Forms.CheckBox chkUseCompression;
        private TorbeRo.Shared.Controls.WarningPrompt warningPrompt;

        /// <summary>
        /// Only the encryption control is validated, and only when encryption is switched on. Each
        /// read resets m_isValid to true first.
        /// </summary>
        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override bool IsValid
        {
            get
            {
                m_isValid = true;
                
                // check encription
                if (!this.encryptionControl.UseEncryption)
                    return true;

                if (!encryptionControl.IsValid)
                {
                    m_isValid = false;
                    // On failure, the control's own error message and the offending control are
                    // copied into the shared base fields.
                    encryptionControl.GetInvalidState(out m_errorMessage, out m_invalidControl);
                    return false;
                }
                    
                return true;
            }
        }

        public override bool IsChanged
        {
            get { return base.IsChanged; }
        }

        /// <summary>
        /// Both flags must allow their feature. If either one is off, Apply saves nothing and
        /// EnableControls disables both controls together.
        /// </summary>
        public bool AllowAdvanced
        {
            get { return FeatureFlags.IsEncryptionAllowed() && FeatureFlags.IsCompressionAllowed(); }
        }

        public AdvancedOptions()
        {
            m_skipOnChanged = true;
            
            this.InitializeComponent();
            MyInitializeComponent();

            m_skipOnChanged = false;
        }

        /// <summary>
        /// Limits the selectable encryption to one level, AES with a 256-bit key. The Enabled =
        /// false set here is replaced by the encryption feature flag at the end of the method.
        /// </summary>
        private void MyInitializeComponent()
        {
            List<TorbeRo.Shared.Controls.EncryptionControl.EncryptionLevel> lstAlgoritm = new List<TorbeRo.Shared.Controls.EncryptionControl.EncryptionLevel>();
            lstAlgoritm.Add(new Shared.Controls.EncryptionControl.EncryptionLevel(EncryptionAlgorithm.AES, 256));
            encryptionControl.SetEncriptionLevels(lstAlgoritm);

            encryptionControl.Enabled = false;
            encryptionControl.Visible = true;

            this.chkUseCompression.Enabled = FeatureFlags.IsCompressionAllowed();
            encryptionControl.Enabled = FeatureFlags.IsEncryptionAllowed();
        }

        /// <summary>
        /// Shows at most one prompt, checked in priority order: features not allowed (with a
        /// storage-account variant), then an AppState trouble, then a pending encryption change or
        /// password mismatch. If none of these applies, the prompt is hidden. Each branch returns
        /// early.
        /// </summary>
        private void ShowWarnings()
        {
            if (!AllowAdvanced)
            {
                string strWarningTxt;
                if (FeatureFlags.IsStorageAccountInvalid())
                {
                    strWarningTxt = "There is no valid settings for storage account";
                }
                else
                {
                    strWarningTxt = "These features available in PRO version only";
                }
                
                SetPromptText(strWarningTxt);
                ShowWarningPrompt();
                return;
            }

            if (AppState.HasTrouble)
            {
                ShowTroublesPrompt();
                return;
            }

            if (ProductSettings.Instance.CommonOptions.CoEncryption.PasswordsHaveDifferences || ProductSettings.Instance.CommonOptions.CoEncryption.EncryptionTrigger)
            {
                string strMessage;
                // When both conditions hold, EncryptionTrigger wins. Its message embeds the
                // upper-cased on/off text for the current UseEncryption value.
                if (ProductSettings.Instance.CommonOptions.CoEncryption.EncryptionTrigger)
                {
                    strMessage = string.Format(Resources.strEncryptionChanged, UiHelpers.GetOnOffText(ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption).ToUpperInvariant());
                    
                }
                else
                {
                    strMessage = Resources.strEncryptionPasswordChanged;
                }
                
                SetPromptText(strMessage);                
                ShowWarningPrompt();
                return;
            }

            HidePrompt();    
        }

        private void EnableControls()
        {
            // Both controls share one enabled state. For example, with AllowAdvanced true but
            // PasswordsHaveDifferences true, both controls are disabled and ShowWarnings shows the
            // password message.
            chkUseCompression.Enabled = encryptionControl.Enabled = AllowAdvanced &&                                                                              
                                                                    !ProductSettings.Instance.CommonOptions.CoEncryption.PasswordsHaveDifferences && 
                                                                    !ProductSettings.Instance.CommonOptions.CoEncryption.EncryptionTrigger;

            ShowWarnings();                                                                        
         }

        
        /// <summary>
        /// Copies the stored settings into the controls. Apply also calls this to undo the user's
        /// edits when the confirmation is declined.
        /// </summary>
        private void InitControls()
        {
            chkUseCompression.Checked = ProductSettings.Instance.CommonOptions.CoEncryption.UseCompression;

            encryptionControl.UseEncryption = ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption;

            encryptionControl.EncryptionAlgorithm = ProductSettings.Instance.CommonOptions.CoEncryption.Algorithm;
            encryptionControl.EncryptionKeySize = ProductSettings.Instance.CommonOptions.CoEncryption.KeySize;
            encryptionControl.Password = ProductSettings.Instance.CommonOptions.CoEncryption.Password;
        }

        public override void Init()
        {            
            m_skipOnChanged = true;

            // These handlers are added on every call, so each extra call to Init adds another
            // subscription to each event; Dispose removes them.
            AppState.SyncCompleted += new EventHandler<EventArgs>(AppState_SyncCompleted);
            AppState.EncryptionAccessError += new EventHandler<EventArgs>(this.AppState_EncryptionAccessError);
            AppState.EncryptionAccessOk += new EventHandler<EventArgs>(this.AppState_EncryptionAccessOk);
            
            // Controls are filled before EnableControls runs, so the prompt and enabled state
            // reflect freshly loaded values.
            InitControls();
            
            EnableControls();

            m_skipOnChanged = false;
        }

        public override bool Apply()
        {
            // When advanced features are not allowed, Apply reports success without writing or
            // saving anything.
            if (!AllowAdvanced)
                return true;

            ProductSettings.Instance.CommonOptions.CoEncryption.UseCompression = chkUseCompression.Checked;

            // Confirmation is asked only when the on/off state or the password differs from the
            // stored value. Algorithm and key size are not compared. No is the default button.
            if (encryptionControl.UseEncryption != ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption ||
                ProductSettings.Instance.CommonOptions.CoEncryption.Password != encryptionControl.Password)
            {
                DialogResult result = MessageBox.Show(
                    this,
                    "Changing encryption settings will required to resync data in the storage. Do you want to change encryption settings?",                   
                    this.FindForm().Text,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);

                if (result == DialogResult.No)
                {
                    //restore control configuration
                    InitControls();
                    // Returning false leaves m_isChanged and the base Apply untouched.
                    return false;
                }
            }

            ProductSettings.Instance.CommonOptions.CoEncryption.UseEncryption = encryptionControl.UseEncryption;

            // The password is stored only while encryption is on, so turning encryption off keeps
            // the previously stored password in the settings.
            if (encryptionControl.UseEncryption)
                ProductSettings.Instance.CommonOptions.CoEncryption.Password = encryptionControl.Password;

            // Re-evaluates enabled state and prompts against the just-written values, before
            // saving and notifying AppState.
            EnableControls();
            ProductSettings.SettingsSave();

            AppState.NotifySettingsChanged(true);

            m_isChanged = false;
            return base.Apply();
        }

        #region Event Handlers

        /// <summary>
        /// Also wired to chkUseCompression.CheckedChanged, so either control marks the page as
        /// changed.
        /// </summary>
        private void encryptionControl_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void AppState_SyncCompleted(object sender, EventArgs e)
        {
            // The event may arrive off the UI thread, so the refresh is marshalled through
            // UiHelpers. All three AppState handlers run the same refresh.
            UiHelpers.InvokeOnUiThread(this, OnSyncCompleted);
        }

        private void AppState_EncryptionAccessError(object sender, EventArgs e)
        {
            UiHelpers.InvokeOnUiThread(this, OnSyncCompleted);
        }

        private void AppState_EncryptionAccessOk(object sender, EventArgs e)
        {
            UiHelpers.InvokeOnUiThread(this, OnSyncCompleted);
        }
        #endregion

        #region Promts
        private void ShowTroublesPrompt()
        {
            // Unlike ShowWarningPrompt, this sets its own text and uses the error icon.
            SetPromptText(AppState.TroubleMessage);
            warningPrompt.Image = Resources.error32_32;
            warningPrompt.Visible = true;
        }

        /// <summary>
        /// Callers set the text with SetPromptText before calling this.
        /// </summary>
        private void ShowWarningPrompt()
        {
            warningPrompt.Image = Resources.warning32;
            warningPrompt.Visible = true;
        }

        private void HidePrompt()
        {
            warningPrompt.Visible = false;
        }

        private void SetPromptText(string text)
        {
            warningPrompt.WarningText = text;
        }


        #endregion

        #region Private Methods

        private void OnSyncCompleted()
        {
            // Skips refreshes that arrive after disposal or before the window handle exists, since
            // the controls cannot be updated then.
            if (IsDisposed || !IsHandleCreated) return;
            EnableControls();
        }

        #endregion

        private void AdvancedOptions_Load(object sender, EventArgs e)
        {
            EnableControls();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops AppState's events from holding a reference to this page after it
            // is disposed.
            if (disposing)
            {
                AppState.SyncCompleted -= AppState_SyncCompleted;
                AppState.EncryptionAccessError -= AppState_EncryptionAccessError;
                AppState.EncryptionAccessOk -= AppState_EncryptionAccessOk;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer defaults: encryption is off with AES-256 preselected and empty passwords
        /// rejected. These are overwritten by MyInitializeComponent and InitControls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedOptions));
            this.encryptionControl = new TorbeRo.Shared.Controls.EncryptionControl();
            this.chkUseCompression = new System.Windows.Forms.CheckBox();
            this.warningPrompt = new TorbeRo.Shared.Controls.WarningPrompt();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.encryptionControl);
            this.panel.Controls.Add(this.warningPrompt);
            this.panel.Controls.Add(this.chkUseCompression);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // encryptionControl
            // 
            this.encryptionControl.AllowEmptyPasswords = false;
            this.encryptionControl.DisableEncryptionAlgorithm = true;
            resources.ApplyResources(this.encryptionControl, "encryptionControl");
            this.encryptionControl.EncryptionAlgorithm = EncryptionAlgorithm.AES;
            this.encryptionControl.EncryptionKeySize = 256;
            this.encryptionControl.Name = "encryptionControl";
            this.encryptionControl.Password = "";
            this.encryptionControl.ReturnNullPasswordWhenEcryptionIsOff = false;
            this.encryptionControl.ShowEncryptionAlgorithm = true;
            this.encryptionControl.ShowFileNameEncryption = false;
            this.encryptionControl.UseEncryption = false;
            this.encryptionControl.UseFileNameEncryption = false;
            this.encryptionControl.Changed += new System.EventHandler(this.encryptionControl_Changed);
            // 
            // chkUseCompression
            // 
            resources.ApplyResources(this.chkUseCompression, "chkUseCompression");
            this.chkUseCompression.Name = "chkUseCompression";
            this.chkUseCompression.UseVisualStyleBackColor = true;
            this.chkUseCompression.CheckedChanged += new System.EventHandler(this.encryptionControl_Changed);
            // 
            // warningPrompt
            // 
            this.warningPrompt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.warningPrompt, "warningPrompt");
            this.warningPrompt.Image = Resources.warning32;
            this.warningPrompt.Name = "warningPrompt";
            // 
            // AdvancedOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AdvancedOptions";
            this.Load += new System.EventHandler(this.AdvancedOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
