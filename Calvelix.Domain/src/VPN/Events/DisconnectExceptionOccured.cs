using Calvelix.Domain.Errors;

namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published when a disconnect fails; any other exception is wrapped as NotSpecified.
/// </summary>
public record DisconnectExceptionOccured
{
    public DomainException Exception { get; init; }
}
