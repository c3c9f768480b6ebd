/*
 * A login error that keeps the access and renew tokens a caller needs to finish two-factor
 * verification.
 */
using FluentResults;

namespace Calvelix.Infrastructure.Features.Authentication.Errors;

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
