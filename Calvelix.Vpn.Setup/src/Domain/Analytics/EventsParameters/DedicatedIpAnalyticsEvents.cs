/*
 * Action and label strings for dedicated IP analytics events: learning more, activating, removing
 * a token and unexpected issues. The labels give where the event happened and its outcome.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class DedicatedIpAnalyticsEvents
    {
        public static class Actions
        {
            /// <summary>
            /// The value keeps the DedicatedIP prefix even though the constant name drops it.
            /// </summary>
            public const string LearnMore = "DedicatedIPLearnMore";
            public const string DedicatedIpActivate = "DedicatedIPActivate";
            public const string DedicatedIpRemoveToken = "DedicatedIPRemoveToken";
            public const string DedicatedIpUnexpectedIssue = "DedicatedIPUnexpectedIssue";
        }

        public static class Labels
        {
            public const string Dialog = "Dialog";
            public const string LocationList = "LocationList";
            public const string DedicatedIp = "DedicatedIP";
            public const string Success = "Success";
            public const string InvalidToken = "InvalidToken";
        }
    }
}
