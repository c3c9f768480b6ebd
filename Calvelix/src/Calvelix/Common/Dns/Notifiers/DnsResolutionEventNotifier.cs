/*
 * Turns DNS resolver callbacks into Caliburn.Micro events: one before each resolve attempt and one
 * carrying the details of a failed resolve.
 */
using Caliburn.Micro;
using Calvelix.Common.Dns.Events;
using Calvelix.Infrastructure.Networking.DnsService.Models;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;

namespace Calvelix.Common.Dns.Notifiers;

public class DnsResolutionEventNotifier : IDnsResolutionNotifier
{
    private readonly IEventAggregator _eventAggregator;

    public DnsResolutionEventNotifier(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task OnBeforeDnsResolve()
    {
        // Awaiting the current-thread publish makes the caller resume only after the publish task
        // completes.
        await _eventAggregator.PublishOnCurrentThreadAsync(new DnsResolutionAttempt());
    }

    public async Task OnDnsResolveFailed(DnsError error, string errorMessage, DnsProtocol protocol, string hostname, string dnsServer)
    {
        // Each failure argument is copied into the event, so subscribers get protocol, error,
        // message, host and server together.
        await _eventAggregator.PublishOnCurrentThreadAsync(new DnsResolutionFailure
        {
            Protocol = protocol,
            Error = error,
            ErrorMessage = errorMessage,
            HostName = hostname,
            Server = dnsServer
        });
    }
}
