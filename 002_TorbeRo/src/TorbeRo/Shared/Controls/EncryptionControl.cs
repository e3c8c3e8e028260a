/*
 * A user control that gathers encryption settings: whether encryption is on, an algorithm and key
 * size picked from caller-supplied levels, a password typed twice, and a file-name flag. The
 * requested algorithm and key size are kept in fields and matched against the combo box items by
 * SelectLevel, so they can be set before or after SetEncriptionLevels. Each input change goes
 * through control_Changed, which updates which controls are enabled and raises Changed.
 * GetInvalidState holds the validation rule that IsValid relies on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Base.Encryption;
using TorbeRo.Box.TrayApp.Properties;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// Encryption on/off, the algorithm chosen from a list of levels, and the password entered
    /// twice.
    /// </summary>
    public class EncryptionControl : UserControl
    {
        /// <summary>
        /// One entry of the algorithm list; ToString supplies the combo box text, which is the
        /// algorithm name followed by, for a KeySize of 256, "256-bit".
        /// </summary>
        public class EncryptionLevel
        {
            public EncryptionLevel(EncryptionAlgorithm algorithm, int keySize)
            {
                Algorithm = algorithm;
                KeySize = keySize;
            }

            public EncryptionAlgorithm Algorithm { get; private set; }

            public int KeySize { get; private set; }

            public override string ToString()
            {
                return string.Format("{0} {1}-bit", Algorithm, KeySize);
            }
        }

        private CheckBox chkUseEncryption;
        private Label lblAlgorithm;
        private ComboBox cmbAlgorithm;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblConfirmPassword;
        private TextBox txtConfirmPassword;
        private CheckBox chkFileNameEncryption;
        /// <summary>
        /// The last requested algorithm and key size; the getters return these while nothing is
        /// selected, and SelectLevel looks for an item matching both.
        /// </summary>
        private EncryptionAlgorithm m_algorithm;
        private int m_keySize;
        private bool m_disableEncryptionAlgorithm;

        public event EventHandler Changed;

        public EncryptionControl()
        {
            InitializeComponent();
            // Run once so the dependent controls start disabled, matching the use-encryption box,
            // which is unchecked by default.
            EnableControls();
        }

        [DefaultValue(false)]
        public bool AllowEmptyPasswords { get; set; }

        [DefaultValue(false)]
        public bool ReturnNullPasswordWhenEcryptionIsOff { get; set; }

        [DefaultValue(false)]
        public bool DisableEncryptionAlgorithm
        {
            get { return m_disableEncryptionAlgorithm; }
            set
            {
                m_disableEncryptionAlgorithm = value;
                // Enabling is recomputed at once because changing only this flag fires no input
                // event.
                EnableControls();
            }
        }

        public bool ShowEncryptionAlgorithm
        {
            get { return cmbAlgorithm.Visible; }
            // Hiding the combo box keeps its selection, so EncryptionAlgorithm and
            // EncryptionKeySize still report it.
            set { lblAlgorithm.Visible = cmbAlgorithm.Visible = value; }
        }

        public bool ShowFileNameEncryption
        {
            get { return chkFileNameEncryption.Visible; }
            set { chkFileNameEncryption.Visible = value; }
        }

        public bool UseFileNameEncryption
        {
            get { return chkFileNameEncryption.Checked; }
            set { chkFileNameEncryption.Checked = value; }
        }

        public bool UseEncryption
        {
            get { return chkUseEncryption.Checked; }
            set { chkUseEncryption.Checked = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public EncryptionAlgorithm EncryptionAlgorithm
        {
            get
            {
                var level = cmbAlgorithm.SelectedItem as EncryptionLevel;
                // Falls back to the stored value when the list is empty or nothing is selected.
                return level != null ? level.Algorithm : m_algorithm;
            }
            set
            {
                m_algorithm = value;
                // Setting the algorithm alone may match no level until the key size is set as
                // well; a failed match keeps the current selection.
                SelectLevel();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int EncryptionKeySize
        {
            get
            {
                var level = cmbAlgorithm.SelectedItem as EncryptionLevel;
                return level != null ? level.KeySize : m_keySize;
            }
            set
            {
                m_keySize = value;
                SelectLevel();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string Password
        {
            get
            {
                // With this flag off, the typed text is returned even while encryption is
                // unchecked.
                if (ReturnNullPasswordWhenEcryptionIsOff && !UseEncryption)
                {
                    return null;
                }
                return txtPassword.Text;
            }
            set
            {
                // Null becomes an empty string, and both boxes receive the same value so that a
                // password set in code passes the match check.
                txtPassword.Text = txtConfirmPassword.Text = value ?? string.Empty;
            }
        }

        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                string message;
                Control control;
                GetInvalidState(out message, out control);
                // Only the message is tested, since GetInvalidState sets both outputs or neither.
                return message == null;
            }
        }

        /// <summary>
        /// Gives the error text and the control to focus, or two nulls when the input is valid.
        /// </summary>
        public void GetInvalidState(out string errorMessage, out Control invalidControl)
        {
            errorMessage = null;
            invalidControl = null;
            // With encryption off the input always counts as valid, whatever the password boxes
            // hold.
            if (!UseEncryption)
            {
                return;
            }
            // The empty check comes first, so two empty boxes report emptiness rather than a
            // mismatch; with AllowEmptyPasswords set, two empty boxes pass.
            if (!AllowEmptyPasswords && txtPassword.Text.Length == 0)
            {
                errorMessage = Resources.strPasswordCannotBeEmpty;
                invalidControl = txtPassword;
            }
            else if (txtPassword.Text != txtConfirmPassword.Text)
            {
                errorMessage = Resources.strInvalidEncryptionKey;
                invalidControl = txtConfirmPassword;
            }
        }

        public void SetEncriptionLevels(List<EncryptionLevel> levels)
        {
            cmbAlgorithm.Items.Clear();
            // Clearing drops the selection, and SelectLevel then reselects from the stored values
            // or falls back to the first entry.
            cmbAlgorithm.Items.AddRange(levels.ToArray());
            SelectLevel();
        }

        private void SelectLevel()
        {
            // The cast relies on every item being an EncryptionLevel, which holds because items
            // are added only in SetEncriptionLevels.
            foreach (EncryptionLevel level in cmbAlgorithm.Items)
            {
                // If duplicate levels exist, the first one matching both algorithm and key size
                // wins.
                if (level.Algorithm.Equals(m_algorithm) && level.KeySize == m_keySize)
                {
                    cmbAlgorithm.SelectedItem = level;
                    return;
                }
            }
            // A value not among the levels leaves the current choice, or the first level.
            if (cmbAlgorithm.SelectedIndex < 0 && cmbAlgorithm.Items.Count > 0)
            {
                cmbAlgorithm.SelectedIndex = 0;
            }
        }

        private void EnableControls()
        {
            bool on = chkUseEncryption.Checked;
            // The algorithm box needs encryption on and the disable flag off, while the other
            // inputs follow the check box alone.
            cmbAlgorithm.Enabled = on && !m_disableEncryptionAlgorithm;
            txtPassword.Enabled = txtConfirmPassword.Enabled = chkFileNameEncryption.Enabled = on;
        }

        /// <summary>
        /// Wired to both check boxes, the combo box and both password boxes, so Changed fires on
        /// every keystroke, on each text box set by Password, and on selection changes made by
        /// SelectLevel.
        /// </summary>
        private void control_Changed(object sender, EventArgs e)
        {
            EnableControls();
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.chkUseEncryption = new CheckBox();
            this.lblAlgorithm = new Label();
            this.cmbAlgorithm = new ComboBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblConfirmPassword = new Label();
            this.txtConfirmPassword = new TextBox();
            this.chkFileNameEncryption = new CheckBox();
            this.SuspendLayout();
            // 
            // chkUseEncryption
            // 
            this.chkUseEncryption.AutoSize = true;
            this.chkUseEncryption.Location = new Point(3, 3);
            this.chkUseEncryption.Name = "chkUseEncryption";
            this.chkUseEncryption.Text = "Use encryption";
            this.chkUseEncryption.CheckedChanged += new EventHandler(this.control_Changed);
            // 
            // lblAlgorithm
            // 
            this.lblAlgorithm.AutoSize = true;
            this.lblAlgorithm.Location = new Point(20, 32);
            this.lblAlgorithm.Name = "lblAlgorithm";
            this.lblAlgorithm.Text = "Algorithm:";
            // 
            // cmbAlgorithm
            // 
            this.cmbAlgorithm.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAlgorithm.Location = new Point(140, 29);
            this.cmbAlgorithm.Name = "cmbAlgorithm";
            this.cmbAlgorithm.Size = new Size(200, 21);
            this.cmbAlgorithm.SelectedIndexChanged += new EventHandler(this.control_Changed);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(20, 61);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(140, 58);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(200, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new EventHandler(this.control_Changed);
            // 
            // lblConfirmPassword
            // 
            this.lblConfirmPassword.AutoSize = true;
            this.lblConfirmPassword.Location = new Point(20, 89);
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            this.lblConfirmPassword.Text = "Confirm password:";
            // 
            // txtConfirmPassword
            // 
            this.txtConfirmPassword.Location = new Point(140, 86);
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.Size = new Size(200, 20);
            this.txtConfirmPassword.UseSystemPasswordChar = true;
            this.txtConfirmPassword.TextChanged += new EventHandler(this.control_Changed);
            // 
            // chkFileNameEncryption
            // 
            this.chkFileNameEncryption.AutoSize = true;
            this.chkFileNameEncryption.Location = new Point(20, 114);
            this.chkFileNameEncryption.Name = "chkFileNameEncryption";
            this.chkFileNameEncryption.Text = "Encrypt file names";
            this.chkFileNameEncryption.CheckedChanged += new EventHandler(this.control_Changed);
            // 
            // EncryptionControl
            // 
            this.Controls.Add(this.chkUseEncryption);
            this.Controls.Add(this.lblAlgorithm);
            this.Controls.Add(this.cmbAlgorithm);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblConfirmPassword);
            this.Controls.Add(this.txtConfirmPassword);
            this.Controls.Add(this.chkFileNameEncryption);
            this.Name = "EncryptionControl";
            this.Size = new Size(360, 138);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
