/*
 * Cancels the scan starter's current work, passing true to Cancel, whenever the antivirus
 * subscription is deactivated.
 */
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class ScanAbortManager : IHandle<AntivirusSubscriptionDeactivated>
{
    private readonly IScanStarter _scanStarter;

    public ScanAbortManager(IScanStarter scanStarter, IEventAggregator eventAggregator)
    {
        _scanStarter = scanStarter;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        await _scanStarter.Cancel(true);
    }
}
