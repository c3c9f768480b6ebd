/*
 * Starts the antivirus hub connection when a service-start event arrives through the event
 * aggregator. A background-service start triggers it only when the event's service id matches one
 * fixed value.
 */
using Caliburn.Micro;
using Calvelix.Common.Service.Events;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using TelleRen.Common.Service.Events;

namespace TelleRen.Common.Connection;

public class AntivirusConnectionStartManager :
    IHandle<BackgroundServiceStarted>
{
    private readonly IAntivirusHubConnectionManager _connectionManager;

    public AntivirusConnectionStartManager(IAntivirusHubConnectionManager connectionManager)
    {
        _connectionManager = connectionManager;
    }

    public async Task HandleAsync(BackgroundServiceStarted message, CancellationToken cancellationToken)
    {
        // Start events from any other background service are ignored, so they never open the
        // connection.
        if (message.ServiceId.Equals(48231))
        {
            await _connectionManager.StartConnection();
        }
    }

    public async Task HandleAsync(AntivirusServiceStarted message, CancellationToken cancellationToken)
    {
        // Starts the connection with no id check.
        await _connectionManager.StartConnection();
    }
}
