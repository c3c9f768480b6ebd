/*
 * Holds one notification category for display; only IsEnabled raises change notifications, and the
 * other values are set once at creation.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Settings.ViewModels;

public class NotificationCategoryModel : PropertyChangedBase
{
    private bool _isEnabled;

    public required string Title { get; init; }

    public required string Description { get; init; }

    public required NotificationCategoryType CategoryType { get; init; }

    /// <summary>
    /// Marked required, so every initializer must supply a starting value.
    /// </summary>
    public required bool IsEnabled
    {
        get => _isEnabled;
        set => Set(ref _isEnabled, value);
    }
}
