/*
 * Handles the payment-settings action for a payment notification type. Every type except
 * TurnOnAutoRenewal opens the payment settings link in the browser through the event aggregator.
 * TurnOnAutoRenewal calls the subscriptions controller for the subscription ID cached from the
 * latest SubscriptionChecked message, and then shows a success or error dialog. The error dialog
 * offers a retry on the web, and the shown dialogs and the button clicks are reported to analytics
 * without awaiting the analytics calls.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Utilities;
using NLog;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Payment
{
    public class PaymentSettings :
        IHandle<SubscriptionChecked>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IAnalyticsController _analyticsController;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISubscriptionsController _subscriptionsController;

        /// <summary>
        /// Null until a SubscriptionChecked message brings a subscription, and reset to null when a
        /// later check brings none.
        /// </summary>
        private Guid? _currentSubscriptionId;

        public PaymentSettings(
            ISubscriptionsController subscriptionsController,
            IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager,
            IEventAggregator eventAggregator)
        {
            _subscriptionsController = subscriptionsController;
            _analyticsController = analyticsController;
            _dialogManager = dialogManager;
            _eventAggregator = eventAggregator;
        }

        public Task HandleAsync(SubscriptionChecked message, CancellationToken cancellationToken)
        {
            var subscription = message.Subscription;
            // Clearing the ID when no subscription is present makes a later auto-renewal request
            // return early instead of using a stale ID.
            _currentSubscriptionId = subscription.HasValue ? subscription.Value.Id : (Guid?)null;

            return Task.CompletedTask;
        }

        public async Task ManagePaymentSettings(PaymentNotificationType type)
        {
            if (type != PaymentNotificationType.TurnOnAutoRenewal)
                await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(
                        LinkType.PaymentSettings,
                        false,
                        true,
                        false,
                        "",
                        BrowserMessageSource.Undefined)
                );
            else
            {
                try
                {
                    // Without a known subscription the request ends silently, with no dialog and
                    // no log entry.
                    if (_currentSubscriptionId.HasValue == false)
                        return;
                    var maybeUpdatedCurrentSubscription =
                        await _subscriptionsController.TurnOnAutoRenewal(_currentSubscriptionId.Value);
                    // An empty result from the controller counts as failure and gets the same
                    // error dialog as a thrown DomainException.
                    if (maybeUpdatedCurrentSubscription.HasValue == false)
                    {
                        await ShowAutoRenewalErrorDialog();

                        return;
                    }

                    // The success text is formatted with the new expiry date using the invariant
                    // culture, so the date layout does not follow the user's locale.
                    await ShowAutoRenewalIsOnSuccessDialog(maybeUpdatedCurrentSubscription.Value.ExpiresAt);
                }
                catch (DomainException exception)
                {
                    // Only DomainException is caught here, and other exceptions reach the caller.
                    // The dialog is awaited before the failure is logged.
                    await ShowAutoRenewalErrorDialog();
                    _logger.Error(exception, "Failed to turn on auto-renewal.");
                }
            }
        }

        private async Task ShowAutoRenewalIsOnSuccessDialog(DateTime subscriptionExpirationDateTime)
        {
            await _dialogManager.Show(
                DialogIconType.Info,
                Texts.AutoRenewal_On,
                string.Format(
                    CultureInfo.InvariantCulture,
                    Texts.AutoRenewal_SubscriptionWillRenew,
                    subscriptionExpirationDateTime),
                null,
                Texts.OkScreen_ButtonText_GotIt,
                null,
                null,
                null,
                null,
                null,
                null,
                null
            );

            // Forget starts the analytics call without awaiting it, so its completion does not
            // hold up this method.
            _analyticsController.TriggerDialogEvent("AutoRenewalTurnedOn").Forget();
        }

        private async Task ShowAutoRenewalErrorDialog()
        {
            await _dialogManager.Show(
                DialogIconType.Warning,
                Texts.AutoRenewal_CantTurnOn,
                Texts.AutoRenewal_SomethingWentWrong,
                null,
                Texts.AutoRenewal_TryOnWeb,
                Texts.Close_Text,
                null,
                async () =>
                {
                    await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(
                            LinkType.PaymentSettings,
                            false,
                            true,
                            false,
                            "",
                            BrowserMessageSource.Undefined)
                    );
                    TriggerErrorDialogButtonClickEvent("TryOnWeb");
                },
                null,
                null,
                () =>
                {
                    TriggerErrorDialogButtonClickEvent("Close");
                },
                null
            );
            _analyticsController.TriggerDialogEvent("AutoRenewalCantTurnOn").Forget();
        }

        /// <summary>
        /// Button clicks on the auto-renewal error dialog are all reported under one dialog name
        /// and differ only in the button name.
        /// </summary>
        private void TriggerErrorDialogButtonClickEvent(string buttonName)
        {
            _analyticsController.TriggerButtonClickEvent("DialogAutoRenewalCantTurnOn", buttonName)
                .Forget();
        }
    }
}
