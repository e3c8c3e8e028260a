/*
 * A modal dialog that shows an error or a status: a headline label, an icon, and a collapsible
 * read-only details box. Its buttons turn into DialogResult values: the primary button gives
 * Ignore or OK depending on m_ignoreMode, and the diagnose button gives Abort. ShowExceptionDialog
 * and ShowErrorDialog build, configure and show a disposable instance. ShowErrorDialog first moves
 * onto the owner's UI thread when needed. ShowStatus ends a progress display by mapping an
 * exception, a MessageInfo or any other value to a message and picture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Shared.Controls;
using TorbeRo.Box.Engine;


namespace TorbeRo.Box.TrayApp.Dialogs
{
    public class ErrorForm : Form
    {
        #region Vars
        /// <summary>
        /// Starts false; btnClose_Click reads it before flipping it to choose the new height.
        /// </summary>
        private bool m_detailsOpen;
        private bool m_ignoreMode;
        private Exception m_exception;
        private IContainer components;
        private Label errorMessageLabel;
        private Button btnIgnore;
        private Button btnClose;
        private Button buttonDiagnose;
        private ImageList imageList;
        private static readonly string _strOpen = Resources.strDetailsOpen;
        private static readonly string _strClose = Resources.strDetailsClose;
        private TextBoxReadOnly textBoxReadOnly1;
        private PictureBox pictureBox;
        private ProgressBar progressBar;
        /// <summary>
        /// Headline used by ShowStatus for exceptions; SetDefaultMessage replaces it.
        /// </summary>
        private String strConnectionFailed = Resources.strConnectionFailedCheckCredentials;
        #endregion

        #region Properties
        /// <summary>
        /// Setter only. It shows or hides btnClose, whose click toggles the details box rather than
        /// closing the form.
        /// </summary>
        [DefaultValue(true)]
        public bool DetailsButtonVisible
        {
            set
            {
                btnClose.Visible = value;
            }
        }

        public void SetProgressVisible(bool visible)
        {
            progressBar.Visible = visible;
        }

        /// <summary>
        /// The "primary" button is btnIgnore and the "abort" button is buttonDiagnose.
        /// </summary>
        public void SetPrimaryButtonVisible(bool visible)
        {
            btnIgnore.Visible = visible;    
        }

        public void SetAbortButtonVisible(bool visible)
        {
            buttonDiagnose.Visible = visible;
        }

        public void SetAbortButtonText(string text)
        {
            buttonDiagnose.Text = text;
        }

        public void SetPrimaryButtonText(string text)
        {
            btnIgnore.Text = text;    
        }

        public bool IsIgnorable()
        {
            return m_ignoreMode;
        }

        /// <summary>
        /// Overwrites the diagnose button's visibility and the primary button's text, so call it
        /// before the individual setters if those should win.
        /// </summary>
        public void SetIgnoreMode(bool value)
        {
            m_ignoreMode = value;

            buttonDiagnose.Visible = value;
            btnIgnore.Text = value ? Resources.strIgnore : Resources.strOk;
        }

        public void SetMessageText(string text)
        {
            errorMessageLabel.Text = text;
        }

        public void SetIcon(Image image)
        {
            pictureBox.Image = image;
        }
        #endregion

        #region Constructors
        public ErrorForm()
        {
            InitializeComponent();
            Init();
        }

        public void ShowMessageAndDetails(String message, String details)
        {
            errorMessageLabel.Text = message;
            // The two line breaks separate the details from the diagnostic link appended after
            // them.
            textBoxReadOnly1.Text = details + Environment.NewLine + Environment.NewLine;
            textBoxReadOnly1.AppendLink(Resources.strViewDiagnosticInfo);
        }

        public void ShowMessageException(String message, Exception exception)
        {
            m_exception = exception;
            // Only the exception message goes into the details, with no stack trace, unlike
            // SetException.
            ShowMessageAndDetails(message, exception.Message);
        }

        public void SetException(Exception exception)
        {
            m_exception = exception;
            // The message becomes the headline and the stack trace becomes the details.
            ShowMessageAndDetails(exception.Message, exception.StackTrace);
        }

        public void SetDefaultMessage(String text)
        {
            strConnectionFailed = text;
        }

        public void CenterAbortButton()
        {
            // Keeps Y and centres on the outer Width: a 400-wide form with a 100-wide button gives
            // X = 150.
            buttonDiagnose.Location = new Point((Width - buttonDiagnose.Width) / 2, buttonDiagnose.Location.Y);
        }
        #endregion

        #region StaticAPI
        public static DialogResult ShowExceptionDialog(Exception ex)
        {
            InitModal();

            using (ErrorForm form = new ErrorForm())
            {
                // Ignore mode makes Ignore and Abort possible results alongside the dialog's
                // normal close.
                form.SetIgnoreMode(true);
                form.SetException(ex);
                return form.ShowDialog();
            }
        }

        public static DialogResult ShowErrorDialog(IWin32Window owner, string caption, Exception ex)
        {
            InitModal();

            // For a Control owner created on another thread, Invoke runs _showModal synchronously
            // on that thread. The captured dr then carries the result back; other owners are shown
            // directly.
            if (owner is Control && ((Control)owner).InvokeRequired)
            {
                DialogResult dr = DialogResult.None;
                ((Control)owner).Invoke( (MethodInvoker)delegate { dr = _showModal(owner, caption, ex); } );
                return dr;
            }
            else
            {
                return _showModal(owner, caption, ex);
            }
        }

        /// <summary>
        /// Non thread-safe
        /// </summary>
        private static DialogResult _showModal(IWin32Window owner, string caption, Exception ex)
        {
            using (ErrorForm form = new ErrorForm())
            {
                form.SetIgnoreMode(false);
                form.ShowMessageException(caption, ex);

                // With no owner the form centres on screen and gets a taskbar entry so it stays
                // reachable.
                if(owner == null)
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.ShowInTaskbar = true;
                }

                return form.ShowDialog(owner);
            }
        }

        static void InitModal()
        {
        }
        #endregion

        public void ShowStatus(object status)
        {
            progressBar.Visible = false;
            btnIgnore.Text = Resources.strClose;

            // The default failure headline is shown with the exception message as details, and the
            // details toggle is made visible.
            if (status is Exception)
            {
                ShowMessageAndDetails(strConnectionFailed, ((Exception)status).Message);
                pictureBox.Image = Resources.error32;
                btnClose.Visible = true;
                return;
            }

            if (status is MessageInfo)
            {
                MessageInfo info = (MessageInfo)status;
                errorMessageLabel.Text = info.GetMessage();
                // Error and Warning get their own pictures; every other icon, such as None or
                // Information, shows the success picture.
                switch (info.GetIcon())
                {
                    case MessageBoxIcon.Error:
                        pictureBox.Image = Resources.error32;
                        return;
                    case MessageBoxIcon.Warning:
                        pictureBox.Image = Resources.warning32;
                        return;
                    default:
                        pictureBox.Image = Resources.success32;
                        return;
                }
            }

            // Any other status, null included, is reported as a successful connection.
            errorMessageLabel.Text = Resources.strConnectionSuccess;
            pictureBox.Image = Resources.success32;
        }

        private void Init()
        {
            Text = ProductSettings.ProductName;
            Icon = global::TorbeRo.Box.TrayApp.Properties.Resources.TordaFenBox;

            textBoxReadOnly1.LinkClicked += new LinkClickedEventHandler(textBoxReadOnly1_LinkClicked);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Graphics g = CreateGraphics();
            // Scales the pixel sizes by screen DPI relative to 96; at 144 DPI the ratio is 1.5, so
            // expanding sets Height to 450.
            float dpiRatio = g.DpiY / 96;
            // The height comes from the state before the toggle: an open box collapses to 132 and
            // a closed one expands to 300. The text box then fills down to an 11-pixel bottom
            // margin.
            Height = m_detailsOpen ? (int)(132 * dpiRatio) : (int)(300 * dpiRatio);
            textBoxReadOnly1.Height = ClientSize.Height - textBoxReadOnly1.Top - (int)(11 * dpiRatio);

            m_detailsOpen = !m_detailsOpen;
            textBoxReadOnly1.Visible = m_detailsOpen;
            btnClose.Text = m_detailsOpen? _strClose: _strOpen;

            // Repaints with the same Graphics before it is disposed.
            OnPaint(new PaintEventArgs(g, ClientRectangle));
            g.Dispose();
        }

        private void buttonDiagnose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
        }

        private void btnIgnore_Click(object sender, EventArgs e)
        {
            // The primary button's result follows the mode chosen by SetIgnoreMode.
            if (m_ignoreMode)
            {
                DialogResult = DialogResult.Ignore;
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void textBoxReadOnly1_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorForm));
            this.errorMessageLabel = new System.Windows.Forms.Label();
            this.btnIgnore = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.buttonDiagnose = new System.Windows.Forms.Button();
            this.textBoxReadOnly1 = new TorbeRo.Shared.Controls.TextBoxReadOnly();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // errorMessageLabel
            // 
            resources.ApplyResources(this.errorMessageLabel, "errorMessageLabel");
            this.errorMessageLabel.Name = "errorMessageLabel";
            // 
            // btnIgnore
            // 
            resources.ApplyResources(this.btnIgnore, "btnIgnore");
            this.btnIgnore.BackColor = System.Drawing.SystemColors.Control;
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.UseVisualStyleBackColor = true;
            this.btnIgnore.Click += new System.EventHandler(this.btnIgnore_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "big process.gif");
            this.imageList.Images.SetKeyName(1, "check32.png");
            this.imageList.Images.SetKeyName(2, "warning32.png");
            this.imageList.Images.SetKeyName(3, "error32.png");
            // 
            // buttonDiagnose
            // 
            resources.ApplyResources(this.buttonDiagnose, "buttonDiagnose");
            this.buttonDiagnose.BackColor = System.Drawing.SystemColors.Control;
            this.buttonDiagnose.Name = "buttonDiagnose";
            this.buttonDiagnose.UseVisualStyleBackColor = true;
            this.buttonDiagnose.Click += new System.EventHandler(this.buttonDiagnose_Click);
            // 
            // textBoxReadOnly1
            // 
            resources.ApplyResources(this.textBoxReadOnly1, "textBoxReadOnly1");
            this.textBoxReadOnly1.Name = "textBoxReadOnly1";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Box.TrayApp.Properties.Resources.error32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // ErrorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.textBoxReadOnly1);
            this.Controls.Add(this.buttonDiagnose);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnIgnore);
            this.Controls.Add(this.errorMessageLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
