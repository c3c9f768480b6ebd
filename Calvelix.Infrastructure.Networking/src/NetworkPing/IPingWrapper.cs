/*
 * Pings a single host within a timeout, cancellable, returning a PingResponse wrapped in a
 * FluentResults Result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

public interface IPingWrapper
{
    Task<Result<PingResponse>> PingAsync(string host, TimeSpan timeout, CancellationToken cancellationToken);
}
