/*
 * Selects which notifier entry point a test exercises, named mostly after IUserNotifier methods.
 */
namespace Calvelix.Common.Notifications.Testing.Models;

public enum TestUserNotifierBehaviorType
{
    ShowNotificationOrDialog,
    ShowProductNotification,
    ShowProductDialog,
    ShowNotification,
    ShowDialog
}
