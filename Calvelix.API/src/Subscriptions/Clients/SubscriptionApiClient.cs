/*
 * Calls the payment subscription endpoints, giving each request its own cancellation source that
 * fires after ApiOptions.DefaultCancellationTokenDelay. Reading the current subscription runs
 * through a Polly policy that retries failures classed as API exceptions, with a fixed delay, and
 * logs each retry. Enabling auto-renewal is a single attempt. Both methods return None when no
 * subscription comes back.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Options;
using Calvelix.API.Subscriptions.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.API.Subscriptions.Clients;

public class SubscriptionApiClient(
    HttpClient httpClient,
    SubscriptionApiOptions subApiOptions,
    ApiOptions apiOptions
) : ApiClientBase(httpClient), ISubscriptionApiClient
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly HttpClient _client = httpClient;
    private readonly ApiOptions _apiOptions = apiOptions;
    /// <summary>
    /// Built once per client from the subscription options, so the retry count and delay stay fixed
    /// for its lifetime.
    /// </summary>
    private readonly IAsyncPolicy _subFetchPolicy = BuildSubFetchPolicy(subApiOptions);

    public async Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId)
    {
        using var cancellationTokenSource = CreateDefaultCancellationTokenSource();

        // Posts an empty JSON object, and the body read back becomes the result, with null mapped
        // to None.
        using var response = await _client.PostFromJsonEncodedContentAsync(
            $"/v1/payment/subscriptions/{currentSubscriptionId}/recurring-activate",
            new { },
            cancellationTokenSource.Token
        );

        var subscription = await response.Content.ReadAsJsonAsync<Subscription>();
        return subscription == null ? Option<Subscription>.None : subscription;
    }

    public async Task<Option<Subscription>> GetCurrentSubscription()
    {
        return await _subFetchPolicy.ExecuteAsync(GetSubscription);
    }

    private async Task<Option<Subscription>> GetSubscription()
    {
        using var cancellationTokenSource = CreateDefaultCancellationTokenSource();

        using var response = await _client.GetAsync(
            "/v1/payment/subscriptions/current",
            cancellationTokenSource.Token
        );
        // A non-success status throws here, and the policy retries it only if IsApiException
        // accepts the exception; a 204 passes and is reported as None below.
        response.EnsureSuccessStatusCode();

        if (response.StatusCode == HttpStatusCode.NoContent)
        {
            return Option<Subscription>.None;
        }

        var subscription = await response.Content.ReadAsJsonAsync<Subscription>();
        EnsureContentReturned(subscription);

        return subscription!;
    }

    private CancellationTokenSource CreateDefaultCancellationTokenSource()
    {
        return new CancellationTokenSource(_apiOptions.DefaultCancellationTokenDelay);
    }

    private static IAsyncPolicy BuildSubFetchPolicy(SubscriptionApiOptions subApiOptions)
    {
        // With a retry count of 3, a failing call runs up to 4 times, waiting
        // SubscriptionCheckRetryDelay before each retry; other exceptions propagate at once.
        return Policy
            .Handle<Exception>(ex => ex.IsApiException())
            .WaitAndRetryAsync(
                subApiOptions.SubscriptionCheckRetryCount,
                _ => subApiOptions.SubscriptionCheckRetryDelay,
                (ex, _, retryCount, _) =>
                    _logger.Error(ex, $"Failed to execute request, retry: {retryCount}.")
            );
    }
}
