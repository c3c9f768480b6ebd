/*
 * Action and label strings for dedicated-IP analytics.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class DedicatedIpAnalyticsEvents
{
    public static class Actions
    {
        /// <summary>
        /// These literals spell IP in capitals, so values such as DedicatedIPActivate differ from
        /// constant names such as DedicatedIpActivate; DedicatedIPMigration uses nameof instead.
        /// </summary>
        public const string LearnMore = "DedicatedIPLearnMore";
        public const string DedicatedIpActivate = "DedicatedIPActivate";
        public const string DedicatedIpRemoveToken = "DedicatedIPRemoveToken";
        public const string DedicatedIpUnexpectedIssue = "DedicatedIPUnexpectedIssue";
        public const string DedicatedIPMigration = nameof(DedicatedIPMigration);
    }

    public static class Labels
    {
        public const string LocationList = nameof(LocationList);
        /// <summary>
        /// Literal DedicatedIP, not the constant's name DedicatedIp.
        /// </summary>
        public const string DedicatedIp = "DedicatedIP";
        public const string Success = nameof(Success);
        public const string InvalidToken = nameof(InvalidToken);
        public const string Fail = nameof(Fail);
    }
}
