/*
 * Action and label strings for location-list analytics.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class LocationAnalyticsEvents
{
    public static class Actions
    {
        /// <summary>
        /// Same string as DedicatedIpAnalyticsEvents.Labels.LocationList, held as a separate
        /// constant.
        /// </summary>
        public const string LocationList = nameof(LocationList);
        public const string ClickLatencyLoad = nameof(ClickLatencyLoad);
    }

    public static class Labels
    {
        public const string Locations = nameof(Locations);
        public const string MultiHop = nameof(MultiHop);
        /// <summary>
        /// Literal StaticIP with a capital IP, unlike the constant's name.
        /// </summary>
        public const string StaticIp = "StaticIP";
        public const string LocationsSearch = nameof(LocationsSearch);
    }
}
