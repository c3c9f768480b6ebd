/*
 * Starts the VPN hub connection when a background-service-started event arrives whose service ID
 * equals the fixed value checked in the handler. Start events for any other service ID are
 * ignored, and the handler returns without connecting.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Common.Service.Events;

namespace Calvelix.Vpn.Connection.Managers;

public class VpnServiceConnectionStartManager : IHandle<BackgroundServiceStarted>
{
    private readonly IVpnHubConnector _connector;

    public VpnServiceConnectionStartManager(IVpnHubConnector connector)
    {
        _connector = connector;
    }

    public async Task HandleAsync(BackgroundServiceStarted message, CancellationToken cancellationToken)
    {
        if (message.ServiceId.Equals(48232))
        {
            await _connector.StartConnection();
        }
    }
}
