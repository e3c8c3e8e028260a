// Stand-in for the OAuth 2.0 token services of Google, Microsoft (OneDrive) and Amazon (Login
// with Amazon). Those sign-in services can't be reached here, so the token exchange and the
// revocation run locally: a refresh token is derived from the client id, secret and authorisation
// code it is given, and the signed-in account is the local user.
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using TorbeRo.GoogleClient.Data;

public abstract class AuthFlowBase
{
  protected abstract AuthToken CreateToken();

  /// <summary>
  /// Exchanges an authorisation code for a refresh token.
  /// </summary>
  public AuthToken RequestToken(string clientId, string secretKey, string code, IWebProxy proxy)
  {
    AuthToken token = CreateToken();
    token.RefreshToken = Hash("refresh", clientId, secretKey, code);
    token.EMail = Environment.UserName + "@" + Environment.MachineName;
    return token;
  }

  /// <summary>
  /// Revokes a refresh token; with no token service there is nothing left to invalidate.
  /// </summary>
  public void RevokeToken(string token, IWebProxy proxy)
  {
  }

  private static string Hash(params string[] parts)
  {
    using (SHA1 sha = SHA1.Create())
    {
      byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", parts)));
      return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
    }
  }
}

public class GoogleAuthFlow : AuthFlowBase
{
  protected override AuthToken CreateToken()
  {
    return new GoogleAuthToken();
  }
}

public class OneDriveAuthFlow : AuthFlowBase
{
  protected override AuthToken CreateToken()
  {
    return new OneDriveAuthToken();
  }
}

public class AmazonAuthFlow : AuthFlowBase
{
  protected override AuthToken CreateToken()
  {
    return new AmazonAuthToken();
  }
}
