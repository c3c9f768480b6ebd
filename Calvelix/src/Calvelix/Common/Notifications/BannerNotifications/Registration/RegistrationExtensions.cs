/*
 * Adds the banner notification services to an Autofac container: the notifier under the interfaces
 * it implements, and the two banner view models, then returns the same builder so calls can be
 * chained.
 */
using Autofac;
using Calvelix.Common.Notifications.BannerNotifications.Notifiers;
using Calvelix.Common.Notifications.BannerNotifications.ViewModels;
using Calvelix.Common.Registration;

namespace Calvelix.Common.Notifications.BannerNotifications.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterBannerNotifications(this ContainerBuilder builder)
        {
            builder.RegisterType<BannerNotificationNotifier>().AsImplementedInterfaces();

            // One shared main view model, so every banner message reaches the same set of
            // per-router conductors.
            builder.RegisterViewModel<BannerNotificationsMainViewModel>().SingleInstance();
            builder.RegisterViewModel<BannerNotificationsViewModel>();
            return builder;
        }
    }
}
