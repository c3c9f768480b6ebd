/*
 * Records which server a VPN session entered through by writing entry fields into the session
 * analytics as VPN state changes arrive. A Connecting event stores the resolved IP. A Connected
 * event stores code, name and hostname, taken from the transit hop when the location is multi-hop.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.VPN;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Functional;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class VpnEntryAnalyticsTracker : AnalyticsTracker, IHandle<VpnStateChanged>
{
        
    public VpnEntryAnalyticsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository, ISessionAnalyticsTracker sessionAnalyticsTracker)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Events without a location change nothing in analytics, in any state.
        if (message.Location.HasValue is false)
        {
            return;
        }

        var location = message.Location.Value;
            
        switch (message.State)
        {
            case VpnState.Connected:
                await UpdateSessionAnalytics(a =>
                {
                    // For multi-hop, the entry is the transit hop rather than the final location,
                    // so all three fields come from TransitLocation.
                    a.EntryCountryCode = location.Type == LocationType.MultiHop ? GetTransitLocationCode(location) : location.Code;
                    a.EntryLocationName = location.Type == LocationType.MultiHop ? GetTransitLocationName(location) : location.Name;
                    a.EntryServerHostname = location.Type == LocationType.MultiHop ? GetTransitLocationHostname(location) : location.ConnectionName;
                });
                break;
            case VpnState.Connecting:
                // The IP is written while connecting and the other entry fields only on Connected.
                // Any other state writes nothing.
                await UpdateSessionAnalytics(a => a.EntryServerIp = location.ResolvedIp);
                break;
        }
    }
        
    [return: NotNullIfNotNull(nameof(location))]
    private static string? GetTransitLocationCode(Location location)
    {
        // A multi-hop location with no transit hop yields string.Empty rather than null, so the
        // entry field is still overwritten.
        if(location.TransitLocation.HasValue is false)
            return string.Empty;
            
        return location.TransitLocation.Value.Code;
    }

    [return: NotNullIfNotNull(nameof(location))]
    private static string? GetTransitLocationName(Location location)
    {
        if(location.TransitLocation.HasValue is false)
            return string.Empty;
            
        return location.TransitLocation.Value.Name;
    }

    [return: NotNullIfNotNull(nameof(location))]
    private static string? GetTransitLocationHostname(Location location)
    {
        // Same fallback as the code and name helpers, applied to the hostname.
        if(location.TransitLocation.HasValue  is false)
            return string.Empty;
            
        return location.TransitLocation.Value.ConnectionName;
    }
}
