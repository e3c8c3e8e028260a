/// <summary>
/// Licence state of this copy; Unregistered while no licence is confirmed.
/// </summary>
public enum LicenseStatus2
{
	Unregistered,
	Trial,
	TrialExpired,
	Personal,
	PersonalExpired,
	Professional
}
