/*
 * Contract for holding the current authentication tokens and refreshing them through a token
 * client. Renewal and expiry are announced through the two events.
 */
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Settings;
using System.IdentityModel.Tokens.Jwt;

namespace Calvelix.API;

public interface ITokenProvider
{
	bool HasTokens { get; }

	event EventHandler<AuthenticationTokenRenewEventArgs> OnAuthenticationTokenRenewed;

	event EventHandler<AuthenticationTokenRenewFailEventArgs> OnAuthenticationTokensExpired;

	Task<Tokens> GetTokens();

	Task<TokenRefreshResult> RefreshTokens(
		TokenClient tokenClient,
		bool isForced,
		CancellationToken cancellationToken);

	/// <summary>
	/// In TokenProvider this raises the expiry event only for a non-null result whose
	/// IsLogoutRequired is set.
	/// </summary>
	void InvokeTokensExpiredIfRequired(TokenRefreshResult tokenRefreshResult);

	bool TryParseToken(string token, out JwtSecurityToken parsedToken);
}
