using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Settings.Notifications;

/// <summary>
/// Record gives value equality; required init-only properties must all be set at creation.
/// </summary>
public record NotificationCategory
{
    /// <summary> Notification category type. </summary>
    public required NotificationCategoryType Type { get; init; }

    /// <summary> True if notification category is enabled. </summary>
    public required bool IsEnabled { get; init; }

    /// <summary> Times the notification was closed. </summary>
    public required int TimesClosed { get; init; }
}
