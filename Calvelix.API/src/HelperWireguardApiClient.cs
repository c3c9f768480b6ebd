/*
 * Registers or validates the user's public key against two account endpoints. Both calls go
 * through an HttpClient whose pipeline includes a token renewal handler. A second HttpClient,
 * built without that handler, is wrapped and given to the renewal handler. Its renewal requests
 * therefore do not pass through token renewal themselves. Token-expiry notices from the token
 * provider are re-raised as this class's own event.
 */
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;

namespace Calvelix.API;

public class HelperWireguardApiClient : IHelperWireguardClient
{
	private readonly HttpClient _client;

	public event EventHandler<AuthenticationTokenRenewFailEventArgs> OnTokensExpired;

	public HelperWireguardApiClient(
		ITokenProvider tokenProvider,
		string baseUrl,
		string host,
		string userAgent,
		ResiliencyHandler resiliencyHandler)
	{
		// Inner client used only by the renewal handler. It has resiliency handling, which the
		// main client lacks.
		var client = HttpClientFactory.Create(
			baseUrl, new HttpClientHandler(),
			resiliencyHandler,
			new LoggingHandler(),
			new ExceptionHandler());

		client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
		client.DefaultRequestHeaders.Add("Host", host);

		// Only the error status code is forwarded, and this client becomes the sender.
		tokenProvider.OnAuthenticationTokensExpired += (_, args) =>
		{
			OnTokensExpired?.Invoke(this, new(args.ErrorStatusCode));
		};

		_client = HttpClientFactory.Create(
			baseUrl,
			new HttpClientHandler(),
			new LoggingHandler(),
			new ExceptionHandler(),
			new TokenRenewalHandler(tokenProvider, new(client)));

		_client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
		// Every request on the main client asks the server to close the connection afterwards.
		_client.DefaultRequestHeaders.ConnectionClose = true;
		_client.DefaultRequestHeaders.Add("Host", host);
	}

	public async Task<bool> PostPublicKey(
		string pubKey,
		CancellationToken cancellationToken = default)
	{
		using (var response = await _client.PostFromJsonEncodedContentAsync(
			       "/v1/account/users/public-keys",
			       new
			       {
				       pubKey
			       },
			       cancellationToken))
		{
			// EnsureSuccessStatusCode throws on any non-success status, so this returns true or
			// throws and never returns false.
			var result = response.EnsureSuccessStatusCode();
			return result.IsSuccessStatusCode;
		}
	}

	public async Task<bool> ValidatePublicKey(
		string pubKey,
		CancellationToken cancellationToken = default)
	{
		using (var response = await _client.PostFromJsonEncodedContentAsync(
			       "/v1/account/users/public-keys/validate",
			       new
			       {
				       pubKey
			       },
			       cancellationToken))
		{
			// Same success-or-throw outcome as PostPublicKey.
			var result = response.EnsureSuccessStatusCode();
			return result.IsSuccessStatusCode;
		}
	}
}
