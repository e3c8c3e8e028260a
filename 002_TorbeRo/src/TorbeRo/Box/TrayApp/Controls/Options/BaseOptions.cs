/*
 * InitCompleted logs any error passed from InitDoWork, calls Init and marks the page initialized.
 * OnChanged sets the changed flag and raises Changed unless m_skipOnChanged is set; Apply and
 * Cancel both clear that flag. Subclasses fill m_errorMessage and m_invalidControl when a check
 * fails, and SetFocusToInvalidControl reports them.
 */
namespace TorbeRo.Box.TrayApp.Controls.Options
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Common base of every options page: a top panel with picture, description and line, and a
    /// panel below it that holds the page's own controls. The page keeps its edits in its
    /// controls until the dialog calls Apply.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BaseOptions : UserControl, IOptionsPage
    {
        /// <summary>
        /// While true, OnChanged neither sets m_isChanged nor raises Changed, so controls can be
        /// filled without marking the page changed.
        /// </summary>
        protected bool m_skipOnChanged;
        protected bool m_isChanged;
        /// <summary>
        /// Starts true; the base IsValid does not read it and returns true.
        /// </summary>
        protected bool m_isValid = true;
        protected bool m_isInit;
        protected string m_errorMessage;
        protected Control m_invalidControl;
        /// <summary>
        /// Only read through IsRestartService; the base class never sets it.
        /// </summary>
        protected bool m_isRestartService;
        private bool m_isTopPanelVisible = true;

        protected PictureBox pictureBox;
        protected Label lblDescription;
        protected Label line;
        protected Panel panel;
        protected Panel topPanel;

        public event EventHandler Changed;

        public BaseOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden from the property grid and never written into the designer code of forms that
        /// host the page.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsValid
        {
            get { return true; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsInit
        {
            get { return m_isInit; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsChanged
        {
            get { return m_isChanged; }
        }

        [Browsable(false)]
        public string ErrorMessage
        {
            get { return m_errorMessage; }
        }

        [Browsable(false)]
        public virtual bool IsSaveInBackground
        {
            get { return false; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabPage TabPage { get; set; }

        [Browsable(false)]
        public bool IsRestartService
        {
            get { return m_isRestartService; }
        }

        [DefaultValue(true)]
        public bool IsTopPanelVisible
        {
            get { return m_isTopPanelVisible; }
            // The field keeps the set value because topPanel.Visible reads false while the page
            // itself is not shown, even after being set to true.
            set { m_isTopPanelVisible = topPanel.Visible = value; }
        }

        public virtual void Init()
        {
            m_isInit = true;
        }

        public virtual bool Apply()
        {
            m_isChanged = false;
            return true;
        }

        /// <summary>
        /// Edits live only in the controls, so dropping them is enough; the next Init reloads the
        /// stored values.
        /// </summary>
        public virtual void Cancel()
        {
            m_isChanged = false;
        }

        /// <summary>
        /// Runs on a worker thread; pages that load nothing slow leave it empty.
        /// </summary>
        public virtual void InitDoWork(object sender, DoWorkEventArgs args)
        {
        }

        /// <summary>
        /// Runs on the UI thread once InitDoWork is done and loads the controls.
        /// </summary>
        public virtual void InitCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            if (args != null && args.Error != null)
            {
                LogFacade.LogError("Options page initialization error.", args.Error);
            }
            // m_isInit is set again after Init, so the page counts as initialized even when an
            // override of Init skips the base call.
            Init();
            m_isInit = true;
        }

        /// <summary>
        /// Shows the message of the last failed check and focuses the control it names.
        /// </summary>
        public virtual void SetFocusToInvalidControl()
        {
            // FindForm returns null while the page sits on no form; the message box then has no
            // owner and an empty caption.
            Form form = FindForm();
            if (!string.IsNullOrEmpty(m_errorMessage))
            {
                MessageBox.Show(form, m_errorMessage, form != null ? form.Text : string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // CanFocus is false for a hidden or disabled control, and Focus is then skipped.
            if (m_invalidControl != null && m_invalidControl.CanFocus)
            {
                m_invalidControl.Focus();
            }
        }

        protected virtual void OnChanged()
        {
            if (m_skipOnChanged) return;
            m_isChanged = true;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// panel is added before topPanel, and Windows Forms docks the control added last first, so
        /// topPanel takes the top 52 pixels and the filling panel gets the other 348 of the 400.
        /// </summary>
        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.pictureBox = new PictureBox();
            this.lblDescription = new Label();
            this.line = new Label();
            this.panel = new Panel();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.lblDescription);
            this.topPanel.Controls.Add(this.pictureBox);
            this.topPanel.Controls.Add(this.line);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(460, 52);
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new Point(8, 8);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(32, 32);
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox.TabStop = false;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDescription.Location = new Point(48, 8);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(404, 36);
            this.lblDescription.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // line
            // 
            this.line.BorderStyle = BorderStyle.Fixed3D;
            this.line.Dock = DockStyle.Bottom;
            this.line.Location = new Point(0, 50);
            this.line.Name = "line";
            this.line.Size = new Size(460, 2);
            // 
            // panel
            // 
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 52);
            this.panel.Name = "panel";
            this.panel.Size = new Size(460, 348);
            // 
            // BaseOptions
            // 
            this.Controls.Add(this.panel);
            this.Controls.Add(this.topPanel);
            this.Name = "BaseOptions";
            this.Size = new Size(460, 400);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
