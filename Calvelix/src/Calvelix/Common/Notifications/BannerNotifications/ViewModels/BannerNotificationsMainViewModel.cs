/*
 * Shows banner notifications separately for each router area and switches which area's banners are
 * visible when the active router changes. Each known RouterType has its own conductor of banners,
 * and this one-active conductor activates only the conductor for the current router. Show messages
 * add a banner to that router's conductor. Close and logout messages close banners across all
 * router conductors. Routers without an entry get an empty conductor, so no banners appear for
 * them.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Notifications.BannerNotifications.Messages;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Common.Notifications.BannerNotifications.ViewModels
{
    public class BannerNotificationsMainViewModel
        : Conductor<BannerNotificationsViewModel>.Collection.OneActive, IHandle<ShowBannerNotification>,
            IHandle<ActiveRouterChanged>, IHandle<UserLoggedOut>, IHandle<CloseBannerNotifications>
    {
        private readonly IViewModelProvider _viewModelProvider;
        /// <summary>
        /// Shown for routers that have no entry in _conductors. It never receives banners, because
        /// show requests only go to mapped conductors.
        /// </summary>
        private readonly BannerNotificationsViewModel _emptyConductor = new();

        /// <summary>
        /// Only these four routers can hold banners. Show requests for any other RouterType are
        /// dropped.
        /// </summary>
        private readonly IReadOnlyDictionary<RouterType, BannerNotificationsViewModel> _conductors =
            new Dictionary<RouterType, BannerNotificationsViewModel>
            {
                [RouterType.AntivirusMain] = new(),
                [RouterType.AlternativeId] = new(),
                [RouterType.Vpn] = new(),
                [RouterType.Settings] = new(),
            };

        public BannerNotificationsMainViewModel(IViewModelProvider viewModelProvider)
        {
            _viewModelProvider = viewModelProvider;
        }

        public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
        {
            TryGetConductor(message.RouterType, out var conductor);
            // An unmapped router still replaces the previous conductor, so banners from the last
            // area are hidden and not left on screen.
            conductor ??= _emptyConductor;
            await ActivateItemAsync(conductor, cancellationToken);
        }

        public async Task HandleAsync(CloseBannerNotifications message, CancellationToken cancellationToken)
        {
            await CloseAllNotificationsOfType(message.NotificationType);
        }

        public async Task HandleAsync(ShowBannerNotification message, CancellationToken cancellationToken)
        {
            // A show request for a router without a conductor is ignored, and no view model is
            // requested.
            if (!TryGetConductor(message.RouterType, out var conductor))
            {
                return;
            }

            var notificationType = message.NotificationType;

            var notification = (BannerNotificationViewModel)_viewModelProvider.GetForView(notificationType, message.Parameters);

            // If the provider returns an instance that is already in this conductor, it is not
            // added again.
            if (conductor.Items.Contains(notification))
            {
                return;
            }

            await conductor.ActivateItemAsync(notification, cancellationToken);
        }

        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            await CloseAllNotifications();
        }

        private bool TryGetConductor(RouterType routerType,
            [NotNullWhen(true)] out BannerNotificationsViewModel? conductor)
        {
            return _conductors.TryGetValue(routerType, out conductor);
        }

        private async Task CloseAllNotifications()
        {
            foreach (var conductor in _conductors.Values)
            {
                // ToArray takes a snapshot because CloseItemAsync removes items from the
                // collection that would otherwise be enumerated.
                await CloseConductorNotifications(conductor, conductor.Items.ToArray());
            }
        }

        private async Task CloseAllNotificationsOfType(Type type)
        {
            foreach (var conductor in _conductors.Values)
            {
                // Exact runtime type match, so subclasses of the requested type stay open. The
                // array is again a snapshot taken before closing starts.
                var notifications = conductor.Items
                    .Where(x => x.GetType() == type)
                    .ToArray();

                await CloseConductorNotifications(conductor, notifications);
            }
        }

        private static async Task CloseConductorNotifications(BannerNotificationsViewModel conductor,
            BannerNotificationViewModel[] notifications)
        {
            foreach (var notification in notifications)
            {
                await conductor.CloseItemAsync(notification);
            }
        }
    }
}
