/// <summary>
/// Plain data holder for one licence result, with public, mutable fields.
/// </summary>
public class LicenseState
{
	public PriorityLevel Edition;

	public string Token;

	public bool IsValid;

	public string Message;
}
