/*
 * Fills the entry side of the session record from VPN state changes. On Connecting it stores the
 * entry country code, location name and server hostname, and on Connected it stores the resolved
 * server IP. Events without a location, and all other states, leave the record untouched.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class VpnEntryAnalyticsTracker : AnalyticsTracker, IHandle<VpnStateChanged>
    {
        public VpnEntryAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker)
            : base(analyticsStorage, sessionAnalyticsTracker) { }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            if (!message.Location.HasValue)
            {
                return Task.CompletedTask;
            }

            var location = message.Location.Value;

            switch (message.State)
            {
                case VpnState.Connecting:
                    this.UpdateSessionAnalytics((System.Action<VpnSessionAnalytics>)(a =>
                    {
                        // For a multihop location all three entry fields come from its transit
                        // location. Other location types use their own code, name and connection
                        // name.
                        a.EntryCountryCode = location.Type == LocationType.Multihop ? GetTransitLocationCode(location) : location.Code;
                        a.EntryLocationName = location.Type == LocationType.Multihop ? GetTransitLocationName(location) : location.Name;
                        a.EntryServerHostname = location.Type == LocationType.Multihop ? GetTransitLocationHostname(location) : location.ConnectionName;
                    }));
                    break;
                case VpnState.Connected:
                    this.UpdateSessionAnalytics((System.Action<VpnSessionAnalytics>)(a =>
                    {
                        a.EntryServerIp = location.ResolvedIp;
                    }));
                    break;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each of these helpers returns an empty string rather than null when the multihop
        /// location carries no transit location.
        /// </summary>
        private static string GetTransitLocationCode(Location location) => 
            !location.TransitLocation.HasValue ? string.Empty : location.TransitLocation.Value.Code;

        private static string GetTransitLocationName(Location location) => 
            !location.TransitLocation.HasValue ? string.Empty : location.TransitLocation.Value.Name;

        private static string GetTransitLocationHostname(Location location) => 
            !location.TransitLocation.HasValue ? string.Empty : location.TransitLocation.Value.ConnectionName;
    }
}
