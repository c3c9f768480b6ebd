/*
 * Immutable IP address and port pair, both required at creation.
 */
using System.Net;

namespace Calvelix.Service.Features.WebContentBlocker.Models;

public record IpEndpoint
{
    public required IPAddress IpAddress { get; init; }
    public required int Port { get; init; }
}
