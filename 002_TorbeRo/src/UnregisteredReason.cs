/// <summary>
/// Why the licence window is shown.
/// </summary>
public enum UnregisteredReason
{
    None,
    UserRequested
}
