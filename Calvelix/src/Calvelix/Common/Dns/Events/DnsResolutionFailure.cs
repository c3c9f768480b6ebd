/*
 * Immutable record of one failed DNS lookup: the host, server and protocol used, plus the error
 * kind and its message. Every property is required, so object initializers must set all five.
 */
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Common.Dns.Events
{
    public record DnsResolutionFailure
    {
        public required DnsError Error { get; init; }
        public required string ErrorMessage { get; init; }
        public required string HostName { get; init; }
        public required string Server { get; init; }
        public required DnsProtocol Protocol { get; init; }
    }
}
