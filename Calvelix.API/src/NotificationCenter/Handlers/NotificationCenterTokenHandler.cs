/*
 * A delegating handler that asks the authorization provider for a token before each request and
 * attaches it as a bearer Authorization header. When no token can be obtained, it returns a
 * locally built 401 response, and the request never reaches the inner handler.
 */
using System.Net;
using System.Net.Http.Headers;
using Calvelix.API.NotificationCenter.TokenProvider;

namespace Calvelix.API.NotificationCenter.Handlers;

public class NotificationCenterTokenHandler : DelegatingHandler
{
	private readonly INotificationCenterAuthorizationInfoProvider _authorizationInfoProvider;

	public NotificationCenterTokenHandler(INotificationCenterAuthorizationInfoProvider authorizationInfoProvider)
	{
		_authorizationInfoProvider = authorizationInfoProvider;
	}
	
	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, 
		CancellationToken cancellationToken)
	{
		var authResult = await _authorizationInfoProvider.GetToken();
		
		if (!authResult.IsSuccess)
		{
			return new HttpResponseMessage(HttpStatusCode.Unauthorized);
		}
		
		AddAuthorizationTokenHeader(request, authResult.Value);
		
		return await base.SendAsync(request, cancellationToken);
	}

	private static void AddAuthorizationTokenHeader(HttpRequestMessage request, string authorizationToken)
	{
		// Setting this property replaces any Authorization header already on the request.
		request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);
	}
}
