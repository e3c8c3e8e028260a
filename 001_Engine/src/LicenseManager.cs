using System;
using TorbeRo.Box.Engine.MBSEndUser2;

/// <summary>
/// The licence of this copy as the licence server confirms it; the instance behind LicenseService.
/// </summary>
public class LicenseManager
{
	/// <summary>
	/// Asks the licence server to confirm the stored licence. A refusal is an invalid state;
	/// only a failure to ask is reported through ex.
	/// </summary>
	public LicenseState GetLicense(out Exception ex)
	{
		ex = null;
		try
		{
			return LicenseClient.Send("Licence check", LicenseSettings.Instance.UserEmail);
		}
		catch (Exception e)
		{
			ex = e;
			return new LicenseState { Message = e.Message };
		}
	}

	/// <summary>
	/// True while no licence is in force: none is confirmed, or its expiry date has passed.
	/// </summary>
	public bool IsLicenseExpired()
	{
		Exception ex;
		return !GetLicense(out ex).IsValid || LicenseSettings.Instance.LicenseExpireDate < DateTime.Now;
	}

	public bool CheckLicenseNow(out Exception ex)
	{
		return GetLicense(out ex).IsValid;
	}

	public LicenseState ActivateViaNetwork(string activationKey, string email, out string errorCode)
	{
		LicenseState state = LicenseClient.Send("Activation", email);
		errorCode = state.IsValid ? null : state.Message;
		if (state.IsValid)
		{
			Accept(email, activationKey, state);
		}
		return state;
	}

	public CheckLicenseResponse ActivateViaNetwork(string activationKey, string email, out Exception ex)
	{
		string error;
		LicenseState state = ActivateViaNetwork(activationKey, email, out error);
		ex = state.IsValid ? null : new UnauthorizedAccessException(error);
		return state.IsValid ? new CheckLicenseResponse { Result = true, BuildType = GetBuildType(), Message = state.Message } : null;
	}

	public MBSBuildType GetBuildType()
	{
		switch (LicenseManager<HardwareInfo>.GetLicenseStatus())
		{
			case LicenseStatus2.Trial:
				return MBSBuildType.Trial;
			case LicenseStatus2.Personal:
			case LicenseStatus2.Professional:
				return MBSBuildType.Pro;
			default:
				return MBSBuildType.Free;
		}
	}

	public string GetLicenseKey()
	{
		return LicenseSettings.Instance.ActivateKey;
	}

	/// <summary>
	/// Records a licence the licence server confirmed.
	/// </summary>
	internal static void Accept(string email, string key, LicenseState state)
	{
		LicenseSettings settings = LicenseSettings.Instance;
		settings.UserEmail = email;
		settings.ActivateKey = key;
		if (state.Edition == PriorityLevel.Trial && !settings.TrialStartDate.HasValue)
		{
			settings.TrialStartDate = DateTime.Now;
		}
		settings.Save();
	}
}

/// <summary>
/// Licence state of this copy for the tray program; T works out the machine id.
/// </summary>
public static class LicenseManager<T> where T : HardwareInfo, new()
{
	private static readonly T s_hardware = new T();
	private static LicenseActivator s_activation;

	public static bool IsSlave
	{
		// No master installation hands its licence to this copy.
		get { return false; }
	}

	public static string GetMachineId()
	{
		return LicenseClient.GetProductId(s_hardware);
	}

	public static string F()
	{
		return GetMachineId();
	}

	public static LicenseStatus2 GetLicenseStatus()
	{
		Exception ex;
		LicenseState state = LicenseService.GetLicense(out ex);
		if (!state.IsValid)
		{
			return LicenseStatus2.Unregistered;
		}

		bool expired = LicenseSettings.Instance.LicenseExpireDate < DateTime.Now;
		switch (state.Edition)
		{
			case PriorityLevel.Trial:
				return expired ? LicenseStatus2.TrialExpired : LicenseStatus2.Trial;
			case PriorityLevel.Personal:
				return expired ? LicenseStatus2.PersonalExpired : LicenseStatus2.Personal;
			case PriorityLevel.Professional:
				return LicenseStatus2.Professional;
			default:
				return LicenseStatus2.Unregistered;
		}
	}

	public static LicenseStatus2 C()
	{
		return GetLicenseStatus();
	}

	/// <summary>
	/// A paid licence (personal or professional) is in force.
	/// </summary>
	public static bool IsLicensedProVersion()
	{
		LicenseStatus2 status = GetLicenseStatus();
		return status == LicenseStatus2.Personal || status == LicenseStatus2.Professional;
	}

	public static bool IsActive()
	{
		return IsLicensedProVersion();
	}

	public static bool IsRegisteredFreeVersion()
	{
		Exception ex;
		LicenseState state = LicenseService.GetLicense(out ex);
		return state.IsValid && state.Edition == PriorityLevel.Free;
	}

	public static bool B()
	{
		return IsRegisteredFreeVersion();
	}

	public static DateTime? GetTrialExpirationDate()
	{
		LicenseStatus2 status = GetLicenseStatus();
		return status == LicenseStatus2.Trial || status == LicenseStatus2.TrialExpired ? LicenseSettings.Instance.LicenseExpireDate : null;
	}

	/// <summary>
	/// Whole days left in the trial; 0 without one.
	/// </summary>
	public static int E()
	{
		DateTime? expires = GetTrialExpirationDate();
		return expires.HasValue ? Math.Max(0, (int)Math.Ceiling((expires.Value - DateTime.Now).TotalDays)) : 0;
	}

	/// <summary>
	/// The activation object the activation pages call.
	/// </summary>
	public static LicenseActivationBase a()
	{
		return s_activation ?? (s_activation = new LicenseActivator());
	}

	/// <summary>
	/// Gives the paid licence back to the licence server. Without one there is nothing to release.
	/// </summary>
	public static LicenseStatus Release()
	{
		if (!IsActive())
		{
			return LicenseStatus.NotActive;
		}

		LicenseSettings settings = LicenseSettings.Instance;
		if (!LicenseClient.Send("Licence release", settings.UserEmail).IsValid)
		{
			return LicenseStatus.Failed;
		}

		settings.ActivateKey = null;
		settings.LicenseExpireDate = null;
		settings.Save();
		return GetLicenseStatus() == LicenseStatus2.Trial ? LicenseStatus.Trial : LicenseStatus.NotActive;
	}
}
