/*
 * Counts IP rotator errors over a VPN session and reports them to analytics when the session ends.
 * A session counts if the rotator was on when the VPN connected or was turned on while it was
 * connected. On the first non-connected state after Connected, such a session sends a
 * "RotatingIpErrors" event with the last location's type and the error count. The count and the
 * session flag are reset at that point, whether or not an event was sent.
 */
using Caliburn.Micro;
using Calvelix.Utilities;
using System.Threading;
using System.Threading.Tasks;
using System;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.IpRotator;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator
{
    public class IpRotatorStatusStatistics : IIpRotatorStatusStatistics,
      IHandle<VpnStateChanged>,
      IHandle<ListenIpRotatorChanged>
    {
        private readonly IAnalyticsController _analyticsController;
        
        /// <summary>
        /// Reset only when a connected session ends, so increments made while disconnected are
        /// included in the next session's report.
        /// </summary>
        private int _ipRotatorErrorCount;
        /// <summary>
        /// The previous VPN state. It makes the Connected-to-other transition act once; later
        /// non-connected states do nothing.
        /// </summary>
        private bool _isLastStateConnected;
        private bool _wasIpRotatorEnabledDuringVpnSession;

        private bool _isIpRotatorEnabled;
        /// <summary>
        /// Holds the location from the last Connected message and is not cleared on disconnect.
        /// </summary>
        private Option<Location> _lastLocation;
        
        public event Action<int> ErrorCountChanged;
        
        public IpRotatorStatusStatistics(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
        {
            _isIpRotatorEnabled = message.IsOn;
            // Turning the rotator off during a session does not clear this flag, so that session
            // still reports.
            if (message.IsOn && _isLastStateConnected)
            {
                _wasIpRotatorEnabledDuringVpnSession = true;
            }
            
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            var isConnected = message.State == VpnState.Connected;

            if (isConnected)
            {
                if (_isIpRotatorEnabled)
                {
                    _wasIpRotatorEnabledDuringVpnSession = true;
                }

                _lastLocation = message.Location; 
            }
            else
            {
                if (_isLastStateConnected)
                {
                    // Example: connect with the rotator off, turn it on, record 3 errors, then
                    // disconnect; one event is sent with count 3 and the count returns to 0.
                    if (_wasIpRotatorEnabledDuringVpnSession)
                    {
                        _analyticsController.TriggerVpnStateEvent("RotatingIpErrors", MapLocationType(_lastLocation), _ipRotatorErrorCount);
                    }

                    _wasIpRotatorEnabledDuringVpnSession = false;
                    _ipRotatorErrorCount = 0;
                }
            }

            _isLastStateConnected = isConnected;
            
            return Task.CompletedTask;
        }

        public void IncrementIpRotatorErrorCount()
        {
            // Interlocked keeps concurrent increments from being lost.
            Interlocked.Increment(ref _ipRotatorErrorCount);
            ErrorCountChanged?.Invoke(_ipRotatorErrorCount);
        }
        
        /// <summary>
        /// IsStatic is checked before the type; a missing location maps to Unknown and any other
        /// type to the general list.
        /// </summary>
        private static ConnectionChangeIntent MapLocationType(Option<Location> location) =>
          location switch
          { 
              { HasValue: false } => ConnectionChangeIntent.Unknown,
              { Value.IsStatic: true } => ConnectionChangeIntent.LocationTypeStaticIp,
              { Value.Type: LocationType.MultiHop } => ConnectionChangeIntent.LocationTypeMultiHop,
              _ => ConnectionChangeIntent.LocationTypeGeneral
          };
    }
}
