/*
 * Implements the resolution notifier with no behavior: both hooks return an already completed
 * task, so awaiting them has no effect.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;

public class EmptyDnsResolutionNotifier : IDnsResolutionNotifier
{
    public Task OnBeforeDnsResolve()
    {
        return Task.CompletedTask;
    }

    public Task OnDnsResolveFailed(DnsError error, string errorMessage, DnsProtocol protocol, string hostname,
        string dnsServer)
    {
        return Task.CompletedTask;
    }
}
