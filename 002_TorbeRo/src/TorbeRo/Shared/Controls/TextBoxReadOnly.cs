using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// Read-only rich text box whose appended links raise LinkClicked with the link text.
    /// </summary>
    public class TextBoxReadOnly : RichTextBox
    {
        private readonly List<KeyValuePair<int, string>> m_links = new List<KeyValuePair<int, string>>();

        public TextBoxReadOnly()
        {
            ReadOnly = true;
            DetectUrls = false;
            BackColor = SystemColors.Window;
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                // New text drops the links of the old one.
                m_links.Clear();
                base.Text = value;
            }
        }

        /// <summary>
        /// Appends text shown as a link at the end of the box.
        /// </summary>
        public void AppendLink(string text)
        {
            m_links.Add(new KeyValuePair<int, string>(TextLength, text));
            AppendText(text);
            FormatLinks();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            FormatLinks();
        }

        /// <summary>
        /// Colours the links; Mono keeps no formatting applied before the handle exists.
        /// </summary>
        private void FormatLinks()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            foreach (var link in m_links)
            {
                Select(link.Key, link.Value.Length);
                SelectionColor = Color.Blue;
                SelectionFont = new Font(Font, FontStyle.Underline);
            }
            Select(0, 0);
        }

        private string LinkAt(Point point)
        {
            int index = GetCharIndexFromPosition(point);
            foreach (var link in m_links)
            {
                if (index >= link.Key && index < link.Key + link.Value.Length)
                {
                    return link.Value;
                }
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Cursor = LinkAt(e.Location) != null ? Cursors.Hand : Cursors.IBeam;
            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            string link = LinkAt(e.Location);
            if (link != null)
            {
                OnLinkClicked(new LinkClickedEventArgs(link));
            }
        }
    }
}
