/*
 * Turns VPN errors and VPN state changes into user-facing dialogs or notifications. Error 1000 or
 * 1001 opens the subscription-expired dialog when a known subscription is inactive and the
 * location isn't the manual one. Any other error goes to the user notifier as a critical VPN
 * error, shown as either a dialog or a notification. State changes that aren't manual connections
 * and carry a usable location produce connecting, connected or disconnected notifications,
 * depending on the state and the connection reason.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Dialogs;
using Calvelix.Subscriptions;
using Calvelix.Utilities.Functional;
using Calvelix.Vpn.Connection.Dialogs;
using Calvelix.Vpn.Connection.Notifications;
using Calvelix.VPN.Connection.Models;
using Calvelix.VPN.Connection.Notifications;

namespace Calvelix.VPN.Connection.Managers
{
    public class VpnConnectionNotificationManager : IHandle<VpnStateChanged>, IHandle<VpnErrorOccurred>
    {
        private readonly IUserNotifier _userNotifier;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly ISubscriptionObserver _subscriptionObserver;

        public VpnConnectionNotificationManager(
            IUserNotifier userNotifier,
            ILegacyDialogManager dialogManager,
            ISubscriptionObserver subscriptionObserver)
        {
            _userNotifier = userNotifier;
            _dialogManager = dialogManager;
            _subscriptionObserver = subscriptionObserver;
        }

        public async Task HandleAsync(VpnErrorOccurred message, CancellationToken cancellationToken)
        {
            // A location counts as manual only when it is present and its code is "Manual". An
            // empty location counts as not manual.
            var isManualLocation = message.Location is { HasValue: true, Value.Code: "Manual" };
            
            // All four conditions must hold. Subscription must have a value, so an unknown
            // subscription never opens the dialog even when IsSubscribed is false. Error 1000 with
            // an expired subscription on a manual location falls through to the generic error.
            if (message.ErrorCode is 1000 or 1001 &&
                _subscriptionObserver.Subscription is { HasValue: true } &&
                _subscriptionObserver.IsSubscribed is false &&
                isManualLocation is false)
            {
                await _dialogManager.LegacyShowSubscriptionExpired(_subscriptionObserver.IsSubscribed);
                return;
            }

            // Example: code 1001 with message "Timeout" gives "1001: Timeout". The same text and
            // code are passed whichever of the dialog or notification ends up shown.
            var formatedMessage = $"{message.ErrorCode}: {message.ErrorMessage}";
            var notificationModel = new ParametrizedUserNotificationModel
            {
                DialogParameters = new object[] { formatedMessage, message.ErrorCode },
                NotificationParameters = new object[] { formatedMessage, message.ErrorCode },
                ProductType = ProductType.Vpn,
                NotificationCategoryType = NotificationCategoryType.Critical
            };
            await _userNotifier.ShowOneOf<VpnConnectionErrorDialogViewModel, VpnConnectionErrorNotificationViewModel>(notificationModel);
        }

		public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
		{
			// Manual connections produce no state notifications. Reading Location.Value below
			// relies on IsLocationValid having required HasValue.
			if (!IsLocationValid(message.Location, message.State) || message.IsManualConnection)
			{
				return;
			}

			var action = GetAdjustedLocation(message.Location.Value, message.State);
			await ShowNotification(action, message.State, message.PreviousState, message.ConnectionReason);
		}

		/// <summary>
		/// Only the Regular and ReconnectAfterDrop reasons show anything. Both do so for Connecting
		/// and Connected, and only ReconnectAfterDrop does for Disconnected. Every other state and
		/// reason pair, including AutoConnect, completes without showing anything.
		/// </summary>
		private Task ShowNotification(Location location, VpnState state, VpnState previousState, ConnectionReason connectionReason) => 
			state switch
			{
				VpnState.Connecting when connectionReason is ConnectionReason.Regular or ConnectionReason.ReconnectAfterDrop 
					=> ShowVpnConnecting(),
				VpnState.Connected when connectionReason is ConnectionReason.Regular or ConnectionReason.ReconnectAfterDrop 
					=> ShowVpnConnected(location, previousState),
				VpnState.Disconnected when connectionReason is ConnectionReason.ReconnectAfterDrop 
					=> ShowVpnDisconnected(location),
				_ => Task.CompletedTask
			};

		private Task ShowVpnConnecting() =>
			_userNotifier.ShowProductNotification<VpnConnectingNotificationViewModel>(ProductType.Vpn, NotificationCategoryType.Critical);

		private async Task ShowVpnConnected(Location location, VpnState previousState)
		{
			var notificationModel = new ConnectedNotificationModel
			{
				Location = location,
				IsAfterReconnecting = previousState == VpnState.Reconnecting
			};
			await _userNotifier.ShowProductNotification<VpnConnectedNotificationViewModel>(ProductType.Vpn, NotificationCategoryType.Critical, notificationModel);
		}

		private async Task ShowVpnDisconnected(Location location)
		{
			var notificationModel = new DisconnectedNotificationModel
			{
				Location = location
			};
			await _userNotifier.ShowProductNotification<VpnDisconnectedNotificationViewModel>(ProductType.Vpn, NotificationCategoryType.Critical, notificationModel);
		}

		/// <summary>
		/// Connecting and Disconnected only need a location to be present. Every other state also
		/// needs it resolved, so Connected with an unresolved location is skipped.
		/// </summary>
		private static bool IsLocationValid(Option<Location> location, VpnState state)
		{
			return location.HasValue && (state is VpnState.Connecting or VpnState.Disconnected || location.Value.IsResolved);
		}

		/// <summary>
		/// For a disconnect from an unresolved OptimalLocation whose connection name doesn't start
		/// with "OptimalConnection", returns a copy with isResolved set to true and every other
		/// field kept. Any other location comes back unchanged, for example a Connected state or a
		/// plain Location.
		/// </summary>
		private static Location GetAdjustedLocation(Location location, VpnState state)
		{
			if (state is not VpnState.Disconnected 
			    || location is not OptimalLocation 
			    || location.IsResolved || location.ConnectionName.StartsWith("OptimalConnection", StringComparison.InvariantCulture))
			{
				return location;
			}
			
			return new OptimalLocation(location.Id, location.Name, location.ConnectionName, location.ConnectionIps, location.Code, location.Country,
				location.Region, location.Load, location.IsCountryUnique, isResolved: true, location.Tags, location.Type, location.OptimalType, location.WireguardPublicKey, location.ResolvedIp);
		}
	}
}
