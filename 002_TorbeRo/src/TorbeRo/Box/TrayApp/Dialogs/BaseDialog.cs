/*
 * Two base forms for the tray app's dialogs. BaseDialog builds a fixed, centred dialog with a
 * bottom button panel whose OK and Cancel also answer Enter and Escape, and BaseBannerDialog adds
 * a banner docked at the top. A derived dialog adds its own controls after the base constructor
 * has run InitializeComponent.
 */
namespace TorbeRo.Box.TrayApp.Dialogs
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Base of the modal dialogs: a bottom panel with a line and the OK and Cancel buttons. OK
    /// carries DialogResult.OK and Cancel DialogResult.Cancel, so a derived dialog's click handler
    /// only has to do its work.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BaseDialog : Form
    {
        protected Button btnOK;
        protected Button btnCancel;
        protected Label bottomLine;
        protected Panel ButtonsPanel;

        public BaseDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.ButtonsPanel = new Panel();
            this.bottomLine = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.Controls.Add(this.btnOK);
            this.ButtonsPanel.Controls.Add(this.btnCancel);
            this.ButtonsPanel.Controls.Add(this.bottomLine);
            this.ButtonsPanel.Dock = DockStyle.Bottom;
            this.ButtonsPanel.Location = new Point(0, 356);
            this.ButtonsPanel.Name = "ButtonsPanel";
            this.ButtonsPanel.Size = new Size(484, 44);
            // 
            // bottomLine
            // 
            this.bottomLine.BorderStyle = BorderStyle.Fixed3D;
            this.bottomLine.Dock = DockStyle.Top;
            this.bottomLine.Location = new Point(0, 0);
            this.bottomLine.Name = "bottomLine";
            this.bottomLine.Size = new Size(484, 2);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(316, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 24);
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(399, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 24);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // BaseDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(484, 400);
            this.Controls.Add(this.ButtonsPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Properties.Resources.TordaFenBox;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A dialog with the product banner across its top.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BaseBannerDialog : BaseDialog
    {
        protected Panel bannerPanel;

        public BaseBannerDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.bannerPanel = new Panel();
            this.SuspendLayout();
            // 
            // bannerPanel
            // 
            this.bannerPanel.BackgroundImage = Properties.Resources.DialogTopBanner;
            this.bannerPanel.BackgroundImageLayout = ImageLayout.Stretch;
            this.bannerPanel.Dock = DockStyle.Top;
            this.bannerPanel.Location = new Point(0, 0);
            this.bannerPanel.Name = "bannerPanel";
            this.bannerPanel.Size = new Size(484, 60);
            // 
            // BaseBannerDialog
            // 
            this.Controls.Add(this.bannerPanel);
            this.Name = "BaseBannerDialog";
            this.ResumeLayout(false);
        }
    }
}
