/*
 * Label strings for split-tunneling analytics: IP, app and website split-tunnel messages,
 * whitelisted-website additions, edits and removals, and whitelister start or settings-update
 * failures. Every value comes from nameof, so each equals its constant's name and renaming a
 * constant changes what is recorded.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class BypasserAnalyticsEvents
{
    public static class Labels
    {
        public const string IpSplitTunneling = nameof(IpSplitTunneling);
        public const string AppSplitReconnectMessage = nameof(AppSplitReconnectMessage);
        public const string AppSplitInfoMessage = nameof(AppSplitInfoMessage);
        public const string WebSplitReconnectMessage = nameof(WebSplitReconnectMessage);
        public const string WebSplitInfoMessage = nameof(WebSplitInfoMessage);
        public const string AddWhitelistedWebsite = nameof(AddWhitelistedWebsite);
        public const string EditWhitelistedWebsite = nameof(EditWhitelistedWebsite);
        public const string RemoveWhitelistedWebsite = nameof(RemoveWhitelistedWebsite);
        public const string StartWhitelisterForWebpagesFailed = nameof(StartWhitelisterForWebpagesFailed);
        public const string UpdateWhitelisterForAppsSettingsFailed = nameof(UpdateWhitelisterForAppsSettingsFailed);
    }
}
