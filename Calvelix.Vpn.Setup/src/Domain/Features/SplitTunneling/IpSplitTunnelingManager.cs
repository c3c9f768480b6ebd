/*
 * Turns IP split tunneling on and off in response to login, logout, VPN state changes and
 * whitelister updates. The whitelister flag and website list arrive through their own listener
 * callbacks and are only cached here. The VPN state is cached too, and the client is only asked to
 * enable split tunneling while that state is Connecting. Settings calls persist the user's choice.
 * The "WithoutSaving" path stops the client and its driver on logout or disconnect but leaves
 * stored settings unchanged. Some domain errors are reported through
 * OnUpdateWhitelisterDomainException, and others are swallowed.
 */
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Domain.Features.SplitTunneling
{
    public class IpSplitTunnelingManager :
       IListenUserLogin,
       IListenUserLogout,
       IListenWebsitesWhitelisterStatusChanged,
       IListenWhitelistedWebsitesChanged,
       IListenVpnStateChange
    {
        private readonly IIpSplitTunnelingClient ipSplitTunnelingClient;

        private readonly SettingsStorage settingsStorage;

        /// <summary>
        /// Last state received through OnVpnStateChange; Connected or any other value blocks client
        /// enable calls, only Connecting allows them.
        /// </summary>
        private VpnState vpnState;
        private bool isWhitelisterOn;

        /// <summary>
        /// Holds the caller's list by reference. EnableIpSplitTunneling and the login handler rely
        /// on OnWhitelistedWebsitesChanged having run first.
        /// </summary>
        private List<string> whitelistedWebsites;

        public IpSplitTunnelingManager(IIpSplitTunnelingClient ipSplitTunnelingClient, SettingsStorage settingsStorage)
        {
            this.ipSplitTunnelingClient = ipSplitTunnelingClient;
            this.settingsStorage = settingsStorage;
        }

        /// <summary>
        /// Raised with domain errors caught in DisableIpSplitTunneling and OnUserLoggedIn; the
        /// other handlers drop such errors silently.
        /// </summary>
        public event EventHandler<DomainException> OnUpdateWhitelisterDomainException;

        /// <summary>
        /// Persists the list first, then pushes it to the client only while connecting; in any
        /// other state only the saved setting changes.
        /// </summary>
        public async Task UpdateIpSplitTunneling(string[] websites)
        {
            await settingsStorage.SaveSplitTunnelingWebsites(websites.ToList());

            if (vpnState == VpnState.Connecting)
            {
                await ipSplitTunnelingClient.EnableIpSplitTunneling(websites);
            }
        }

        public async Task EnableIpSplitTunneling()
        {
            await settingsStorage.SaveIpSplitTunnelingEnabled(true);

            if (vpnState == VpnState.Connecting)
            {
                await ipSplitTunnelingClient.EnableIpSplitTunneling(whitelistedWebsites.ToArray());
            }
        }

        public async Task DisableIpSplitTunneling()
        {
            try
            {
                // Saving comes before the client call, so the disabled setting is stored even if
                // the client then fails; that failure goes to the event instead of being thrown.
                await settingsStorage.SaveIpSplitTunnelingEnabled(false);
                await ipSplitTunnelingClient.DisableIpSplitTunneling();
            }
            catch (DomainException domainException)
            {
                OnUpdateWhitelisterDomainException?.Invoke(this, domainException);
            }
        }

        /// <summary>
        /// Turns off the client and stops its driver without touching stored settings; domain
        /// errors are swallowed.
        /// </summary>
        public async Task DisableIpSplitTunnelingWithoutSaving()
        {
            try
            {
                await ipSplitTunnelingClient.DisableIpSplitTunneling();
                await ipSplitTunnelingClient.StopDriver();
            }
            catch (DomainException)
            {
            }
        }

        /// <summary>
        /// While the whitelister is on, login re-saves the cached list and reapplies it if the VPN
        /// is connecting at that moment.
        /// </summary>
        public async void OnUserLoggedIn(User user)
        {
            try
            {
                if (isWhitelisterOn)
                {
                    await UpdateIpSplitTunneling(whitelistedWebsites.ToArray());
                }
            }
            catch (DomainException domainException)
            {
                OnUpdateWhitelisterDomainException?.Invoke(this, domainException);
            }
        }

        public async void OnUserLoggedOut()
        {
            try
            {
                await DisableIpSplitTunnelingWithoutSaving();
            }
            catch (DomainException)
            {
            }
        }

        public async void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            try
            {
                // Stored before the switch so the calls below see the new state: on Connecting,
                // EnableIpSplitTunneling finds vpnState equal to Connecting and reaches the
                // client.
                vpnState = args.State;

                switch (args.State)
                {
                    case VpnState.Connecting:
                        if (isWhitelisterOn)
                        {
                            await EnableIpSplitTunneling();
                        }
                        break;
                    // Only Connecting and Disconnected act; any other state just updates vpnState.
                    case VpnState.Disconnected:
                        if (isWhitelisterOn)
                        {
                            await DisableIpSplitTunnelingWithoutSaving();
                        }
                        break;
                }
            }
            catch (DomainException)
            {
            }
        }

        public void OnWebsitesWhitelisterStatusChanged(bool isOn)
        {
            isWhitelisterOn = isOn;
        }

        public void OnWhitelistedWebsitesChanged(List<string> domains)
        {
            whitelistedWebsites = domains;
        }
    }
}
