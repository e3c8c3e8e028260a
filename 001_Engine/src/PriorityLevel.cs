/// <summary>
/// Edition of a licence as the licence server confirms it (LicenseState.Edition).
/// </summary>
public enum PriorityLevel
{
	None,
	Free,
	Trial,
	Personal,
	Professional
}
