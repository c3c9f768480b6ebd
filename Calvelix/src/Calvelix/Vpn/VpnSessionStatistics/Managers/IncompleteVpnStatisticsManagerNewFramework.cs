/*
 * Marks in-progress VPN session statistics as ready, with the current UTC time, whenever the VPN
 * service becomes available. The session id comes from the service's live connection state. If
 * that has none, it falls back to the connection id stored by the auto-recovery storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Vpn.VpnSessionStatistics.Managers
{
    public class IncompleteVpnStatisticsManagerNewFramework :
        IHandle<VpnServiceAvailabilityChanged>
    {
        private readonly IVpnSessionAnalyticsRepository _vpnStatisticsRepository;
        private readonly IConnectionAutoRecoveryStorage _autoRecoveryStorage;
        private readonly IVpnConnectionClient _vpnConnectionClient;
        private readonly ITimeProvider _timeProvider;

        public IncompleteVpnStatisticsManagerNewFramework(
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            IConnectionAutoRecoveryStorage autoRecoveryStorage,
            IVpnConnectionClient vpnConnectionClient,
            ITimeProvider timeProvider)
        {
            _vpnStatisticsRepository = vpnStatisticsRepository;
            _autoRecoveryStorage = autoRecoveryStorage;
            _vpnConnectionClient = vpnConnectionClient;
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Only a change to available does anything. Losing the service is ignored.
            if (!message.IsConnected)
            {
                return;
            }

            var connectionIdResult = await _vpnConnectionClient.GetVpnConnectionState();
            // A null ConnectionDetails maps to a null id. GetValueOrDefault then gives null for a
            // string.
            var activeSessionId = connectionIdResult
                .Map(a => a.ConnectionDetails?.ConnectionId.ToString())
                .GetValueOrDefault();

            var autoRecoverySessionId = await GetAutoRecoverySessionId();
            // The live connection takes priority over stored recovery details. If both are null, a
            // null session id is passed to the repository.
            var sessionId = activeSessionId ?? autoRecoverySessionId;
            var nowUtc = _timeProvider.NowUtc();

            await _vpnStatisticsRepository.UpdateInProgressStatisticsToReady(sessionId, nowUtc);
        }

        private async Task<string?> GetAutoRecoverySessionId()
        {
            var autoRecoveryDetails = await _autoRecoveryStorage.GetAutoRecoveryDetails();
            // Missing recovery details give a null id rather than an exception.
            return autoRecoveryDetails?.ConnectionId.ToString();
        }
    }
}
