/*
 * Shows in-app notifications as child view models with one open at a time, and reports opens,
 * closes and link clicks as notification-center events. The constructor wraps each given
 * notification in input order, and the Factory delegate lets a container build an inbox for a
 * given list. Activating the inbox opens its first item and records a screen view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Dialogs;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Settings.Observers;
using Calvelix.Utilities;
using Calvelix.Utilities.Browsing;
using Calvelix.Utilities.Validators;

namespace Calvelix.NotificationCenter.ViewModels
{
    public class NotificationCenterInboxViewModel : Conductor<InAppNotificationViewModel>.Collection.OneActive
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly INotificationCenterEvents _events;
        private readonly IBrowser _browser;

        public NotificationCenterInboxViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager, ICultureController cultureController, TimeFormatOptions timeFormatOptions, ICultureObserver cultureObserver,
            INotificationCenterEvents events, IBrowser browser, IEnumerable<InAppNotification> inAppNotifications)
        {
            _analyticsController = analyticsController;
            _events = events;
            _browser = browser;
            Items.AddRange(inAppNotifications.Select(notification => new InAppNotificationViewModel(eventAggregator, analyticsController,
                dialogManager, cultureController, timeFormatOptions, cultureObserver.Current, notification)));
        }

        /// <summary>
        /// Opens the URL only if it is non-empty and valid, but records the click with that URL
        /// either way. It reads ActiveItem's id, so it relies on an item being active.
        /// </summary>
        public Action<string> UrlClickAction => (async url =>
        {
            await OpenLink(url);
            await _events.TrackInAppClick(ActiveItem.MessageId, url);
        });

        public async Task ActivateNotification(InAppNotificationViewModel inAppNotification)
        {
            // Captured before the switch because ActivateItemAsync replaces ActiveItem. The close
            // of the previous item is tracked after activation, then the open of the new one.
            var previousActiveItem = ActiveItem;
            await ActivateItemAsync(inAppNotification);
            // Null on the first activation, so no close event is sent then.
            if (previousActiveItem is not null)
            {
                await _events.TrackInAppClose(previousActiveItem.MessageId);
            }
            await _events.TrackInAppOpen(inAppNotification.MessageId);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await ActivateFirstNotification();
            // Forget lets the screen-view event run without delaying activation.
            _analyticsController.TriggerScreenViewEvent("Notifications").Forget();
            await base.OnActivateAsync(cancellationToken);
        }

        private async Task ActivateFirstNotification()
        {
            // An empty inbox activates nothing and tracks no open event.
            if (Items.Count > 0) await ActivateNotification(Items.First());
        }
        
        private async Task OpenLink(string? url)
        {
            if (!string.IsNullOrEmpty(url) && UrlValidator.IsValidUrl(url))
            {
                await _browser.ShowLink(url);
            }
        }

        public delegate NotificationCenterInboxViewModel Factory(IEnumerable<InAppNotification> inAppNotifications);
    }
}
