/*
 * Base for badge triggers that can be active only while the antivirus hub connection is up. On
 * every AntivirusServiceAvailabilityChanged message it re-evaluates, and the subclass supplies the
 * real condition through GetStatus.
 */
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using System.Threading.Tasks;

namespace TelleRen.Common.Badge.Triggers;

public abstract class AntivirusRequiredBadgeTriggerBase :
    BadgeTriggerBase,
    IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IAntivirusHubConnectionManager _antivirusHubConnectionManager;

    protected AntivirusRequiredBadgeTriggerBase( IAntivirusHubConnectionManager antivirusHubConnectionManager )
    {
        _antivirusHubConnectionManager = antivirusHubConnectionManager;
    }

    public async Task HandleAsync( AntivirusServiceAvailabilityChanged message, System.Threading.CancellationToken cancellationToken )
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    protected void UpdateStatusToInActive()
    {
        UpdateStatusTo( false );
    }

    protected async Task UpdateStatusIfAntivirusAvailable()
    {
        // && short-circuits, so GetStatus is not called while disconnected and the trigger becomes
        // inactive.
        var isActive = _antivirusHubConnectionManager.IsConnected() && await GetStatus();
        UpdateStatusTo( isActive );
    }

    protected abstract Task<bool> GetStatus();
}
