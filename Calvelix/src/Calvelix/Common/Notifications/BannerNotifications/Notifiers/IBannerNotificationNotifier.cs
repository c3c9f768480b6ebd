/*
 * Shows banner notifications of view model type T in one of four product areas, VPN, antivirus,
 * alternative ID or settings, passing parameters through, and closes banners by type.
 */
using Calvelix.Common.Notifications.BannerNotifications.ViewModels;

namespace Calvelix.Common.Notifications.BannerNotifications.Notifiers;

public interface IBannerNotificationNotifier
{
    Task ShowInVpn<T>(params object[] parameters) where T : BannerNotificationViewModel;

    Task ShowInAntivirus<T>(params object[] parameters) where T : BannerNotificationViewModel;

    Task ShowInAlternativeId<T>(params object[] parameters) where T : BannerNotificationViewModel;

    Task ShowInSettings<T>(params object[] parameters) where T : BannerNotificationViewModel;

    Task CloseAllOfType<T>() where T : BannerNotificationViewModel;
}
