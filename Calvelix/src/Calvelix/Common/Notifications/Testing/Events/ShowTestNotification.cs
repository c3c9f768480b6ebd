/*
 * Immutable record describing a test notification request: category, type, product, notifier
 * behavior and two flags, all of which must be set when it is created.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Testing.Models;

namespace Calvelix.Common.Notifications.Testing.Events;

public record ShowTestNotification
{
    /// <summary>
    /// Explicit record copy constructor used by with-expressions; SetsRequiredMembers tells the
    /// compiler it fills the required properties, so it must copy each one.
    /// </summary>
    [SetsRequiredMembers]
    protected ShowTestNotification(ShowTestNotification original)
    {
        Category = original.Category;
        Type = original.Type;
        Product = original.Product;
        UserNotifierBehavior = original.UserNotifierBehavior;
        IsTurnOffEnabled = original.IsTurnOffEnabled;
        IsGeneric = original.IsGeneric;
    }

    /// <summary>
    /// Callers must still set all six required properties in an object initializer.
    /// </summary>
    public ShowTestNotification()
    {
    }

    public required NotificationCategoryType Category { get; init; }

    public required NotificationType Type { get; init; }

    public required ProductType Product { get; init; }

    public required TestUserNotifierBehaviorType UserNotifierBehavior { get; init; }

    public required bool IsTurnOffEnabled { get; init; }

    public required bool IsGeneric { get; init; }
}
