/*
 * Turns VPN state changes into timed analytics events tied to the latest connect intent. A connect
 * request stores its label and fires two intent events. The state callback restarts a stopwatch on
 * Connecting. When Connected or Disconnected comes straight after Connecting, it fires success or
 * cancel events carrying the elapsed seconds. Each event is sent twice: once plain, and once as a
 * location variant with address information and without user info. Every call is fire-and-forget,
 * and the label resets to Unknown after any Connected or Disconnected.
 */
using System.Diagnostics;
using Calvelix.Domain.Analytics.PauseVpn;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Domain.Analytics
{
    public class ConnectionIntentAnalytics : IConnectionIntentAnalytics
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly Stopwatch _stopwatch = new();
        /// <summary>
        /// Label of the latest connect intent. It holds the enum's default until
        /// TriggerVpnConnectIntentEvent runs.
        /// </summary>
        private ConnectionChangeIntent _vpnConnectionChangeEventLabel;
        private VpnState _lastState = VpnState.Disconnected;

        public ConnectionIntentAnalytics(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public void TriggerVpnConnectIntentEvent(ConnectionChangeIntent analyticsLabel)
        {
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectIntent, analyticsLabel).Forget();
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectIntentLocation, analyticsLabel, isWithAddressInformation: true, isWithUserInfo: false).Forget();
            _vpnConnectionChangeEventLabel = analyticsLabel;
        }

        public void TriggerVpnConnectionEvents(VpnState vpnState)
        {
            switch (vpnState)
            {
                case VpnState.Connecting:
                    // Restart rather than Start, so a repeated Connecting resets the timer instead
                    // of adding to it.
                    _stopwatch.Restart();
                    break;
                case VpnState.Connected:
                    if (_lastState == VpnState.Connecting)
                    {
                        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnected, _vpnConnectionChangeEventLabel, 
                                _stopwatch.Elapsed.TotalSeconds.RoundDuration())
                            .Forget();
                        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectedLocation, _vpnConnectionChangeEventLabel,
                                _stopwatch.Elapsed.TotalSeconds.RoundDuration(),
                                isWithAddressInformation: true, isWithUserInfo: false)
                            .Forget();
                        _stopwatch.Stop();
                    }
                    // The label is reset even when no event fired, so a later connect with no new
                    // intent reports Unknown.
                    _vpnConnectionChangeEventLabel = ConnectionChangeIntent.Unknown;
                    break;
                case VpnState.Disconnected:
                    if (_lastState == VpnState.Connecting)
                    {
                        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectCancel, _vpnConnectionChangeEventLabel,
                                _stopwatch.Elapsed.TotalSeconds.RoundDuration())
                            .Forget();
                        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectCancelLocation, _vpnConnectionChangeEventLabel,
                                _stopwatch.Elapsed.TotalSeconds.RoundDuration(),
                                isWithAddressInformation: true, isWithUserInfo: false)
                            .Forget();
                        _stopwatch.Stop();
                    }
                    _vpnConnectionChangeEventLabel = ConnectionChangeIntent.Unknown;
                    break;
            }

            // This runs for every state, including ones the switch ignores, and after the checks,
            // so those checks compare against the previous state.
            _lastState = vpnState;

        }
    }
}
