using System;
using System.Net.Http;
using System.Threading.Tasks;
using Calvelix.API.Antivirus.Features.ProxyMonitoring.Options;
using Calvelix.API.Clients;
using NLog;

namespace Calvelix.API.Antivirus.Features.ProxyMonitoring.Clients;

/// <summary>
/// Provides functionality for sending health check HTTP requests
/// to the proxy connection.
/// </summary>
public class AntivirusProxyHealthCheckClient : IAntivirusProxyHealthCheckClient
{
    private readonly HttpClient _client;
    private readonly ProxyHealthCheckOptions _options;
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Initializes a new instance of <see cref="AntivirusProxyHealthCheckClient"/>.
    /// </summary>
    /// <param name="httpClient">An HTTP client used to send proxy health check requests.</param>
    /// <param name="options">The health check options which defines successful health check response.</param>
    public AntivirusProxyHealthCheckClient(HttpClient httpClient, ProxyHealthCheckOptions options)
    {
        _options = options;
        _client = httpClient;
        // This sets the timeout on the injected HttpClient itself. HttpClient throws
        // InvalidOperationException if Timeout changes after its first request, so this client
        // must be created before that HttpClient sends anything.
        _client.Timeout = options.RequestTimeout;
    }

    /// <summary>
    /// Sends a health check request to the inner HTTP client.
    /// </summary>
    /// <returns><c>true</c> if request succeeds, <c>false</c> otherwise.</returns>
    public async Task<bool> IsProxyHealthy()
    {
        try
        {
            // A HEAD request keeps the probe small. Any 2xx status counts as healthy; other
            // statuses return false without being logged.
            var request = new HttpRequestMessage(HttpMethod.Head, _options.HealthCheckUrl);
            var response = await _client.SendAsync(request);
                
            return response.IsSuccessStatusCode;
        }
        catch (Exception e)
        {
            // Timeouts (TaskCanceledException) and network failures (HttpRequestException) land
            // here. They are logged and reported as unhealthy, so callers never see an exception.
            _logger.Error(e, "Failed to perform proxy health check");
            return false;
        }
    }
}
