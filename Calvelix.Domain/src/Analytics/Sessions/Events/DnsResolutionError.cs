/*
 * Immutable record holding a DnsError together with the host name, protocol and server.
 */
using Calvelix.Domain.Analytics.Sessions;

namespace Calvelix.Domain.Analytics.Sessions.Events
{
    public record DnsResolutionError(DnsError Error, string HostName, string Protocol, string Server);
}
