using System;
using TorbeRo.Box.Engine;

/// <summary>
/// The licence requests of the activation pages (trial, free registration, licence check); each
/// one goes to the licence server.
/// </summary>
public abstract class LicenseActivationBase
{
	protected string m_environmentError;

	/// <summary>
	/// The stored licence has passed its expiry date.
	/// </summary>
	public bool IsExpired
	{
		get { return LicenseSettings.Instance.LicenseExpireDate < DateTime.Now; }
	}

	/// <summary>
	/// Describes this installation for a licence request; empty when it cannot be read.
	/// </summary>
	public string GetEnvironmentData()
	{
		try
		{
			m_environmentError = null;
			return string.Join("|", GetProductName(), ProductSettings.Version, Environment.OSVersion,
				Environment.Version, Environment.UserName, LicenseService.GetProductId());
		}
		catch (Exception ex)
		{
			m_environmentError = ex.Message;
			Log.Error("Failed to read environment details", ex);
			return string.Empty;
		}
	}

	public string GetProductName()
	{
		return ProductSettings.ProductName;
	}

	public string GetUserName()
	{
		return LicenseSettings.Instance.UserName;
	}

	public bool AssignTrialWithKey(string email, string key, out string message)
	{
		return Request("Trial request", email, key, out message);
	}

	public bool GetFreeLicenseKey(string userName, string email, out string message)
	{
		LicenseState state = LicenseClient.Send("Free registration key request", email);
		message = state.Message;
		return state.IsValid;
	}

	public bool ActivateFreeProduct(string userName, string email, string registerKey)
	{
		string message;
		if (!Request("Free registration", email, registerKey, out message))
		{
			return false;
		}
		LicenseSettings.Instance.UserName = userName;
		LicenseSettings.Instance.Save();
		return true;
	}

	public void UploadAccountDetails()
	{
		LicenseClient.Send("Account details upload", LicenseSettings.Instance.UserEmail);
	}

	public void AddSkipRegistrationKeyEvent(string email, string userName)
	{
		LicenseClient.Send("Skip registration event", email);
	}

	public bool CheckLicense(string email, string licenseKey)
	{
		return LicenseClient.Send("Licence check", email).IsValid;
	}

	/// <summary>
	/// Sends a request that grants a licence, and records the licence if the server confirms it.
	/// </summary>
	protected bool Request(string operation, string email, string key, out string message)
	{
		LicenseState state = LicenseClient.Send(operation, email);
		message = state.Message;
		if (!state.IsValid)
		{
			Log.WarnFormat("License request failed: {0}", message);
			return false;
		}
		LicenseManager.Accept(email, key, state);
		return true;
	}
}
