/// <summary>
/// Result of a licence request: Success/SuccessWithWarning for a confirmed request, NotActive or
/// Trial for the state a release leaves behind, Failed for a refused request.
/// </summary>
public enum LicenseStatus
{
	NotActive,
	Trial,
	Success,
	SuccessWithWarning,
	Failed
}
