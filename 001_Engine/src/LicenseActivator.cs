using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using TorbeRo.Box.Engine;

/// <summary>
/// The activation pages' requests for a paid licence: online activation, and the service key and
/// activation key of offline activation. Each one goes to the licence server.
/// </summary>
public class LicenseActivator : LicenseActivationBase
{
	private static readonly Regex s_email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

	/// <summary>
	/// The e-mail the licence is registered to.
	/// </summary>
	public string AssociateWith
	{
		get { return LicenseSettings.Instance.UserEmail; }
	}

	public string EnvironmentError
	{
		get { return m_environmentError; }
	}

	/// <summary>
	/// Support address for offline activation: support@ at the host of the product web site.
	/// </summary>
	public string SupportEmail
	{
		get
		{
			Uri site;
			string host = Uri.TryCreate(ProductSettings.WebSite, UriKind.Absolute, out site) ? site.Host : "localhost";
			return "support@" + (host.StartsWith("www.") ? host.Substring(4) : host);
		}
	}

	public static bool IsValidEmail(string email)
	{
		return !string.IsNullOrEmpty(email) && s_email.IsMatch(email);
	}

	public static bool IsCorrectEmail(string email)
	{
		return IsValidEmail(email);
	}

	/// <summary>
	/// Upper-case hex SHA-1 of the UTF-8 text; empty for empty text.
	/// </summary>
	public static string GetHashSha1(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return string.Empty;
		}
		using (SHA1 sha = SHA1.Create())
		{
			return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", string.Empty);
		}
	}

	public static string CreatePasswordForConsumer(string environment)
	{
		return GetHashSha1(environment);
	}

	public string GetEnvironmentInfo()
	{
		return GetEnvironmentData();
	}

	public bool ActivateOnline(string email, string licenseKey, out string message)
	{
		return Request("Activation", email, licenseKey, out message);
	}

	/// <summary>
	/// The service key the user mails to support for offline activation; shows the server's
	/// answer when it refuses to issue one.
	/// </summary>
	public string GetServiceKey(string email, string licenseKey)
	{
		LicenseState state = LicenseClient.Send("Service key request", email);
		return state.IsValid ? state.Token : state.Message;
	}

	public bool Activate(string email, string licenseKey, string activationKey)
	{
		string message;
		return Request("Offline activation", email, licenseKey, out message);
	}
}
