/*
 * Action and label strings for location-list analytics, covering the list, the multi-hop and
 * static IP views, search, and click latency loading.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class LocationAnalyticsEvents
    {
        public static class Actions
        {
            public const string LocationList = "LocationList";
            public const string ClickLatencyLoad = "ClickLatencyLoad";
        }

        public static class Labels
        {
            public const string Locations = "Locations";
            public const string MultiHop = "MultiHop";
            /// <summary>
            /// The value ends in upper-case IP.
            /// </summary>
            public const string StaticIp = "StaticIP";
            public const string LocationsSearch = "LocationsSearch";
        }
    }
}
