/*
 * Notification settings: the name of their configuration section and one required switch that
 * enables a test trigger.
 */
namespace Calvelix.Common.Notifications.Options;

public record NotificationOptions
{
    public const string ConfigurationSection = "notifications";

    public required bool IsTestNotificationTriggerEnabled { get; init; }
}
