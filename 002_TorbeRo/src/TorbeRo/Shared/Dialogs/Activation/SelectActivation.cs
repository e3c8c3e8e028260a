/*
 * Runs an activation dialog that shows one activation page at a time inside `panel`, starting with
 * the `activationType` chooser. Next either swaps in the page for the chosen kind or calls
 * DoOperation on the current page, and Back puts the chooser back. The three pages are created on
 * first use, wired to this dialog's handlers and then reused. While a page reports a running
 * operation, an overlay covers the form, keys are swallowed and closing is cancelled; completion
 * closes the dialog with OK. BaseName must be set before any page is created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TorbeRo.Base.Exceptions;
using TorbeRo.Shared.Controls.Activation;

namespace TorbeRo.Shared.Dialogs.Activation
{
	[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = true)]
	public class SelectActivation : Form
	{
		/// <summary>
		/// Only set by the BaseName setter; InitActivationControl reads its BaseName, so a page
		/// created before BaseName is set throws NullReferenceException.
		/// </summary>
		ResourceManager m_resourceManager;
		private static AppLogger m_tordaFenLogger;
		private static LicenseActivationBase m_licenseActivation;
		readonly BlockOverlay blockControl;
		/// <summary>
		/// True between a page's OperationStarted and OperationStopped; the key overrides,
		/// FormClosing and tab stops all depend on it.
		/// </summary>
		bool m_isLocked;
		
		#region Props
		
		RegisterFree m_registerFreeControl;
		RegisterFree RegisterFreeControl
		{
			get
			{
				// Built once, wired once and reused on later switches, so its handlers are never
				// attached twice.
				if (m_registerFreeControl == null)
				{
					m_registerFreeControl = new RegisterFree();
					InitActivationControl(m_registerFreeControl);
					// Only the free-registration page is hooked for caption changes after
					// creation, keeping btnNext's text in step with it.
					m_registerFreeControl.ButtonNameChanged += m_registerFreeControl_ButtonNameChanged;
				}
				return m_registerFreeControl;
			}
		}
		RequestTrial m_requestTrialControl;
		RequestTrial RequestTrialControl
		{
			get
			{
				if (m_requestTrialControl == null)
				{
					m_requestTrialControl = new RequestTrial();
					InitActivationControl(m_requestTrialControl);
				}
				return m_requestTrialControl;
			}
		}
		EnterLicense m_enterLicenseControl;
		EnterLicense EnterLicenseControl
		{
			get
			{
				if (m_enterLicenseControl == null)
				{
					m_enterLicenseControl = new EnterLicense();
					InitActivationControl(m_enterLicenseControl);
				}
				return m_enterLicenseControl;
			}
		}

		public ActivationControlBase CurrentActivationControl
		{
			// SetControl keeps exactly one child in panel, so index 0 is the page on display.
			get { return (ActivationControlBase)panel.Controls[0]; }
		}

		public event LinkLabelLinkClickedEventHandler ReportIssueLinkClicked;
		public event LinkLabelLinkClickedEventHandler ProxySettingsLinkClicked;


		/// <summary>
		/// The setter also copies the value into ActivationControlBase's static, so every hosted
		/// page shares it; the getter returns only this class's copy.
		/// </summary>
		public static AppLogger Logger
		{
			set
			{
				m_tordaFenLogger = value;
				ActivationControlBase.Logger = value;
			}
			get { return m_tordaFenLogger; }
		}

		public static LicenseActivationBase LicenseActivation
		{
			set
			{
				m_licenseActivation = value;
				ActivationControlBase.LicenseActivation = value;
			}
			get { return m_licenseActivation; }
		}

		public string BaseName
		{ 
			set { m_resourceManager = new ResourceManager(value, Assembly.GetExecutingAssembly()); }
		}

		/// <summary>
		/// Sets the image to display in upper part of dialog.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Localizable(false)
		]
		public Image DialogTopBanner
		{
			set { topPanel.BackgroundImage = value; }
		}
		
		#endregion

		#region Constructor
		public SelectActivation()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// At design time the constructor stops here, leaving blockControl null.
			if (DesignModeChecker.IsInDesignMode(this))
			{
				return;
			}
			blockControl = new BlockOverlay();

			blockControl.BackColor = SystemColors.Control;
			blockControl.Cursor = Cursors.WaitCursor;
			blockControl.TabIndex = 0;
			blockControl.Visible = false;
			blockControl.Name = "blockControl";
			blockControl.TabStop = false;

			// Added last and brought to front so it lies over every other control, sized to the
			// form as it is when constructed.
			Controls.Add(blockControl);
			blockControl.BringToFront();
			blockControl.Location = new Point(0, 0);
			blockControl.Size = Size;

			// Only the form's direct children at this point get the handler; pages created later
			// are not hooked.
			foreach (Control ctl in Controls)
			{
				ctl.PreviewKeyDown += previewKeyDown;
			}
		}
		#endregion

		/// <summary>
		/// Free maps to RegisterFree, Trial to RequestTrial, any other kind to EnterLicense. The
		/// page supplies the title and button caption, and activationControl_Changed sets Next's
		/// enabled state from its IsValid. When allowBackButton is true, Back replaces Cancel.
		/// </summary>
		public void SetActivationControl(ActivationType.ActivationKind activationControlType, bool allowBackButton = false)
		{
			ActivationControlBase activationControlBase;
			switch (activationControlType)
			{
				case ActivationType.ActivationKind.Free:
					activationControlBase = RegisterFreeControl;
					break;
				case ActivationType.ActivationKind.Trial:
					activationControlBase = RequestTrialControl;
					break;
				default:
					activationControlBase = EnterLicenseControl;
					break;
			}

			SetControl(activationControlBase);
			Text = activationControlBase.GetDialogName();
			btnNext.Text = activationControlBase.GetButtonName();
			activationControl_Changed(this, EventArgs.Empty);

			btnBack.Visible = allowBackButton;
			btnCancel.Visible = !allowBackButton;
		}

		/// <summary>
		/// Adding before removing keeps panel from ever being empty: with the chooser at index 0,
		/// adding EnterLicense puts it at 1, and removing index 0 leaves it alone at 0.
		/// </summary>
		void SetControl(Control control)
		{
			panel.Controls.Add(control);
			control.Padding = new Padding(0);
			control.Dock = DockStyle.Fill;

			if (panel.Controls.Count > 1)
			{
				panel.Controls.RemoveAt(0);				
			}
		}

		private void InitActivationControl(ActivationControlBase activationControl)
		{
			activationControl.BaseName = m_resourceManager.BaseName;
			activationControl.ReportIssueLinkClicked += activationControl_ReportIssueLinkClicked;
			activationControl.ProxySettingsLinkClicked += activationControl_ProxySettingsLinkClicked;
			activationControl.Changed += activationControl_Changed;
			activationControl.OperationStarted += activationControl_OperationStarted;
			activationControl.OperationStopped += activationControl_OperationStopped;
			activationControl.OperationCompleted += activationControl_OperationCompleted;
		}

		/// <summary>
		/// Beyond the overlay, this shows pictureBox's image on Next as a busy mark, moves focus to
		/// the overlay and takes the page, Next and Back out of tab order.
		/// </summary>
		private void LockControls(bool isLock)
		{
			blockControl.Visible = isLock;
			m_isLocked = isLock;
			btnNext.Image = isLock ? pictureBox.Image : null;
			blockControl.Select();
			CurrentActivationControl.TabStop = !m_isLocked;
			btnNext.TabStop = !m_isLocked;
			btnBack.TabStop = !m_isLocked;
		}

		/// <summary>
		/// While locked, every key is marked as input, so it goes to the key events instead of
		/// acting as dialog keys such as Enter for AcceptButton or Esc for CancelButton.
		/// </summary>
		private void previewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (m_isLocked)
			{
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// While locked, the key overrides drop key down, key press and key up.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (m_isLocked)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
				return;
			}

			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (m_isLocked)
			{
				e.Handled = true;
				return;
			}

			base.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (m_isLocked)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
				return;
			}

			base.OnKeyUp(e);
		}

		#region eventHandler
		private void m_registerFreeControl_ButtonNameChanged(object sender, EventArgs e)
		{
			btnNext.Text = ((ActivationControlBase)sender).GetButtonName();
		}
		private void activationControl_Changed(object sender, EventArgs e)
		{
			// Reads IsValid from the page on display, whichever control raised the event.
			btnNext.Enabled = CurrentActivationControl.IsValid;
		}

		private void activationControl_OperationStarted(object sender, EventArgs e)
		{
			LockControls(true);
		}

		private void activationControl_OperationStopped(object sender, EventArgs e)
		{
			LockControls(false);
		}

		private void activationControl_OperationCompleted(object sender, EventArgs e)
		{
			// Close passes through SelectActivation_FormClosing, which cancels it if m_isLocked is
			// still true.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void activationControl_ProxySettingsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Passes the page's original sender on to this dialog's subscribers; without
			// subscribers the click is ignored.
			if (ProxySettingsLinkClicked == null)
			{
				return;
			}

			ProxySettingsLinkClicked(sender, e);
		}

		private void activationControl_ReportIssueLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (ReportIssueLinkClicked == null)
			{
				return;
			}
			ReportIssueLinkClicked(sender, e);
		}

		private void SelectActivation_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Blocks every kind of close while locked, including Cancel, Esc and the window's
			// close box.
			e.Cancel = m_isLocked;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			// On the chooser page, Next switches to the chosen kind with Back shown; on any other
			// page it starts that page's operation.
			if (panel.Controls.Contains(activationType))
			{
				var selectedActivationType = activationType.SelectedActivationType;
				SetActivationControl(selectedActivationType, true);
				return;
			}

			CurrentActivationControl.DoOperation();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			// Next is enabled directly here, not through IsValid as on the activation pages.
			SetControl(activationType);
			Text = "Activate Product";
			btnNext.Text = "&Next";
			btnNext.Enabled = true;
			btnBack.Visible = false;
		}
		#endregion

		#region Designer

		private IContainer components = null;
		private Panel topPanel;
		private Panel bottomPanel;
		private Panel panel;
		private Button btnBack;
		private Button btnNext;
		private ActivationType activationType;
		private PictureBox pictureBox;
		private Button btnCancel;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectActivation));
			this.topPanel = new Panel();
			this.bottomPanel = new Panel();
			this.btnCancel = new Button();
			this.pictureBox = new PictureBox();
			this.btnBack = new Button();
			this.btnNext = new Button();
			this.panel = new Panel();
			this.activationType = new ActivationType();
			this.bottomPanel.SuspendLayout();
			((ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			this.topPanel.Name = "topPanel";
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.btnCancel);
			this.bottomPanel.Controls.Add(this.pictureBox);
			this.bottomPanel.Controls.Add(this.btnBack);
			this.bottomPanel.Controls.Add(this.btnNext);
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			this.bottomPanel.Name = "bottomPanel";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// pictureBox
			// 
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// btnBack
			// 
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// panel
			// 
			this.panel.Controls.Add(this.activationType);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// activationType
			// 
			resources.ApplyResources(this.activationType, "activationType");
			this.activationType.Name = "activationType";
			// 
			// SelectActivation
			// 
			this.AcceptButton = this.btnNext;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.panel);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.topPanel);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectActivation";
			this.FormClosing += new FormClosingEventHandler(this.SelectActivation_FormClosing);
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			((ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
