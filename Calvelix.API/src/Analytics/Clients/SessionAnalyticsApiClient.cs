using FluentResults;
using Calvelix.API.Analytics.Models;
using Calvelix.API.Errors;
using Calvelix.API.Http;

namespace Calvelix.API.Analytics.Clients;

/// <summary>
/// Uploads session records to the analytics API the HttpClient points at.
/// </summary>
public class SessionAnalyticsApiClient : ISessionAnalyticsApiClient
{
    private const string SessionsEndpoint = "/v1/sessions";

    private readonly HttpClient _httpClient;

    public SessionAnalyticsApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<Result> SendAnalytics(SessionAnalytics analytics, CancellationToken cancellationToken = default)
    {
        try
        {
            // Serialized as its runtime type, so the derived record's own fields are sent.
            using var response = await _httpClient.PostFromJsonEncodedContentAsync<object>(SessionsEndpoint, analytics, cancellationToken);
            return response.IsSuccessStatusCode ? Result.Ok() : Result.Fail(new HttpError(response.StatusCode));
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            return Result.Fail(new ExceptionalError(ex));
        }
    }
}
