/*
 * Counts finished sessions from VpnStateChanged messages. Each Disconnected state increments both
 * the stored disconnect count and the session count, unless the VPN is paused or pausing.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.VPN.VpnSessionStatistics.Managers;

public class SessionStatisticsManager : IHandle<VpnStateChanged>
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ISettingsStorage _settingsStorage;

    public SessionStatisticsManager(IVpnConnectionManager vpnConnectionManager, ISettingsStorage settingsStorage)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Disconnects seen while the pause state is Paused or Pausing are not counted at all.
        var pausedVpn = _vpnConnectionManager.PauseVpnState is PauseStates.Paused or PauseStates.Pausing;
        if (!pausedVpn && message.State == VpnState.Disconnected)
        {
            // The two increments run one after another, disconnect count first.
            await _settingsStorage.IncreaseTotalDisconnectCount();
            await _settingsStorage.IncreaseTotalSessionsCount();
        }
    }
}
