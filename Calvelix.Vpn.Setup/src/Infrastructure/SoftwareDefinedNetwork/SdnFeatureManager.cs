/*
 * Decides which SDN feature, if any, should run for the current VPN connection, then starts or
 * stops it through the runner. VPN state changes, exit location changes, IP rotation toggles and
 * the WireGuard self-heal event all lead into ChooseFeature, which runs under one lock so the VPN
 * flags, current feature, location and cancellation source change together. Each switch cancels
 * the previous token before issuing a new one, so work started for an earlier choice sees
 * cancellation. The exit location observer is told on each start whether multi-hop is the chosen
 * feature, and on each stop that nothing is active.
 */
using System.Threading;
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    public class SdnFeatureManager : IListenVpnStateChange, IListenIpRotator, IListenExitLocationChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Guards the whole decision in ChooseFeature, since the listener callbacks and the
        /// self-heal event can each trigger it.
        /// </summary>
        private readonly object objectLock = new object();

        private readonly IExitLocationStateObserver exitLocationStateObserver;
        private readonly IIpRotatorFeature ipRotatorFeature;
        private readonly IMultiHopFeature multiHopFeature;
        private readonly ISdnFeatureRunner sdnFeatureRunner;
        private readonly IWireguardSelfHeal wireguardSelfHeal;

        /// <summary>
        /// Replaced on every feature change or stop; its token is handed to the runner, and
        /// cancelling it tells the earlier run to stop its work.
        /// </summary>
        private CancellationTokenSource cts;
        private ISdnFeature currentFeature;
        /// <summary>
        /// Location the current feature was started for, None after a stop; the IP rotation and
        /// self-heal paths reuse it because they carry no location of their own.
        /// </summary>
        private Option<Location> currentLocation;

        private bool isIpRotationOn;
        private bool isManualConnection;
        private bool isOnVpn;

        public SdnFeatureManager(
            IIpRotatorFeature ipRotatorFeature,
            IWireguardSelfHeal wireguardSelfHeal,
            IMultiHopFeature multiHopFeature,
            IExitLocationStateObserver exitLocationStateObserver,
            ISdnFeatureRunner sdnFeatureRunner)
        {
            this.ipRotatorFeature = ipRotatorFeature;
            this.wireguardSelfHeal = wireguardSelfHeal;
            this.multiHopFeature = multiHopFeature;
            this.exitLocationStateObserver = exitLocationStateObserver;
            this.sdnFeatureRunner = sdnFeatureRunner;

            Subscribe();
        }

        public void OnExitLocationChanged(Location location) => ChooseFeature(location);

        public void OnIpRotatingChanged(bool isOn)
        {
            isIpRotationOn = isOn;
            ChooseFeature(currentLocation);
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            isOnVpn = args.State == VpnState.Connected;
            isManualConnection = args.IsManualConnection;
            ChooseFeature(args.Location);
        }

        /// <summary>
        /// Checks run in order: not connected, no location, SDN unavailable, then nothing changed;
        /// any of the first three stops SDN entirely, while the last leaves the running feature
        /// untouched.
        /// </summary>
        private void ChooseFeature(Option<Location> location)
        {
            lock (objectLock)
            {
                if (!isOnVpn)
                {
                    StopSdn();
                    return;
                }

                if (!location.HasValue)
                {
                    StopSdn();
                    return;
                }

                // A null result means no feature applies; it still goes through the start path,
                // where the runner falls back to probing the default SDN unit.
                var sdnFeature = ChooseSdnFeatureForLocation(location.Value);

                if (!location.Value.IsSdnAvailable)
                {
                    Logger.Info("SDN is not available for current location");
                    StopSdn();
                    return;
                }

                if (!IsCurrentFeatureRequireUpdate(location.Value, sdnFeature))
                {
                    Logger.Info("Current SDN feature is already online and configured with current location.");
                    return;
                }

                // The flag is true only when the multi-hop feature was chosen.
                exitLocationStateObserver.Handle(sdnFeature == multiHopFeature, location.Value);
                UpdateCurrentFeatureStateInfo(location, sdnFeature);
                // Read after UpdateCurrentFeatureStateInfo so the runner gets the fresh token, not
                // the one just cancelled.
                var token = cts.Token;
                sdnFeatureRunner.StartSdnFeature(sdnFeature, location.Value, token);
            }
        }

        /// <summary>
        /// An update is needed unless the same feature, null included, is already recorded with a
        /// location of the same Id. Example: multi-hop recorded at Id 7 and asked for multi-hop at
        /// Id 7 gives false; Id 8, or a switch to the IP rotator, gives true.
        /// </summary>
        private bool IsCurrentFeatureRequireUpdate(Location location, ISdnFeature sdnFeature)
        {
            var sameFeature = sdnFeature == currentFeature && currentLocation.HasValue;
            return sameFeature && currentLocation.Value.Id != location.Id || !sameFeature;
        }

        private void StopSdn()
        {
            Logger.Info("Stopping SDN features");
            sdnFeatureRunner.StopSdnFeature();
            exitLocationStateObserver.Handle(false, Option<Location>.None);
            UpdateCurrentFeatureStateInfo(Option<Location>.None, null);
        }

        /// <summary>
        /// Cancelling before replacing the source makes any start or self-heal still holding the
        /// old token stop; the null check covers the first call, when no source exists yet.
        /// </summary>
        private void UpdateCurrentFeatureStateInfo(Option<Location> location, ISdnFeature sdnFeature)
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();
            currentLocation = location;
            currentFeature = sdnFeature;
        }

        /// <summary>
        /// Precedence: a manual connection disables every feature, then the IP rotator wins if
        /// rotation is on and the location supports it, then multi-hop if supported.
        /// </summary>
        private ISdnFeature ChooseSdnFeatureForLocation(Location location)
        {
            if (isManualConnection)
            {
                Logger.Info("Manual server connection, no SDN feature will be used");
                return null;
            }

            if (isIpRotationOn && ipRotatorFeature.IsFeatureAvailableInLocation(location))
            {
                Logger.Info("Ip rotator has been chosen");
                return ipRotatorFeature;
            }

            if (multiHopFeature.IsFeatureAvailableInLocation(location))
            {
                Logger.Info("MultiHop should be chosen");
                return multiHopFeature;
            }

            Logger.Info("No sdn feature was chosen");
            return null;
        }

        private void Subscribe()
        {
            // After a WireGuard self-heal, re-evaluates with the last recorded location so the
            // feature is started again when needed; with no location recorded this path stops SDN.
            wireguardSelfHeal.OnSelfHealFinished += (_, e) =>
            {
                Logger.Info("wireguard self heal timer fired");
                ChooseFeature(currentLocation);
            };
        }
    }
}
