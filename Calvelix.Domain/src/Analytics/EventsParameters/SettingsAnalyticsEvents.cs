/*
 * Holds the action and label strings for general settings analytics. Each label comes in an off
 * and on pair for security recommendation and onboarding notifications. The onboarding labels'
 * values say help with setting up instead of onboarding.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;
public class SettingsAnalyticsEvents
{
    public static class Actions
    {
        public const string General = "general";
    }
    public static class Labels
    {
        public const string NotificationsOffSecurityRecommendations = "notifications_off_security_recommendations";
        public const string NotificationsOnSecurityRecommendations = "notifications_on_security_recommendations";
        public const string NotificationsOffOnboarding = "notifications_off_help_with_setting_up";
        public const string NotificationsOnOnboarding = "notifications_on_help_with_setting_up";
    }
}
