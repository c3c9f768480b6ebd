using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;
using Calvelix.Infrastructure.Networking.NetworkPing.Options;
using Calvelix.Infrastructure.Networking.NetworkPing.Providers;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

/// <summary>
/// A ping succeeds only with an IPStatus.Success reply. Several hosts are pinged together, and the
/// first success among them is the result.
/// </summary>
public class NetworkPinger : INetworkPinger
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IPingWrapper _pingWrapper;

    public NetworkPinger(IPingWrapper pingWrapper)
    {
        _pingWrapper = pingWrapper;
    }

    public async Task<Result<PingResponse>> PingSingleAsync(string host, TimeSpan timeout, CancellationToken cancellationToken)
    {
        var result = await _pingWrapper.PingAsync(host, timeout, cancellationToken);

        if (result.IsFailed || result.Value.Status == IPStatus.Success)
        {
            return result;
        }

        return Result.Fail<PingResponse>($"Ping to {host} ended with {result.Value.Status}");
    }

    public async Task<Result<PingResponse>> PingMultipleAsync(string[] hosts, TimeSpan timeout, CancellationToken cancellationToken)
    {
        var results = await Task.WhenAll(hosts.Select(h => PingSingleAsync(h, timeout, cancellationToken)));

        // With no hosts there is nothing that answered, so that is a failure too.
        return results.FirstOrDefault(r => r.IsSuccess)
               ?? Result.Fail<PingResponse>(results.SelectMany(r => r.Errors).DefaultIfEmpty(new Error("No hosts to ping")));
    }

    /// <summary>
    /// One round, then up to PingRetries more; round n waits PingTimeouts[n], or the last timeout
    /// once they run out.
    /// </summary>
    public async Task<Result<PingResponse>> PingMultipleWithRetriesAsync(NetworkPingWithRetriesOptions options, CancellationToken cancellationToken)
    {
        Result<PingResponse> result = null;

        for (var retry = 0; retry <= options.PingRetries; retry++)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var timeout = TimeoutProvider.GetTimeoutByRetryCount(retry, options.PingTimeouts);
            result = await PingMultipleAsync(options.PingHosts, timeout, cancellationToken);

            if (result.IsSuccess)
            {
                return result;
            }

            _logger.Warn($"Ping round {retry + 1} failed with timeout {timeout}");
        }

        return result;
    }
}
