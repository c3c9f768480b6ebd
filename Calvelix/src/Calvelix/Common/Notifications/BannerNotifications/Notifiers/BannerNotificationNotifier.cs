/*
 * Turns requests to show or close banner notifications into messages published on the UI thread
 * through the event aggregator, keeping no state beyond the aggregator. Each Show method fixes one
 * router and hands the banner's view-model type and parameters to ShowInRouter, which packs them
 * into a ShowBannerNotification. CloseAllOfType publishes a CloseBannerNotifications that names
 * only a banner type and no router.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.BannerNotifications.Messages;
using Calvelix.Common.Notifications.BannerNotifications.ViewModels;
using Calvelix.Domain.Application;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Notifications.BannerNotifications.Notifiers
{
    public class BannerNotificationNotifier : IBannerNotificationNotifier
    {
        private readonly IEventAggregator _eventAggregator;

        public BannerNotificationNotifier(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// With no arguments, params supplies an empty array, so Parameters is never null from
        /// these calls.
        /// </summary>
        public async Task ShowInVpn<T>(params object[] parameters) where T : BannerNotificationViewModel 
            => await ShowInRouter<T>(RouterType.Vpn, parameters);

        public async Task ShowInAntivirus<T>(params object[] parameters) where T : BannerNotificationViewModel 
            => await ShowInRouter<T>(RouterType.AntivirusMain, parameters);

        public async Task ShowInAlternativeId<T>(params object[] parameters) where T : BannerNotificationViewModel 
            => await ShowInRouter<T>(RouterType.AlternativeId, parameters);

        public async Task ShowInSettings<T>(params object[] parameters) where T : BannerNotificationViewModel 
            => await ShowInRouter<T>(RouterType.Settings, parameters);

        public async Task CloseAllOfType<T>() where T : BannerNotificationViewModel
        {
            var message = new CloseBannerNotifications { NotificationType = typeof(T) };
            await _eventAggregator.PublishOnUIThreadAsync(message);
        }

        /// <summary>
        /// The banner travels as a Type value plus raw parameters; no view-model instance is
        /// created here.
        /// </summary>
        private async Task ShowInRouter<T>(RouterType router, object[] parameters) where T : BannerNotificationViewModel
        { 
            var message = new ShowBannerNotification { RouterType = router, NotificationType = typeof(T), Parameters = parameters};
            await _eventAggregator.PublishOnUIThreadAsync(message);
        }
    }
}
