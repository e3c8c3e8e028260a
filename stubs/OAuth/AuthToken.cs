// Stand-in for the token data returned by the OAuth 2.0 sign-in services (Google, OneDrive,
// Amazon); filled by the local AuthFlow stand-ins.
namespace TorbeRo.GoogleClient.Data
{
  public class AuthToken
  {
    public string RefreshToken { get; set; }

    /// <summary>
    /// The signed-in account.
    /// </summary>
    public string EMail { get; set; }
  }

  public class GoogleAuthToken : AuthToken
  {
  }

  public class OneDriveAuthToken : AuthToken
  {
  }

  public class AmazonAuthToken : AuthToken
  {
  }
}
