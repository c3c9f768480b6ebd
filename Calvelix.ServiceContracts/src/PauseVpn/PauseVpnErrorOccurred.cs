using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.PauseVpn;

/// <summary>
///     Event is raised when an error occurs.
/// </summary>
public record PauseVpnErrorOccurred : IEvent
{
    /// <summary>
    /// Required, so this event cannot be created without a message.
    /// </summary>
    public required string ErrorMessage { get; init; }
}
