/*
 * Collects IP-rotator error counts during a VPN session and sends one analytics event when the
 * connection drops, if rotation was active while connected. Both VPN state changes and rotator
 * toggles can set the error flag. On disconnect the event uses the location saved at connect time,
 * then the flag and count are cleared. For example, connecting with rotation on, three error
 * increments, then disconnecting sends one event with count 3 and resets the count to 0.
 */
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Functional;
using Calvelix.Domain.IpRotator;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using System.Threading;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator
{
    public partial class IpRotatorStatusStatistics : IListenVpnStateChange, IIpRotatorStatusStatistics, IListenIpRotator
    {
        private readonly IAnalyticsController _analyticsController;

        private int _errorCount;
        private bool _vpnIsOn;
        private bool _lastStateWasError;
        private bool _ipRotatingOn;
        private Option<Location> _location;

        public IpRotatorStatusStatistics(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            var isVpnConnected = args.State == VpnState.Connected;

            if (isVpnConnected)
            {
                if (_ipRotatingOn)
                {
                    _lastStateWasError = true;
                }

                _location = args.Location;
            }
            else if (_vpnIsOn)
            {
                if (_lastStateWasError)
                {
                    _analyticsController.TriggerVpnStateEvent(VpnEventLabelError, GetLocation(_location), _errorCount, false, true);
                }

                _lastStateWasError = false;
                _errorCount = 0;
            }

            _vpnIsOn = isVpnConnected;
        }

        public void IncrementIpRotatorErrorCount()
        {
            Interlocked.Increment(ref _errorCount);
        }

        public void OnIpRotatingChanged(bool isOn)
        {
            // Turning rotation off does not clear a flag that is already set.
            _ipRotatingOn = isOn;

            if (isOn && _vpnIsOn)
            {
                _lastStateWasError = true;
            }
        }

        private static string GetLocation(Option<Location> location)
        {
            if (location.HasValue == false) return string.Empty;

            // IsStatic is checked before Type, so a static location reports Static whatever its
            // type; an empty Option or an unlisted type gives an empty string.
            if (location.Value.IsStatic) return "Static";

            switch (location.Value.Type)
            {
                case LocationType.Generic:
                    return "Standard";
                case LocationType.MultiHop:
                    return "Multi-hop";
                case LocationType.Static:
                    return "Static";
                case LocationType.Obfuscated:
                    return "Obfuscated";
                default:
                    return string.Empty;
            }
        }
    }
}
