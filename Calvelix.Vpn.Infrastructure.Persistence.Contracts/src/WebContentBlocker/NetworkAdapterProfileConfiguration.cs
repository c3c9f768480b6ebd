/*
 * Immutable record of one profile's id and the list of name server addresses kept for it.
 */
using System.Collections.Generic;
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record NetworkAdapterProfileConfiguration
{
    public required string ProfileId { get; init; }

    public required List<IPAddress> NameServers { get; init; }
}
