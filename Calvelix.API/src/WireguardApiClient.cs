using FluentResults;
using Polly;
using Calvelix.API.Clients;
using Calvelix.API.Errors;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models.WireguardKeys;
using Calvelix.API.Options;

namespace Calvelix.API;

/// <summary>
/// Registers and validates the user's WireGuard public key. Posting is retried as
/// WireguardApiOptions sets, each attempt limited to KeysExchangeTimeout.
/// </summary>
public class WireguardApiClient : IWireguardClient
{
    private const string PublicKeysEndpoint = "/v1/account/users/public-keys";
    private const string ValidatePublicKeyEndpoint = "/v1/account/users/public-keys/validate";

    private readonly HttpClient _httpClient;
    private readonly WireguardApiOptions _options;

    public WireguardApiClient(HttpClient httpClient, WireguardApiOptions options)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public async Task<PublicKeyResponse> PostPublicKey(string publicKey, Action<Exception, TimeSpan, int> onRetry,
        CancellationToken cancellationToken = default)
    {
        // Only exceptions that IsApiException accepts are retried, and none once the caller has
        // cancelled. A KeysExchangeRetryCount of 3 gives up to four attempts, with
        // KeysExchangeSleepDuration between them. onRetry may be null.
        var policy = Policy
            .Handle<Exception>(ex => ex.IsApiException() && !cancellationToken.IsCancellationRequested)
            .WaitAndRetryAsync(
                _options.KeysExchangeRetryCount,
                _ => _options.KeysExchangeSleepDuration,
                (ex, wait, attempt, _) => onRetry?.Invoke(ex, wait, attempt));

        return await policy.ExecuteAsync(async token =>
        {
            // A fresh linked source for each attempt: caller cancellation still applies, and
            // CancelAfter limits only this attempt.
            using var attempt = CancellationTokenSource.CreateLinkedTokenSource(token);
            // A timeout cancels only attempt.Token, not the caller's token, so the policy filter
            // decides whether to retry.
            attempt.CancelAfter(_options.KeysExchangeTimeout);

            var response = await _httpClient.PostFromJsonEncodedContentAsync<object, PublicKeyResponse>(
                PublicKeysEndpoint, new { pubKey = publicKey }, attempt.Token);
            // A success with no body throws, so it is retried if IsApiException accepts
            // HttpRequestException.
            return response ?? throw new HttpRequestException("Server did not send response body");
        }, cancellationToken);
    }

    public async Task<Result> ValidatePublicKey(string publicKey, CancellationToken cancellationToken = default)
    {
        using var response = await _httpClient.PostFromJsonEncodedContentAsync(
            ValidatePublicKeyEndpoint, new { pubKey = publicKey }, cancellationToken);

        // Validation is not retried; a failure status gives an HttpError, while a thrown exception
        // propagates.
        return response.IsSuccessStatusCode ? Result.Ok() : Result.Fail(new HttpError(response.StatusCode));
    }
}
