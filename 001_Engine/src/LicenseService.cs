using System;
using TorbeRo.Box.Engine.MBSEndUser2;

/// <summary>
/// Static facade over the shared LicenseManager instance supplied by ServiceHost.
/// </summary>
public class LicenseService : ServiceHost<LicenseManager>
{
	/// <summary>
	/// GetLicense
	/// </summary>
	/// <param name="ex"></param>
	/// <returns></returns>
	public static LicenseState GetLicense(out Exception ex)
	{
		// Errors are reported through ex rather than thrown.
		return Instance.GetLicense(out ex);
	}

	/// <summary>
	/// Determines whether the product is licensed.
	/// </summary>
	public static bool IsLicensed()
	{
		// Licensed while no expiry (or missing licence) is reported.
		return !Instance.IsLicenseExpired();
	}

	/// <summary>
	/// Checks the license now.
	/// </summary>
	public static bool CheckLicense(out Exception ex)
	{
		// Forces an immediate check rather than relying on any cached state.
		return Instance.CheckLicenseNow(out ex);
	}

	/// <summary>
	/// Activates product via network method
	/// </summary>
	/// <param name="activationKey">The activation key</param>
	/// <param name="email">The email.</param>
    /// <param name="errorCode">The returned error code.</param>
	public static LicenseState Activate(string activationKey, string email, out string errorCode)
	{
		// Failure details come back as an error code string instead of an exception.
		return Instance.ActivateViaNetwork(activationKey, email, out errorCode);
	}

	/// <summary>
	/// Validates the license via network method
	/// </summary>
	/// <param name="activationKey">The activation key</param>
	/// <param name="currentEmail">The current email.</param>
	/// <param name="ex"></param>
	/// <returns>CheckLicenseResponse object</returns>
	public static CheckLicenseResponse ValidateLicense(string activationKey, string currentEmail, out Exception ex)
	{
		// Calls the same activation routine as Activate, through an overload reporting an
		// exception instead of an error code.
		return Instance.ActivateViaNetwork(activationKey, currentEmail, out ex);
	}

	/// <summary>
	/// GetProductId
	/// </summary>
	/// <returns></returns>
	public static string GetProductId()
	{
		// Uses LicenseClient with the current host object rather than the Instance manager.
		return LicenseClient.GetProductId(Current);
	}

	/// <summary>
	/// GetBuildType
	/// </summary>
	/// <returns>MBSBuildType</returns>
	public static MBSBuildType GetBuildType()
	{
		return Instance.GetBuildType();
	}

	/// <summary>
	/// GetLicenseKey
	/// </summary>
	/// <returns></returns>
	public static string GetLicenseKey()
	{
		return Instance.GetLicenseKey();
	}

	/// <summary>
	/// IsSuccessStatus
	/// </summary>
	/// <param name="status"></param>
	/// <returns></returns>
	public bool IsSuccessStatus(LicenseStatus status)
	{
		// A warning status still counts as success; every other status is a failure.
		if (status == LicenseStatus.Success || status == LicenseStatus.SuccessWithWarning)
		{
			return true;
		}

		return false;
	}
}
