/*
 * Immutable DNS filter configuration: the IPv4 endpoint the listener binds to, the resolver
 * endpoint, and an array of web category bit flags, all required at initialization.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Models
{
    public record DnsFilterSettings
    {
        public required IpEndpoint ListenerEndpointIpv4 { get; init; }
        public required IpEndpoint DnsResolverIpAddress { get; init; }
        public required ulong[] WebCategoryBitwiseFlags { get; init; }
    }
}
