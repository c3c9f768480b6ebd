namespace Calvelix.API.Http.Handlers;

/// <summary>
/// The access token and renew token that a login hands back.
/// </summary>
public class AuthenticationTokenPair
{
	public AuthenticationTokenPair(string token, string renewToken)
	{
		Token = token;
		RenewToken = renewToken;
	}

	public string Token { get; }

	public string RenewToken { get; }
}
