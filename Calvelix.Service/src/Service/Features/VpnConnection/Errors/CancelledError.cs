/*
 * A FluentResults error that wraps an OperationCanceledException and reuses its message as the
 * error text.
 */
using FluentResults;

namespace Calvelix.Service.Features.VpnConnection.Errors;

public class CancelledError : Error
{
    public CancelledError(OperationCanceledException cancelledException)
        : base(cancelledException.Message) => CancelledException = cancelledException;

    public OperationCanceledException CancelledException { get; }
}
