/*
 * Record describing a domain: its URL, its host name and whether it is a proxy.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

public record AvailableDomainData {
    public required string Url { get; init; }

    public required string HostName { get; init; }
    
    public required bool IsProxy { get; init; }
}
