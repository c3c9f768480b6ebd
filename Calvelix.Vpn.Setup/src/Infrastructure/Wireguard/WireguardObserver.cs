/*
 * Runs a daily WireGuard key check only while a user is logged in and the current protocol is one
 * of the two WireGuard variants. Login, logout and protocol-change notifications update two flags
 * and start or stop the shared timer, and every start also runs an immediate check. Separately,
 * when the helper client reports that token renewal failed, any VPN connection that is not already
 * disconnected is closed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Errors;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Infrastructure.Wireguard
{
    public class WireguardObserver :
        IListenUserLogin,
        IListenUserLogout,
        IListenVpnProtocolChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IWireguardClient mainWgClient;
        private readonly WireguardKeys wireguardKeys;
        private readonly IVpnConnectionManager vpnConnectionManager;
        private readonly ITimer timer;

        private bool isLoggedIn;
        /// <summary>
        /// Holds the enum default until the first protocol notification, and OnUserLoggedIn tests
        /// this field, so the order of login and protocol notifications decides whether a login
        /// starts the checker.
        /// </summary>
        private VpnProtocol currentProtocol;

        public WireguardObserver(
            IVpnConnectionManager vpnConnectionManager,
            WireguardKeys wireguardKeys,
            IHelperWireguardClient helperWgClient,
            IWireguardClient mainWgClient,
            ITimer timer)
        {
            this.vpnConnectionManager = vpnConnectionManager;
            this.wireguardKeys = wireguardKeys;
            this.mainWgClient = mainWgClient;
            this.timer = timer;

            // Subscribed in the constructor, so the disconnect on failed token renewal happens
            // regardless of login or protocol state.
            helperWgClient.OnTokensExpired += OnTokensExpired;
        }

        /// <summary>
        /// async void, so the notifier does not wait for the immediate key check to finish.
        /// </summary>
        public async void OnVpnProtocolChanged(VpnProtocol protocol)
        {
            currentProtocol = protocol;

            // Both conditions must hold; switching to another protocol, or changing protocol while
            // logged out, stops the timer.
            if (isLoggedIn && (protocol == VpnProtocol.WireGuard || protocol == VpnProtocol.Async_WireGuard))
            {
                await StartWireguardKeyChecker();
            }
            else
            {
                timer.Stop();
            }
        }

        public async void OnUserLoggedIn(User user)
        {
            isLoggedIn = true;

            if (currentProtocol == VpnProtocol.WireGuard || currentProtocol == VpnProtocol.Async_WireGuard)
            {
                await StartWireguardKeyChecker();
            }
        }

        public void OnUserLoggedOut()
        {
            isLoggedIn = false;
            timer.Stop();
        }

        private void OnTokensExpired(object sender, AuthenticationTokenRenewFailEventArgs e)
        {
            TryDisconnect();
        }

        private async void TryDisconnect()
        {
            // Skipped when already disconnected; the string passed names this observer as the
            // source of the disconnect.
            if (vpnConnectionManager.VpnState != VpnState.Disconnected)
                await vpnConnectionManager.Disconnect("WgObserver");
        }

        private async Task StartWireguardKeyChecker()
        {
            try
            {
                // The timer is started before the immediate check, so a DomainException from that
                // check is logged and the daily schedule is still in place.
                StartWireguardKeyCheckTimer();
                await wireguardKeys.CheckKeys(false, mainWgClient, new CancellationToken());
            }
            catch (DomainException e)
            {
                Logger.Error(e, "Error during WG key verification timer tick");
            }
        }

        private void StartWireguardKeyCheckTimer()
        {
            // Each tick runs the same check as the immediate one, with false as the first argument
            // and a new default CancellationToken that can never be cancelled.
            timer.Start(TimeSpan.FromDays(1), CheckWireguardKeys);
        }

        private Task CheckWireguardKeys()
        {
            return wireguardKeys.CheckKeys(false, mainWgClient, new CancellationToken());
        }
    }
}
