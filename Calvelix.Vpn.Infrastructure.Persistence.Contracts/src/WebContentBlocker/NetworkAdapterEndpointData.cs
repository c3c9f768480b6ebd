/*
 * Immutable record pairing a numeric adapter type with one endpoint IP address and port.
 */
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record NetworkAdapterEndpointData
{
    public required int NetworkAdapterType { get; init; }
    public required IPAddress EndpointIpAddress { get; init; }
    public required int EndpointPort { get; init; }
}
