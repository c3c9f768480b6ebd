/*
 * Builds the authorization address from the endpoint and its parameters, waits through the
 * injected listener client for the answer on the given port, and returns the code that
 * HttpListenerClient.ExtractCode draws from that answer. The static helpers BuildUri and
 * ExtractCode are called on the HttpListenerClient class, while the waiting goes through the
 * interface instance.
 */
using System;
using System.Threading.Tasks;

using Calvelix.Infrastructure.ExternalAuthentication.HttpListener;
using System.Threading;
using System.Collections.Generic;

namespace Calvelix.Infrastructure.ExternalAuthentication;

public sealed class ExternalAuthenticatorAwaiter : IExternalAuthenticatorAwaiter
{
	private readonly IHttpListenerClient _httpListenerClient;

	public ExternalAuthenticatorAwaiter(IHttpListenerClient httpListenerClient)
	{
		_httpListenerClient = httpListenerClient;
	}

	public async Task<string> WaitForExternalAuthentication(string state,
		int randomPort,
		string authorizationEndpoint,
		Dictionary<string, string> authParameters,
		string responseString,
		CancellationToken token)
	{
		string uri = HttpListenerClient.BuildUri(authorizationEndpoint, authParameters);

		// The token is passed on, so cancelling it ends the wait before any code is extracted.
		var response = await _httpListenerClient.GetHttpListenerResponse(uri, responseString, randomPort, token);

		return HttpListenerClient.ExtractCode(response, state);
	}
}
