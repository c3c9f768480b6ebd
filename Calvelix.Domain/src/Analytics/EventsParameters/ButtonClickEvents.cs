/*
 * Button-click action and label strings for multi-hop and location-list events.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class ButtonClickEvents
{
    public static class Actions
    {
        /// <summary>
        /// Literal with a lowercase h in Multihop, so its value differs from the constant's name.
        /// </summary>
        public const string DynamicMultiHopChangeExit = "DynamicMultihopChangeExit";
        public const string DynamicMultiHopChangeExitId = "DynamicMultihopChangeExitId";
        public const string LocationCountryList = nameof(LocationCountryList);
    }

    public static class Labels
    {
        public const string DynamicMultiHop = "dynamic_multihop";
    }
}
