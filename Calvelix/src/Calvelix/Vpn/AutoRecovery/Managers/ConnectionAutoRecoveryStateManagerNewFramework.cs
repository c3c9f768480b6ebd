/*
 * Keeps the stored auto-recovery status in step with VPN events. A non-manual connection that
 * reaches Connected with a known location stores its session id and location as recovery details.
 * An intended disconnect while IsPauseVpnDisabled returns true, or a user logout, turns recovery
 * off. The class holds no state of its own and writes only through the storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using NLogger = NLog.ILogger;
using NLogManager = NLog.LogManager;

namespace Calvelix.Vpn.AutoRecovery.Managers
{
    public class ConnectionAutoRecoveryStateManagerNewFramework :
        IHandle<VpnStateChanged>,
        IHandle<UserLoggedOut>
    {
        private static readonly NLogger _logger = NLogManager.GetCurrentClassLogger();

        private readonly IConnectionAutoRecoveryStorage _autoRecoveryStorage;
        private readonly IVpnConnectionManager _vpnConnectionManager;

        public ConnectionAutoRecoveryStateManagerNewFramework(
            IConnectionAutoRecoveryStorage autoRecoveryStorage,
            IVpnConnectionManager vpnConnectionManager)
        {
            _autoRecoveryStorage = autoRecoveryStorage;
            _vpnConnectionManager = vpnConnectionManager;
        }

        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            await DisableAutoRecovery();
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Manual connections are ignored completely, so neither a manual connect nor a manual
            // disconnect changes the stored status.
            if (message.IsManualConnection)
            {
                return;
            }

            switch (message.State)
            {
                case VpnState.Connected:
                    {
                        // A Connected event without a location leaves the earlier recovery details
                        // as they were.
                        if (message.Location.HasValue)
                        {
                            await EnableAutoRecovery(message.SessionId, message.Location.Value);
                        }

                        break;
                    }
                case VpnState.Disconnected:
                    {
                        // Both conditions must hold. A disconnect that was not intended keeps
                        // recovery enabled. If IsPauseVpnDisabled returns false, the stored
                        // details are also kept. Any other state falls through the switch with no
                        // effect.
                        if (message.IsDoneWithIntent && _vpnConnectionManager.IsPauseVpnDisabled())
                        {
                            await DisableAutoRecovery();
                        }

                        break;
                    }
            }
        }

        private async Task EnableAutoRecovery(Guid connectionId, Location location)
        {
            _logger.Info("Enabling connection auto recovery");
            // The session id becomes ConnectionId. IncompleteVpnStatisticsManagerNewFramework
            // reads this value back as its fallback session id.
            var autoRecoveryDetails = new ConnectionAutoRecoveryDetails { ConnectionId = connectionId, Location = location };
            await _autoRecoveryStorage.UpdateAutoRecoveryStatus(true, autoRecoveryDetails);
        }

        private async Task DisableAutoRecovery()
        {
            _logger.Info("Disabling connection auto recovery");
            // Null details are passed together with false, so disabling carries no connection or
            // location.
            await _autoRecoveryStorage.UpdateAutoRecoveryStatus(false, null);
        }
    }
}
