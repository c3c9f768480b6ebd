/*
 * Pairs an IP endpoint with the adapter type it belongs to; both are required.
 */
using Calvelix.Service.Features.WebContentBlocker.Enums;

namespace Calvelix.Service.Features.WebContentBlocker.Models;

public record NetworkAdapterEndpoint
{
    public required NetworkAdapterTypes Type { get; init; }
    public required IpEndpoint Endpoint { get; init; }
}
