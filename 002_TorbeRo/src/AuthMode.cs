/// <summary>
/// How AppState2.Refresh checks the licence: Silent shows no window.
/// </summary>
public enum AuthMode
{
    Silent
}
