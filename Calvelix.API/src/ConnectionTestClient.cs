/*
 * Sends connectivity test traffic through one HTTP client that the constructor builds from a base
 * address, a resiliency handler and a DNS-resolving handler. GetTestPage fetches the base address
 * and hands the undisposed response to the caller. PostConnectionTestReport posts a report as JSON
 * to a fixed path and throws on a non-success status.
 */
using System.Net.Http.Headers;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Providers;

namespace Calvelix.API;

public class ConnectionTestClient : IConnectionTestClient
{
    private readonly HttpClient _testModeClient;

    public ConnectionTestClient(
        IHostnameResolverProvider hostnameResolverProvider,
        string baseUrl,
        ResiliencyHandler resiliencyHandler,
        IHttpClientFactory httpClientFactory
    )
    {
        _testModeClient = httpClientFactory.Create(baseUrl, new HttpClientHandler(),
            new DelegatingHandler[] { resiliencyHandler, new DnsResolvingHandler(hostnameResolverProvider) });
        // Connection: close stops connection reuse, so each test request opens its own connection.
        _testModeClient.DefaultRequestHeaders.ConnectionClose = true;
    }

    public async Task<HttpResponseMessage> GetTestPage(CancellationTokenSource? cancellationToken)
    {
        // An empty relative URI targets the base address itself, and a null token source leaves
        // the request uncancellable.
        var response = await _testModeClient.GetAsync(string.Empty,
            cancellationToken?.Token ?? CancellationToken.None);
        EnsureContentReturned(response);

        return response;
    }

    public async Task PostConnectionTestReport(
        ConnectionTestReport testReport,
        CancellationToken cancellationToken = default
    )
    {
        using var response = await _testModeClient.PostFromJsonEncodedContentAsync(
            "/connectivity/windows/", testReport, cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    private static void EnsureContentReturned<T>(T? response)
    {
        if (response is null)
        {
            throw new HttpRequestException("Server did not send response body");
        }
    }
}
