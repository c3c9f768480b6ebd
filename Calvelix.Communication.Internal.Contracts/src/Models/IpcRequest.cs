/*
 * Immutable IPC request naming its kind and its pipe; both must be set at construction.
 */
using Calvelix.Communication.Internal.Contracts.Enums;

namespace Calvelix.Communication.Internal.Contracts.Models;

public record IpcRequest
{
    public required IpcRequestType RequestType { get; init; }
    public required string PipeName { get; init; }
}
