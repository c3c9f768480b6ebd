/*
 * Immutable record with three required values: a URL string, a host name string and a proxy flag.
 */
namespace Calvelix.ServiceContracts.RestrictedMode.Models;

public record AvailableDomainUpdateModel
{
    public required string Url { get; init; }

    public required string HostName { get; init; }

    public required bool IsProxy { get; init; }
}
