/*
 * Contract for pinging one host or several within a timeout, returning a PingResponse inside a
 * FluentResults Result. A third variant takes its settings, including retries, from
 * NetworkPingWithRetriesOptions instead of a host array and timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;
using Calvelix.Infrastructure.Networking.NetworkPing.Options;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

public interface INetworkPinger
{
    Task<Result<PingResponse>> PingSingleAsync(string host, TimeSpan timeout, CancellationToken cancellationToken);
    
    Task<Result<PingResponse>> PingMultipleAsync(string[] hosts, TimeSpan timeout, CancellationToken cancellationToken);

    Task<Result<PingResponse>> PingMultipleWithRetriesAsync(NetworkPingWithRetriesOptions options, CancellationToken cancellationToken);
}
