/*
 * Clears the cached DNS resolve options whenever an ExperimentsChanged event arrives, so the next
 * GetOptions call on the provider rebuilds them from the current experiment config. The
 * constructor subscribes the instance to the event aggregator, so the handler only runs once this
 * class has been constructed.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.DnsService.Providers;
using Calvelix.Messaging;
using Calvelix.Service.Features.FeaturesAvailability.Events;

namespace Calvelix.Service.Common.Dns.Managers;

public class DnsResolveOptionsManager : IHandle<ExperimentsChanged>
{
    private readonly IDnsResolveOptionsProvider _dnsResolveOptionsProvider;

    public DnsResolveOptionsManager(IDnsResolveOptionsProvider dnsResolveOptionsProvider,
        IEventAggregator eventAggregator)
    {
        _dnsResolveOptionsProvider = dnsResolveOptionsProvider;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _dnsResolveOptionsProvider.ClearOptionsCache();
        return Task.CompletedTask;
    }
}
