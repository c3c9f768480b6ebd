/*
 * Asks the realtime protection scanner to synchronize each time an AntivirusEngineConnected event
 * arrives, and awaits that call inside the handler. The class registers itself with the event
 * aggregator in its constructor, so creating the instance is enough for it to receive events.
 */
using TelleRen.Core.Contracts.RealtimeProtection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;

public class RealtimeProtectionSynchronizationManager :
    IHandle<AntivirusEngineConnected>
{
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;

    public RealtimeProtectionSynchronizationManager(
        IEventAggregator eventAggregator,
        IRealtimeProtectionScanner realtimeProtectionScanner
    )
    {
        _realtimeProtectionScanner = realtimeProtectionScanner;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await _realtimeProtectionScanner.Synchronize();
    }
}
