/*
 * When the VPN service becomes available again, moves in-progress session statistics to the ready
 * state, stamped with the current UTC time. The session is identified by the connection id of the
 * active VPN connection when there is one. Otherwise the id kept in auto-recovery storage is used.
 * Disconnected reports are ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using VpnConnectionForDynamicRouting = Calvelix.Infrastructure.Features.VpnConnection.Clients.IVpnConnectionClient;

namespace Calvelix.Vpn.VpnSessionStatistics.Managers
{
    public class IncompleteVpnStatisticsManager : IHandle<VpnServiceAvailabilityChanged>
    {
        private readonly IVpnSessionAnalyticsRepository _vpnStatisticsRepository;
        private readonly IConnectionAutoRecoveryStorage _autoRecoveryStorage;
        private readonly VpnConnectionForDynamicRouting _vpnConnectionClient;
        private readonly ITimeProvider _timeProvider;

        public IncompleteVpnStatisticsManager(
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            IConnectionAutoRecoveryStorage autoRecoveryStorage,
            VpnConnectionForDynamicRouting vpnConnectionClient,
            ITimeProvider timeProvider
        )
        {
            _vpnStatisticsRepository = vpnStatisticsRepository;
            _autoRecoveryStorage = autoRecoveryStorage;
            _vpnConnectionClient = vpnConnectionClient;
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (!message.IsConnected)
            {
                return;
            }

            var connectionState = await _vpnConnectionClient.GetVpnConnectionState();
            // When the state carries no connection details, the null-conditional yields null and
            // the stored recovery id below takes over. For example, if there is no active
            // connection but recovery details exist, the recovery id is used.
            var activeSessionId = connectionState.Map(c => c.ConnectionDetails?.ConnectionId.ToString()).GetValueOrDefault();

            // The recovery id is read even when an active id exists; only the coalescing below
            // decides which one is used.
            var autoRecoverySessionId = await GetAutoRecoverySessionId();
            var sessionId = activeSessionId ?? autoRecoverySessionId;

            await _vpnStatisticsRepository.UpdateInProgressStatisticsToReady(sessionId, _timeProvider.NowUtc());
        }

        private async Task<string> GetAutoRecoverySessionId()
        {
            var autoRecoveryDetails = await _autoRecoveryStorage.GetAutoRecoveryDetails();
            // The null-conditional returns null when no recovery details are stored.
            return autoRecoveryDetails?.ConnectionId.ToString();
        }
    }
}
