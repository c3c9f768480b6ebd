/*
 * Resets the provider's transferred-data counters in response to two events delivered through the
 * event aggregator. The constructor registers the instance as a handler, so it only reacts once it
 * has been constructed. Each handler awaits the provider's reset and does not pass its
 * cancellation token on.
 */
using System.Threading;
using System.Threading.Tasks;

using Calvelix.Messaging;
using Calvelix.ServiceContracts;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Providers;

namespace Calvelix.Service.Features.VpnConnection.Managers;

/// <summary>
/// Clears transferred-data counters when the service starts and whenever a connection reaches
/// Connected, so counts start again for each connection.
/// </summary>
public class TransferredDataResetManager : IHandle<VpnServiceStarted>, IHandle<VpnConnectionStateChanged>
{
    private readonly ITransferredDataProvider _transferredDataProvider;

    public TransferredDataResetManager(ITransferredDataProvider transferredDataProvider, IEventAggregator eventAggregator)
    {
        _transferredDataProvider = transferredDataProvider;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(VpnConnectionStateChanged message, CancellationToken cancellationToken)
    {
        // Any other new state leaves the counters as they are.
        if (message.NewState == VpnState.Connected)
        {
            await _transferredDataProvider.ResetData();
        }
    }

    public async Task HandleAsync(VpnServiceStarted message, CancellationToken cancellationToken)
    {
        await _transferredDataProvider.ResetData();
    }
}
