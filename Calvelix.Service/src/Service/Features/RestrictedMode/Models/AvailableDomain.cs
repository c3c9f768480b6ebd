/*
 * Service model of an available domain: its URL, its host name and whether it is a proxy.
 */
namespace Calvelix.Service.Features.RestrictedMode.Models
{
    public record AvailableDomain
    {
        public required string Url { get; init; }
        public required string HostName { get; init; }
        public required bool IsProxy { get; init; }
    }
}
