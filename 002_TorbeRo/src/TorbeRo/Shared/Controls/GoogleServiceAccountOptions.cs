using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Linq;

namespace TorbeRo.Shared.Controls
{
	[Obfuscation]
	public partial class GoogleServiceAccountOptions : UserControl
	{
			private byte[] m_privateKey;

		
		public event EventHandler Changed;

		#region Properties
		[Localizable(true)]
		public int TextBoxLocation
		{
			get
			{
				return txtServiceAccountEMail.Location.X;
			}
			set
			{
				// A positive diff moves the text box right; shrinking it by the same amount keeps
				// its right edge fixed, e.g. 120 to 150 trims 30 pixels.
				int diff = value - txtServiceAccountEMail.Location.X;

				txtServiceAccountEMail.Location = new Point(value, txtServiceAccountEMail.Location.Y);
				txtServiceAccountEMail.Width -= diff;

				lblPrivateKeyNotSpecified.Location = new Point(value, lblPrivateKeyNotSpecified.Location.Y);
				lblPrivateKeySpecified.Location = new Point(value, lblPrivateKeySpecified.Location.Y);

				// The import button shifts by the same diff, so it no longer keeps its place
				// beside the text box's fixed right edge.
				btnImport.Location = new Point(btnImport.Location.X + diff, btnImport.Location.Y);
			}
		}

		/// <summary>
		/// Gets or sets private key for
		/// Google Service Account.
		/// </summary>
		/// <value>
		/// The private key.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public byte[] PrivateKey
		{
			get { return m_privateKey; }
			set
			{
				// Setting the key raises no Changed event; only an import from the file dialog or
				// an edit of the text does.
				m_privateKey = value;
				UpdateKeyLabel();
			}
		}

		/// <summary>
		/// Gets or sets Google Serivce Account email address.
		/// </summary>
		/// <value>
		/// The service account email.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public string ServiceAccountEmail
		{
			// Trims on read only; the text box keeps any spaces the user typed.
			get { return txtServiceAccountEMail.Text.Trim(); }
			set { txtServiceAccountEMail.Text = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether [raw mode]. Changed
		/// events are suppressed in raw mode.
		/// </summary>
		/// <value>
		///   <c>true</c> if [raw mode]; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public bool RawMode { get; set; }

		/// <summary>
		/// Gets a value indicating whether both the email and the private key are specified.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public bool IsValid
		{
			get
			{
				// Whitespace alone does not count as an email; any non-null key counts, even an
				// empty array.
				return (txtServiceAccountEMail.Text.Trim().Length > 0 &&
					this.PrivateKey != null);
			}
		}
		#endregion

		public GoogleServiceAccountOptions()
		{
			InitializeComponent();
		}

		void UpdateKeyLabel()
		{
			if (PrivateKey == null)
			{
				lblPrivateKeySpecified.Visible = false;
				lblPrivateKeyNotSpecified.Visible = true;
				// The bold font is set on the hidden "specified" label, so it shows bold once a
				// key arrives.
				lblPrivateKeySpecified.Font = new Font(
					this.lblPrivateKeySpecified.Font,
					FontStyle.Bold);
			}
			else
			{
				lblPrivateKeySpecified.Visible = true;
				lblPrivateKeyNotSpecified.Visible = false;
			}
		}

		void btnImport_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				if (openFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				using (FileStream fs = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader br = new BinaryReader(fs))
					{
						// Reads the whole file as the key; a file over 2 GB overflows the int
						// cast.
						this.PrivateKey = br.ReadBytes((int)fs.Length);
						// Raised even when RawMode is set; OnChanged then returns without raising
						// Changed.
						OnChanged();
					}
				}
			}
		}

		private void txtServiceAccount_TextChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		protected void OnChanged()
		{
			if (RawMode)
			{
				return;
			}

			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}
	}
}
