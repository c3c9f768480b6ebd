using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

/// <summary>
/// Sends one ICMP echo request. A reply of any status is a successful Result; only a ping that
/// could not be sent at all (unknown host, no permission) is a failed one.
/// </summary>
public class PingWrapper : IPingWrapper
{
    public async Task<Result<PingResponse>> PingAsync(string host, TimeSpan timeout, CancellationToken cancellationToken)
    {
        try
        {
            using var ping = new Ping();
            var reply = await ping.SendPingAsync(host, timeout, cancellationToken: cancellationToken);

            return Result.Ok(reply.Map());
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            return Result.Fail(new ExceptionalError($"Ping to {host} failed", e));
        }
    }
}
