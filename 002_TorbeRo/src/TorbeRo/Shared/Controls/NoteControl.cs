using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace TorbeRo.Shared.Controls
{
	[Obfuscation]
	public partial class NoteControl : UserControl
	{
		public string BoldLabelText
		{
			get { return lblNote.Text; }
			set
			{
				// Null or empty is ignored, so the caption can't be cleared through this property.
				if (String.IsNullOrEmpty(value))
				{
					return;
				}

				lblNote.Text = value;
			}
		}

		string m_text = String.Empty;

		public NoteControl()
		{
			InitializeComponent();
			TabStop = false;
		}

		[DefaultValue("")]
		[Localizable(true)]
		public string NoteText
		{
			get { return m_text; }
			set
			{
				m_text = value;
				// set indent
				string indent = "    ";

				int curWidth = 0;
				// Pads with spaces until the padding is at least as wide as the bold caption, so
				// the note text starts after it on the first line. The spaces are measured between
				// two marks, since some renderers give a run of spaces alone a fixed width.
				while (curWidth < this.lblNote.Width)
				{
					indent += " ";
					curWidth = TextRenderer.MeasureText("." + indent + ".", lblNoteText.Font).Width - TextRenderer.MeasureText("..", lblNoteText.Font).Width;
				}

				indent += "  ";
				lblNoteText.Text = indent + m_text;
			}
		}
	}
}
