/*
 * Action and label strings for button-click events about changing the dynamic multi-hop exit. The
 * values spell "Multihop" with a lower-case h, unlike the constant names.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class ButtonClickEvents
    {
        public static class Actions
        {
            public const string DynamicMultiHopChangeExit = "DynamicMultihopChangeExit";
            public const string DynamicMultiHopChangeExitId = "DynamicMultihopChangeExitId";
        }

        public static class Labels
        {
            public const string DynamicMultiHop = "dynamic_multihop";
        }
    }
}
