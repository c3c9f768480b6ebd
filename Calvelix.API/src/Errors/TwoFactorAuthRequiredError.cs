using FluentResults;

namespace Calvelix.API.Errors;

/// <summary>
/// The login succeeded but waits for the two-factor code; carries the token pair needed to submit it.
/// </summary>
public class TwoFactorAuthRequiredError : Error
{
	public TwoFactorAuthRequiredError(string accessToken, string renewToken) : base("TwoFactorAuthRequiredError")
	{
		AccessToken = accessToken;
		RenewToken = renewToken;
	}

	public string AccessToken { get; }
	public string RenewToken { get; }
}
