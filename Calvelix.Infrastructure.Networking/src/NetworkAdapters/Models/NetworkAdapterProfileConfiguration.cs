using System.Collections.Generic;
using System.Net;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

/// <summary>
/// The DNS servers of one adapter profile, by its registry key name.
/// </summary>
public record NetworkAdapterProfileConfiguration
{
    public required string ProfileId { get; init; }

    public required List<IPAddress> NameServers { get; init; }
}
