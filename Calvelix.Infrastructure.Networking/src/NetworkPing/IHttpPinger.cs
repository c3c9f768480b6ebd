/*
 * Checks several hosts and reports one combined Result, cancellable by token.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Networking.NetworkPing;

public interface IHttpPinger
{
    Task<Result> PingMultipleAsync(string[] hosts, CancellationToken cancellationToken);
}
