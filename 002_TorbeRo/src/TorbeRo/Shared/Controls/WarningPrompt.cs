/*
 * User control that docks an image on the left and a LinkLabel over the rest, and exposes the
 * label's text, a link range and the image as its own properties. The range is kept in a field and
 * clamped to the current text whenever either one changes, so the two can be set in either order.
 * Link clicks on the label are passed on as this control's LinkClicked event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// A warning box: an icon on the left and a text in which one part can be a link.
    /// </summary>
    public class WarningPrompt : UserControl
    {
        private PictureBox pictureBox;
        private LinkLabel lblWarning;
        private LinkArea m_linkArea = new LinkArea(0, 0);

        public event LinkLabelLinkClickedEventHandler LinkClicked;

        public WarningPrompt()
        {
            InitializeComponent();
        }

        [Localizable(true)]
        public string WarningText
        {
            get { return lblWarning.Text; }
            set
            {
                lblWarning.Text = value;
                // The link part is applied after the text, so it may be set before the text is.
                ApplyLinkArea();
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the range can only be
        /// set in code.
        /// </summary>
        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public LinkArea WarningLinkArea
        {
            get { return m_linkArea; }
            set
            {
                m_linkArea = value;
                ApplyLinkArea();
            }
        }

        public Image Image
        {
            get { return pictureBox.Image; }
            set { pictureBox.Image = value; }
        }

        private void ApplyLinkArea()
        {
            // The stored range stays unclamped and only the label gets the clamped copy, so a
            // later, longer text gets the full range back: (10, 20) on a 15-character text gives
            // (10, 5), and (30, 5) gives (15, 0).
            int length = lblWarning.Text.Length;
            int start = Math.Min(m_linkArea.Start, length);
            lblWarning.LinkArea = new LinkArea(start, Math.Min(m_linkArea.Length, length - start));
        }

        private void lblWarning_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (LinkClicked != null)
            {
                LinkClicked(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.lblWarning = new LinkLabel();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Dock = DockStyle.Left;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(44, 50);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabStop = false;
            // 
            // lblWarning
            // 
            this.lblWarning.Dock = DockStyle.Fill;
            this.lblWarning.LinkArea = this.m_linkArea;
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblWarning_LinkClicked);
            // 
            // WarningPrompt
            // 
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.pictureBox);
            this.Name = "WarningPrompt";
            this.Padding = new Padding(0, 6, 3, 3);
            this.Size = new Size(400, 50);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
