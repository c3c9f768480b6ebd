using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

/// <summary>
/// Checks that the network carries HTTP where ICMP may be blocked: any HTTP response from any of
/// the hosts, whatever its status code, counts as reachable. The HttpClient sets the timeout.
/// </summary>
public class HttpPinger : IHttpPinger
{
    private readonly HttpClient _httpClient;

    public HttpPinger(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<Result> PingMultipleAsync(string[] hosts, CancellationToken cancellationToken)
    {
        var results = await Task.WhenAll(hosts.Select(h => PingAsync(h, cancellationToken)));

        return results.Any(r => r.IsSuccess)
            ? Result.Ok()
            : Result.Fail(results.SelectMany(r => r.Errors).DefaultIfEmpty(new Error("No hosts to ping")));
    }

    private async Task<Result> PingAsync(string host, CancellationToken cancellationToken)
    {
        // A bare host name is reached over HTTPS.
        var url = host.Contains("://", StringComparison.Ordinal) ? host : "https://" + host;

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Head, url);
            using var response = await _httpClient.SendAsync(request, cancellationToken);

            return Result.Ok();
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            return Result.Fail(new ExceptionalError($"HTTP ping to {host} failed", e));
        }
    }
}
