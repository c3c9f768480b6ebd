using TelleRen.Core.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Brings the scanner's state in line with the engine whenever the engine connects.
/// </summary>
public class NetProtectionSynchronizationManager : IHandle<AntivirusEngineConnected>
{
    private readonly INetProtectionScanner _netProtectionScanner;

    public NetProtectionSynchronizationManager(IEventAggregator eventAggregator, INetProtectionScanner netProtectionScanner)
    {
        _netProtectionScanner = netProtectionScanner;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        // Runs on every engine connection, reconnections included.
        await _netProtectionScanner.Synchronize();
    }
}
