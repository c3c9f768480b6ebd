/*
 * Keeps the stored auto-recovery record in step with VPN, logout and shutdown events. When an
 * automatic connection reaches Connected with a known location, it turns recovery on and stores
 * the session id and location. An intentional Disabled state while IsPauseVpnDisabled reports
 * true, or a user logout, turns recovery off. A shutdown-type session ending stamps the current
 * UTC time with offset into storage. Manual connections are ignored entirely, so they never change
 * the stored status, and every write goes through the injected storage, since the class holds no
 * state of its own.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using NLog;
using Calvelix.Application.Events.MachineShutdown;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Vpn.AutoRecovery.Managers
{
    public class ConnectionAutoRecoveryStateManager : IHandle<VpnStateChanged>, IHandle<UserLoggedOut>, IHandle<MachineSessionEnding>
    {
        private readonly IConnectionAutoRecoveryStorage _autoRecoveryStorage;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ITimeProvider _timeProvider;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public ConnectionAutoRecoveryStateManager(IConnectionAutoRecoveryStorage autoRecoveryStorage,
            IVpnConnectionManager vpnConnectionManager,
            ITimeProvider timeProvider)
        {
            _autoRecoveryStorage = autoRecoveryStorage;
            _vpnConnectionManager = vpnConnectionManager;
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(MachineSessionEnding message, CancellationToken cancellationToken)
        {
            // Only a shutdown records a timestamp; logoff and any other reason leave the stored
            // details untouched.
            if (message.Reason != ReasonSessionEnding.Shutdown)
            {
                return;
            }

            await _autoRecoveryStorage.UpdateAutoRecoveryShutdownDetails(_timeProvider.NowUtcWithOffset());
            _logger.Info("Updated recovery information with shutdown event");
        }


        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            await DisableAutoRecovery();
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Returning here means a manually started connection neither enables nor disables
            // recovery, whatever state it reports.
            if (message.IsManualConnection)
            {
                return;
            }

            switch (message.State)
            {
                // connected
                case VpnState.Connected:
                    // A Connected message without a location stores nothing, so the previously
                    // stored status and details stay as they were.
                    if (message.Location.HasValue)
                    {
                        await EnableAutoRecovery(message.SessionId, message.Location.Value);
                    }

                    break;
                // pause
                case VpnState.Disabled:
                    // Both conditions must hold; an unintended disable, or one while
                    // IsPauseVpnDisabled returns false, leaves recovery enabled.
                    if (message.IsDoneWithIntent && _vpnConnectionManager.IsPauseVpnDisabled())
                    {
                        await DisableAutoRecovery();
                    }

                    break;
            }
        }

        private async Task EnableAutoRecovery(Guid connectionId, Location location)
        {
            _logger.Info("Enabling connection auto recovery");
            var autoRecoveryDetails = new ConnectionAutoRecoveryDetails
            {
                ConnectionId = connectionId,
                Location = location
            };
            await _autoRecoveryStorage.UpdateAutoRecoveryStatus(true, autoRecoveryDetails);
        }

        private async Task DisableAutoRecovery()
        {
            _logger.Info("Disabling connection auto recovery");
            await _autoRecoveryStorage.UpdateAutoRecoveryStatus(false, null);
        }
    }
}
