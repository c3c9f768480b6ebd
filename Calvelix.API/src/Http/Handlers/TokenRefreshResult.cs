/*
 * Immutable outcome of a token refresh. It holds a success flag, whether logout is required, the
 * new token pair, and error text with an optional status code.
 */
using Calvelix.API.Models;

namespace Calvelix.API.Http.Handlers;

public class TokenRefreshResult
{
	public bool IsSuccess { get; }
	public bool IsLogoutRequired { get; }
	public TokenPair TokenPair { get; }
	public string Error { get; }
	public string ErrorStatusCode { get; }

	public TokenRefreshResult(
		bool isSuccess,
		bool isLogoutRequired,
		TokenPair tokenPair,
		string error,
		string errorStatusCode = null)
	{
		IsSuccess = isSuccess;
		IsLogoutRequired = isLogoutRequired;
		TokenPair = tokenPair;
		Error = error;
		ErrorStatusCode = errorStatusCode;
	}
}
