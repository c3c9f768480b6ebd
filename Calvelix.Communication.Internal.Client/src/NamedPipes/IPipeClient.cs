/*
 * Sends one pipe request and returns its typed reply as a result.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes;

using Contracts.Models;
using FluentResults;

public interface IPipeClient
{
    Task<Result<TResponse?>> SendRequestAsync<TResponse>(IpcRequest request, CancellationToken token = default);
}
