using Calvelix.Messaging;

namespace Calvelix.Service.Features.Authentication.Events;

/// <summary>
/// Published when an external login waits for the browser; the client app opens RequestUri.
/// </summary>
public record ExternalLoginRequested : IEvent
{
    public required string RequestUri { get; init; }
}
