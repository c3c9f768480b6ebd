using System.Net.Http.Headers;
using Calvelix.API.Parsers;
using Calvelix.API.Providers;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Adds the current access token as a Bearer header. A request that already carries an
/// Authorization header, or a token that is missing or not a JWT, goes out unchanged.
/// </summary>
public class AuthenticationHandler : DelegatingHandler
{
	private readonly ITokenProvider _tokenProvider;
	private readonly ITokenParser _tokenParser;

	public AuthenticationHandler(ITokenProvider tokenProvider, ITokenParser tokenParser)
	{
		_tokenProvider = tokenProvider;
		_tokenParser = tokenParser;
	}

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		if (request.Headers.Authorization is null)
		{
			var token = await _tokenProvider.GetAuthenticationToken();
			if (!string.IsNullOrEmpty(token) && _tokenParser.TryParseToken(token, out _))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
			}
		}

		return await base.SendAsync(request, cancellationToken);
	}
}
