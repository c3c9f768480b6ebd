/*
 * Drops the cached DNS resolve options whenever an ExperimentsChanged message is handled, so the
 * next GetOptions call rebuilds them from the current experiment config.
 */
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Networking.DnsService.Providers;

namespace Calvelix.Common.Dns.Managers;

public class DnsResolveOptionsManager : IHandle<ExperimentsChanged>
{
    private readonly IDnsResolveOptionsProvider _dnsResolveOptionsProvider;

    public DnsResolveOptionsManager(IDnsResolveOptionsProvider dnsResolveOptionsProvider)
    {
        _dnsResolveOptionsProvider = dnsResolveOptionsProvider;
    }
    
    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _dnsResolveOptionsProvider.ClearOptionsCache();
        return Task.CompletedTask;
    }
}
