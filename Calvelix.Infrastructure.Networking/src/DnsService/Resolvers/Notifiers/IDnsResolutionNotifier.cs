/*
 * Hooks around DNS resolution: one before a lookup, one on failure with error category, message,
 * protocol, hostname and server.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;

public interface IDnsResolutionNotifier
{
    Task OnBeforeDnsResolve();

    Task OnDnsResolveFailed(DnsError error, string errorMessage, DnsProtocol protocol, string hostname, string dnsServer);
}
