/*
 * Lets the user choose between unlimited bandwidth and a maximum speed typed or picked in a combo
 * box, with up to three description labels above, one of which can be bold. Text and enable
 * changes of the combo box raise Changed, and the key handlers let only digits and a few editing
 * keys through. MaxSpeed reads the typed text and writes a normalized value back into the box,
 * falling back to DefaultMaxSpeed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls {
	[Obfuscation]
	public class BandwidthControl : UserControl {
		private IContainer components;
		private FlowLayoutPanel flowLayoutPanel;
		private Label label1;
		private Label label2;
		private Label label3;
		private RadioButton rdbUnlimited;
		protected Label lblKBs;
		protected ComboBox cmbMaxSpeed;
		protected RadioButton rdbMaxSpeed;
		private bool m_ignoreSymbol;
		/// <summary>
		/// -1 means no label is bold.
		/// </summary>
		private int m_boldLabel = -1;
		
		private long m_defaultMaxSpeed;
		public BandwidthControl() {
			InitializeComponent();
			// Replaces the default edit menu with an empty one, so text cannot be pasted from the
			// right-click menu past the key filter.
			cmbMaxSpeed.ContextMenuStrip = new ContextMenuStrip();
		}
		public event EventHandler Changed;

		private void OnChanged() {
			if (Changed == null) {
				return;
			}
			Changed(this, EventArgs.Empty);
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Localizable(true)]
		public string[] Description {
			get {
				return new[] {
					label1.Text,
					label2.Text,
					label3.Text
				};
			}
			set {
				// Labels beyond the array's length are left empty, and entries after the third are
				// ignored; e.g. {"a"} gives "a", "", "".
				label1.Text = label2.Text = label3.Text = string.Empty;
				if (value.Length > 0) {
					label1.Text = value[0];
				}
				if (value.Length > 1) {
					label2.Text = value[1];
				}
				if (value.Length > 2) {
					label3.Text = value[2];
				}
			}
		}

		[Localizable(true), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int BoldLabelNumber {
			get {
				return m_boldLabel;
			}
			set {
				// All three labels are reset to regular first, so at most one is bold. Values
				// other than 0, 1 or 2 leave none bold.
				label1.Font = new System.Drawing.Font(label1.Font, System.Drawing.FontStyle.Regular);
				label2.Font = new System.Drawing.Font(label2.Font, System.Drawing.FontStyle.Regular);
				label3.Font = new System.Drawing.Font(label3.Font, System.Drawing.FontStyle.Regular);

				m_boldLabel = value;
				switch (m_boldLabel) {
					case 0:
						label1.Font = new System.Drawing.Font(label1.Font, System.Drawing.FontStyle.Bold);
						break;
					case 1:
						label2.Font = new System.Drawing.Font(label2.Font, System.Drawing.FontStyle.Bold);
						break;
					case 2:
						label3.Font = new System.Drawing.Font(label3.Font, System.Drawing.FontStyle.Bold);
						break;
				}
			}
		}

		[Localizable(false)]
		public bool Unlimited {
			get { return rdbUnlimited.Checked; }
			// Both buttons are set: unchecking one radio button never checks the other.
			set { rdbMaxSpeed.Checked = !value; rdbUnlimited.Checked = value; }
		}

		[Localizable(false)]
		public long MaxSpeed {
			get {
				long maxSpeed;
				bool result = long.TryParse(cmbMaxSpeed.Text, out maxSpeed);
				// Reading has side effects: the normalized value is written back, which raises
				// TextChanged and so Changed. For example, "0" or "-5" becomes 1, and "abc"
				// becomes DefaultMaxSpeed.
				if (result) {
					if (maxSpeed <= 0) {
						maxSpeed = 1;
						cmbMaxSpeed.Text = maxSpeed.ToString();
					}
					return maxSpeed;
				}

				cmbMaxSpeed.Text = m_defaultMaxSpeed.ToString();
				return m_defaultMaxSpeed;
			}
			set {
				// The text is set while the item list is empty, then the items are added back in
				// their original order.
				var items = new object[cmbMaxSpeed.Items.Count];
				cmbMaxSpeed.Items.CopyTo(items, 0);
				cmbMaxSpeed.Items.Clear();
				cmbMaxSpeed.Text = value.ToString();
				foreach (var i in items) {
					cmbMaxSpeed.Items.Add(i);
				}
			}
		}

		[Localizable(false)]
		public long DefaultMaxSpeed {
			get { return m_defaultMaxSpeed; }
			set {
				m_defaultMaxSpeed = value;
				// Setting the default also overwrites whatever speed is currently shown.
				cmbMaxSpeed.Text = value.ToString();
			}
		}

		private void rdbMaxSpeed_CheckedChanged(object sender, EventArgs e) {
			// Toggling Enabled fires EnabledChanged, so switching between the radio buttons raises
			// Changed.
			cmbMaxSpeed.Enabled = rdbMaxSpeed.Checked;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandwidthControl));
			this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblKBs = new System.Windows.Forms.Label();
			this.cmbMaxSpeed = new System.Windows.Forms.ComboBox();
			this.rdbMaxSpeed = new System.Windows.Forms.RadioButton();
			this.rdbUnlimited = new System.Windows.Forms.RadioButton();
			this.flowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel
			// 
			this.flowLayoutPanel.Controls.Add(this.label1);
			this.flowLayoutPanel.Controls.Add(this.label2);
			this.flowLayoutPanel.Controls.Add(this.label3);
			resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.TabStop = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// lblKBs
			// 
			resources.ApplyResources(this.lblKBs, "lblKBs");
			this.lblKBs.Name = "lblKBs";
			// 
			// cmbMaxSpeed
			// 
			resources.ApplyResources(this.cmbMaxSpeed, "cmbMaxSpeed");
			this.cmbMaxSpeed.Items.AddRange(new object[] {
            resources.GetString("cmbMaxSpeed.Items"),
            resources.GetString("cmbMaxSpeed.Items1"),
            resources.GetString("cmbMaxSpeed.Items2"),
            resources.GetString("cmbMaxSpeed.Items3"),
            resources.GetString("cmbMaxSpeed.Items4"),
            resources.GetString("cmbMaxSpeed.Items5"),
            resources.GetString("cmbMaxSpeed.Items6"),
            resources.GetString("cmbMaxSpeed.Items7"),
            resources.GetString("cmbMaxSpeed.Items8"),
            resources.GetString("cmbMaxSpeed.Items9"),
            resources.GetString("cmbMaxSpeed.Items10"),
            resources.GetString("cmbMaxSpeed.Items11"),
            resources.GetString("cmbMaxSpeed.Items12"),
            resources.GetString("cmbMaxSpeed.Items13")});
			this.cmbMaxSpeed.Name = "cmbMaxSpeed";
			this.cmbMaxSpeed.EnabledChanged += new System.EventHandler(this.bandwidth_Changed);
			this.cmbMaxSpeed.TextChanged += new System.EventHandler(this.bandwidth_Changed);
			this.cmbMaxSpeed.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbMaxSpeed_KeyDown);
			this.cmbMaxSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbMaxSpeed_KeyPress);
			// 
			// rdbMaxSpeed
			// 
			resources.ApplyResources(this.rdbMaxSpeed, "rdbMaxSpeed");
			this.rdbMaxSpeed.Name = "rdbMaxSpeed";
			this.rdbMaxSpeed.UseVisualStyleBackColor = true;
			this.rdbMaxSpeed.CheckedChanged += new System.EventHandler(this.rdbMaxSpeed_CheckedChanged);
			// 
			// rdbUnlimited
			// 
			resources.ApplyResources(this.rdbUnlimited, "rdbUnlimited");
			this.rdbUnlimited.Checked = true;
			this.rdbUnlimited.Name = "rdbUnlimited";
			this.rdbUnlimited.TabStop = true;
			this.rdbUnlimited.UseVisualStyleBackColor = true;
			// 
			// BandwidthControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.lblKBs);
			this.Controls.Add(this.cmbMaxSpeed);
			this.Controls.Add(this.rdbMaxSpeed);
			this.Controls.Add(this.rdbUnlimited);
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = "BandwidthControl";
			resources.ApplyResources(this, "$this");
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private void cmbMaxSpeed_KeyDown(object sender, KeyEventArgs e) {
			// KeyDown decides whether the character of the following KeyPress is swallowed. Only
			// unshifted digits, Backspace, Delete, Escape and Enter pass; Shift+digit, letters and
			// symbols are blocked.
			m_ignoreSymbol = true;
			if ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 && !e.Shift) ||
				(e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9 && !e.Shift) ||
				(e.KeyCode == Keys.Back) ||
				(e.KeyCode == Keys.Delete) ||
				(e.KeyCode == Keys.Escape) ||
				(e.KeyCode == Keys.Enter)) {
				m_ignoreSymbol = false;
			}
		}

		private void cmbMaxSpeed_KeyPress(object sender, KeyPressEventArgs e) {
			if (m_ignoreSymbol) {
				e.Handled = true;
			}
		}

		private void bandwidth_Changed(object sender, EventArgs e) {
			OnChanged();
		}
	}
}
