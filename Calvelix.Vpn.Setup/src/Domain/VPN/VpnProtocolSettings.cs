/*
 * Decides whether, and how, to apply a change of the saved VPN protocol. State-change
 * notifications keep track of the protocol of the live connection. CanSave compares that tracked
 * protocol with the requested one to say whether a reconnect is needed. ForceSave then acts on the
 * verdict: it either saves directly, or disconnects, saves and reconnects to the most recent
 * location, in both cases optionally turning off app split tunneling first.
 */
namespace Calvelix.Domain.VPN
{
    using System;
    using System.Threading.Tasks;
    using Functional;
    using Settings;
    using Features.SplitTunneling;
    using ServiceContracts.PauseVpn;

    public class VpnProtocolSettings : IListenVpnStateChange
    {
        private readonly SettingsStorage settingsStorage;
        private readonly IVpnConnectionManager vpnConnectionManager;
        private readonly AppSplitTunnelingManager appSplitTunnelingManager;
        private readonly IpSplitTunnelingManager ipSplitTunnelingManager;
        /// <summary>
        /// Protocol from the last state change that was not Disconnected. It keeps its default
        /// until the first such event and is not cleared on disconnect.
        /// </summary>
        private VpnProtocol protocol;

        public VpnProtocolSettings(SettingsStorage settingsStorage, IVpnConnectionManager vpnConnectionManager,
            AppSplitTunnelingManager appSplitTunnelingManager, IpSplitTunnelingManager ipSplitTunnelingManager)
        {
            this.settingsStorage = settingsStorage;
            this.vpnConnectionManager = vpnConnectionManager;
            this.appSplitTunnelingManager = appSplitTunnelingManager;
            this.ipSplitTunnelingManager = ipSplitTunnelingManager;
        }

        public VpnState GetCurrentState => vpnConnectionManager.VpnState;

        public CanSaveVpnProtocolResult CanSave(VpnProtocol vpnProtocol)
        {
            // Never returns the NeedToDisableAppSplitTunneling flag, so callers must add that
            // value themselves before calling ForceSave.
            return ShouldReconnect(vpnProtocol) ? CanSaveVpnProtocolResult.NeedToReconnect : CanSaveVpnProtocolResult.CanSave;
        }

        public async Task ForceSave(VpnProtocol vpnProtocol, CanSaveVpnProtocolResult canEnable)
        {
            switch (canEnable)
            {
                case CanSaveVpnProtocolResult.CanSave:
                {
                    await settingsStorage.SaveProtocol(vpnProtocol);
                    break;
                }

                case CanSaveVpnProtocolResult.NeedToReconnect:
                {
                    await SaveProtocol(vpnProtocol);
                    break;
                }

                case CanSaveVpnProtocolResult.NeedToDisableAppSplitTunneling:
                {
                    // App split tunneling is disabled for both argument values, false then true,
                    // and then the protocol is saved without reconnecting.
                    await appSplitTunnelingManager.DisableAppSplitTunneling(false);
                    await appSplitTunnelingManager.DisableAppSplitTunneling(true);
                    await settingsStorage.SaveProtocol(vpnProtocol);
                    break;
                }
                // The result is treated as flags: this combined value runs the split-tunneling
                // disable and then the disconnect, save and reconnect. Any other combination falls
                // to default and throws.
                case CanSaveVpnProtocolResult.NeedToReconnect | CanSaveVpnProtocolResult.NeedToDisableAppSplitTunneling:
                {
                    await appSplitTunnelingManager.DisableAppSplitTunneling(false);
                    await appSplitTunnelingManager.DisableAppSplitTunneling(true);
                    await SaveProtocol(vpnProtocol);
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(canEnable), canEnable, null);
            }
        }

        public async Task Reconnect()
        {
            // Connects to the current MostRecentLocation with "ui" as the source argument and
            // leaves the saved protocol unchanged.
            await vpnConnectionManager.Connect(vpnConnectionManager.MostRecentLocation, "ui");
        }

        private async Task SaveProtocol(VpnProtocol vpnProtocol)
        {
            // The location is read before Disconnect runs, so the reconnect uses the location as
            // it was at that moment.
            var mostRecentLocation = vpnConnectionManager.MostRecentLocation;
            // The save happens only after the disconnect completes, and the connect only after the
            // save, so the new connection is made after the new protocol is stored.
            await vpnConnectionManager.Disconnect("protocol-update", true);
            await settingsStorage.SaveProtocol(vpnProtocol);
            await vpnConnectionManager.Connect(mostRecentLocation, "protocol-update");
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // Disconnected events are skipped, so the field still holds the protocol of the last
            // active or pending connection.
            if (args.State != VpnState.Disconnected)
            {
                protocol = args.CurrentProtocol;
            }
        }

        private bool ShouldReconnect(VpnProtocol vpnProtocol)
        {
            var state = vpnConnectionManager.VpnState;
            // Example: Disconnected with pause not Enabled returns false at once. Disconnected
            // with pause Enabled, or any other state, falls through, so a tracked protocol that
            // differs from the requested one gives true.
            if (state == VpnState.Disconnected && vpnConnectionManager.PauseVpnState != PauseStates.Enabled)
            {
                return false;
            }

            return protocol != vpnProtocol;
        }
    }
}
