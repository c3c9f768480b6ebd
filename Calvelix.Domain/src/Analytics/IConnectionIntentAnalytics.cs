/*
 * Synchronous contract to record a VPN connect intent and the events for a given VpnState.
 */
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Analytics;

public interface IConnectionIntentAnalytics
{
    void TriggerVpnConnectIntentEvent(ConnectionChangeIntent analyticsLabel);

    void TriggerVpnConnectionEvents(VpnState vpnState);
}
