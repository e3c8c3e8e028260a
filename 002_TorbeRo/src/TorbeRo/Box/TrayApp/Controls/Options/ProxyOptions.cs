/*
 * Lets the user choose a direct connection, automatic proxy detection or a manual proxy address
 * with optional credentials, and moves that choice between the form controls and the stored
 * account ProxySettings. Init copies the stored settings into the controls. IsValid checks the
 * manual fields. Apply writes the controls back through ApplyProxy, saves the accounts and clears
 * m_isChanged. m_skipOnChanged is held true while the constructor and Init set controls, because
 * setting them raises the change handlers that call OnChanged.
 */
#region Using
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Properties;
#endregion

namespace TorbeRo.Box.TrayApp.Controls.Options
{
  [System.Reflection.Obfuscation(Exclude = false, Feature = "preserve signatures")]
  public class ProxyOptions : BaseOptions
  {
    public override bool IsInit { get { return true; } }

	public override bool IsValid
	{
		get
		{
			// Only manual mode is checked, so direct and auto-detect are always valid. Each failed
			// check records its message and control and returns at once, so only the first problem
			// is reported, in the order address, port, address format, user.
			m_isValid = true;
			if (rdbManual.Checked)
			{
        if (string.IsNullOrEmpty(txtAddress.Text.Trim()))
        {
          m_isValid = false;
          m_errorMessage = Resources.strProxyAddressIsNotSpecified;
          m_invalidControl = txtAddress;
          return m_isValid;
        }
        // The port text is not trimmed, so " 8080" fails the parse below, as does a number
        // outside 1-65535.
        if (string.IsNullOrEmpty(txtPort.Text))
        {
          m_isValid = false;
          m_errorMessage = Resources.strProxyPortIsNotSpecified;
          m_invalidControl = txtPort;
          return m_isValid;
        }
        int port;
        if (!int.TryParse(txtPort.Text, out port) || port < 1 || port > 65535)
        {
          m_isValid = false;
          m_errorMessage = Resources.strProxyPortHasInvalidFormat;
          m_invalidControl = txtPort;
          return m_isValid;
        }
        try
        {
          // The WebProxy constructor throws UriFormatException for an address it cannot turn into
          // a URI, and that exception's message becomes the error text. The port is not part of
          // this check.
          new WebProxy(txtAddress.Text.Trim()); // address validation
        }
        catch (Exception error)
        {
          m_isValid = false;
          m_errorMessage = error.Message;
          m_invalidControl = txtAddress;
          return m_isValid;
        }
        // With authentication on, only the user name is required; domain and password may stay
        // empty.
        if (cmbAuth.Checked)
        {
          if (string.IsNullOrEmpty(txtUser.Text))
          {
            m_isValid = false;
            m_errorMessage = Resources.strUserIsNotSpecified;
            m_invalidControl = txtUser;
            return m_isValid;
          }
        }
      }
			return m_isValid;
		}
	}

	public ProxyOptions()
	{
    m_skipOnChanged = true;
    InitializeComponent();
    // Called directly because the designer leaves rdbAutoDetect checked and never raises
    // rdbManual's CheckedChanged, so without this call the address, port and authentication
    // controls would not be disabled at start.
    rdbManual_CheckedChanged(null, null); 
    m_skipOnChanged = false;
	}

    public override void Init()
    {
      m_skipOnChanged = true;
      SetProxySettings(ProductSettings.RegisteredAccounts.ProxySettings);
      m_skipOnChanged = false;
    }

	public override bool Apply()
	{
    ApplyProxy(ProductSettings.RegisteredAccounts.ProxySettings);
    ProductSettings.AccountsSave();
    m_isChanged = false;
	  return base.Apply();
	}

	/// <summary>
	/// With no argument, a fresh ProxySettings is filled and applied, and the stored settings are
	/// not touched.
	/// </summary>
	public void ApplyProxy(ProxySettings proxySettings = null)
  {
    if (proxySettings == null)
    {
      proxySettings = new ProxySettings();
    }
	  // Port stays 80 outside manual mode. In manual mode a failed TryParse sets it to 0, e.g.
	  // "abc" gives 0.
	  int port = 80;
	  if (rdbManual.Checked)
	  {
	    int.TryParse(txtPort.Text, out port);
	  }
	  // Must run before the assignments below. When proxySettings is the stored object, comparing
	  // afterwards would always find the form and the settings equal.
	  m_isRestartService = IsSettingsChanged(port);
    proxySettings.UseProxy = rdbManual.Checked || rdbAutoDetect.Checked;
    proxySettings.UseDefault = rdbAutoDetect.Checked;
	  // In direct or auto-detect mode, the address, port and credentials keep their previous
	  // values. With authentication off, the domain, user and password keep theirs.
	  if (rdbManual.Checked)
	  {
      proxySettings.Address = txtAddress.Text.Trim();
      proxySettings.Port = port;
      proxySettings.UseAuthentication = cmbAuth.Checked;
      if (cmbAuth.Checked)
      {
        proxySettings.Domain = txtDomen.Text;
        proxySettings.User = txtUser.Text;
        proxySettings.Password = txtPassword.Text;
      }
	  }
	  proxySettings.Apply();
	}

    /// <summary>
    /// Compares only the fields that ApplyProxy writes for the current mode. For example, an edited
    /// address while auto-detect is chosen returns false.
    /// </summary>
    private bool IsSettingsChanged(int port)
    {
      if (ProductSettings.RegisteredAccounts.ProxySettings.UseProxy != (rdbManual.Checked || rdbAutoDetect.Checked))
      {
        return true;
      }
      if (ProductSettings.RegisteredAccounts.ProxySettings.UseDefault != rdbAutoDetect.Checked)
      {
        return true;
      }
      if (rdbManual.Checked)
      {
        if (ProductSettings.RegisteredAccounts.ProxySettings.Address != txtAddress.Text.Trim())
        {
          return true;
        }
        if (ProductSettings.RegisteredAccounts.ProxySettings.Port != port)
        {
          return true;
        }
        if (ProductSettings.RegisteredAccounts.ProxySettings.UseAuthentication != cmbAuth.Checked)
        {
          return true;
        }
        if (cmbAuth.Checked)
        {
          if (ProductSettings.RegisteredAccounts.ProxySettings.Domain != txtDomen.Text)
          {
            return true;
          }
          if (ProductSettings.RegisteredAccounts.ProxySettings.User != txtUser.Text)
          {
            return true;
          }
          if (ProductSettings.RegisteredAccounts.ProxySettings.Password != txtPassword.Text)
          {
            return true;
          }
        }
      }
      return false;
    }

    private void SetProxySettings(ProxySettings proxySettings)
    {
      if (proxySettings.UseProxy)
      {
        if (proxySettings.UseDefault)
        {
          rdbAutoDetect.Checked = true;
        }
        else
        {
          rdbManual.Checked = true;
        }
      }
      else
      {
        rdbDirectConnection.Checked = true;
      }
      txtAddress.Text = proxySettings.Address;
      txtPort.Text = proxySettings.Port.ToString(CultureInfo.InvariantCulture);
      cmbAuth.Checked = proxySettings.UseAuthentication;
      txtDomen.Text = proxySettings.Domain;
      txtUser.Text = proxySettings.User;
      txtPassword.Text = proxySettings.Password;
    }

    private void textBox_TextChanged(object sender, EventArgs e)
    {
      OnChanged();
    }

    /// <summary>
    /// rdbAutoDetect has no handler of its own. Any switch still unchecks either this button or
    /// rdbManual, so OnChanged is reached.
    /// </summary>
    private void rdbDirectConnection_CheckedChanged(object sender, EventArgs e)
    {
      OnChanged();
    }

    private void rdbManual_CheckedChanged(object sender, EventArgs e)
    {
      // cmbAuth.EnabledChanged is wired to cmbAuth_CheckedChanged, so changing cmbAuth.Enabled
      // here also updates the credential fields.
      lblAddress.Enabled = txtAddress.Enabled = rdbManual.Checked;
      lblPort.Enabled = txtPort.Enabled = rdbManual.Checked;
      cmbAuth.Enabled = rdbManual.Checked;
      OnChanged();
    }

    private void cmbAuth_CheckedChanged(object sender, EventArgs e)
    {
      // A field needs the box both checked and enabled, so leaving manual mode disables the
      // credentials even while authentication stays checked.
      lblDomain.Enabled = txtDomen.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
      lblUser.Enabled = txtUser.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
      lblPassword.Enabled = txtPassword.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
      OnChanged();
    }

    #region Designer

    private IContainer components;
    private TextBox txtPort;
    private Label lblPort;
    private TextBox txtAddress;
    private Label lblAddress;
    private CheckBox cmbAuth;
    private TextBox txtUser;
    private Label lblUser;
    private TextBox txtDomen;
    private Label lblDomain;
    private TextBox txtPassword;
    private Label lblPassword;
    private RadioButton rdbDirectConnection;
    private RadioButton rdbAutoDetect;
    private RadioButton rdbManual;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(ProxyOptions));
      this.txtPort = new TextBox();
      this.lblPort = new Label();
      this.txtAddress = new TextBox();
      this.lblAddress = new Label();
      this.cmbAuth = new CheckBox();
      this.txtUser = new TextBox();
      this.lblUser = new Label();
      this.txtDomen = new TextBox();
      this.lblDomain = new Label();
      this.txtPassword = new TextBox();
      this.lblPassword = new Label();
      this.rdbDirectConnection = new RadioButton();
      this.rdbAutoDetect = new RadioButton();
      this.rdbManual = new RadioButton();
      ((ISupportInitialize)this.pictureBox).BeginInit();
      this.panel.SuspendLayout();
      this.topPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      // 
      // line
      // 
      resources.ApplyResources(this.line, "line");
      // 
      // panel
      // 
      this.panel.Controls.Add(this.rdbManual);
      this.panel.Controls.Add(this.rdbAutoDetect);
      this.panel.Controls.Add(this.cmbAuth);
      this.panel.Controls.Add(this.txtAddress);
      this.panel.Controls.Add(this.txtDomen);
      this.panel.Controls.Add(this.rdbDirectConnection);
      this.panel.Controls.Add(this.txtPort);
      this.panel.Controls.Add(this.txtUser);
      this.panel.Controls.Add(this.lblAddress);
      this.panel.Controls.Add(this.lblUser);
      this.panel.Controls.Add(this.lblPort);
      this.panel.Controls.Add(this.lblDomain);
      this.panel.Controls.Add(this.lblPassword);
      this.panel.Controls.Add(this.txtPassword);
      resources.ApplyResources(this.panel, "panel");
      // 
      // topPanel
      // 
      resources.ApplyResources(this.topPanel, "topPanel");
      // 
      // txtPort
      // 
      resources.ApplyResources(this.txtPort, "txtPort");
      this.txtPort.Name = "txtPort";
      this.txtPort.TextChanged += new EventHandler(this.textBox_TextChanged);
      // 
      // lblPort
      // 
      resources.ApplyResources(this.lblPort, "lblPort");
      this.lblPort.Name = "lblPort";
      // 
      // txtAddress
      // 
      resources.ApplyResources(this.txtAddress, "txtAddress");
      this.txtAddress.Name = "txtAddress";
      this.txtAddress.TextChanged += new EventHandler(this.textBox_TextChanged);
      // 
      // lblAddress
      // 
      resources.ApplyResources(this.lblAddress, "lblAddress");
      this.lblAddress.Name = "lblAddress";
      // 
      // cmbAuth
      // 
      resources.ApplyResources(this.cmbAuth, "cmbAuth");
      this.cmbAuth.Name = "cmbAuth";
      this.cmbAuth.UseVisualStyleBackColor = true;
      this.cmbAuth.CheckedChanged += new EventHandler(this.cmbAuth_CheckedChanged);
      this.cmbAuth.EnabledChanged += new EventHandler(this.cmbAuth_CheckedChanged);
      // 
      // txtUser
      // 
      resources.ApplyResources(this.txtUser, "txtUser");
      this.txtUser.Name = "txtUser";
      this.txtUser.TextChanged += new EventHandler(this.textBox_TextChanged);
      // 
      // lblUser
      // 
      resources.ApplyResources(this.lblUser, "lblUser");
      this.lblUser.Name = "lblUser";
      // 
      // txtDomen
      // 
      resources.ApplyResources(this.txtDomen, "txtDomen");
      this.txtDomen.Name = "txtDomen";
      this.txtDomen.TextChanged += new EventHandler(this.textBox_TextChanged);
      // 
      // lblDomain
      // 
      resources.ApplyResources(this.lblDomain, "lblDomain");
      this.lblDomain.Name = "lblDomain";
      // 
      // txtPassword
      // 
      resources.ApplyResources(this.txtPassword, "txtPassword");
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.TextChanged += new EventHandler(this.textBox_TextChanged);
      // 
      // lblPassword
      // 
      resources.ApplyResources(this.lblPassword, "lblPassword");
      this.lblPassword.Name = "lblPassword";
      // 
      // rdbDirectConnection
      // 
      resources.ApplyResources(this.rdbDirectConnection, "rdbDirectConnection");
      this.rdbDirectConnection.Name = "rdbDirectConnection";
      this.rdbDirectConnection.UseVisualStyleBackColor = true;
      this.rdbDirectConnection.CheckedChanged += new EventHandler(this.rdbDirectConnection_CheckedChanged);
      // 
      // rdbAutoDetect
      // 
      resources.ApplyResources(this.rdbAutoDetect, "rdbAutoDetect");
      this.rdbAutoDetect.Checked = true;
      this.rdbAutoDetect.Name = "rdbAutoDetect";
      this.rdbAutoDetect.TabStop = true;
      this.rdbAutoDetect.UseVisualStyleBackColor = true;
      // 
      // rdbManual
      // 
      resources.ApplyResources(this.rdbManual, "rdbManual");
      this.rdbManual.Name = "rdbManual";
      this.rdbManual.UseVisualStyleBackColor = true;
      this.rdbManual.CheckedChanged += new EventHandler(this.rdbManual_CheckedChanged);
      // 
      // ProxyOptions
      // 
      this.Name = "ProxyOptions";
      resources.ApplyResources(this, "$this");
      ((ISupportInitialize)this.pictureBox).EndInit();
      this.panel.ResumeLayout(false);
      this.panel.PerformLayout();
      this.topPanel.ResumeLayout(false);
      this.topPanel.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
	}
}
