using Calvelix.Domain.Errors;

namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published when a connect attempt fails with a domain error before or while connecting.
/// </summary>
public record ConnectExceptionOccurred
{
    public DomainException Exception { get; init; }
}
