/*
 * Drives the My Plan section: the subscription header, description and button text, plus a payment
 * notification banner with its own text and button. Values arrive in two ways. InitializeAsync
 * pulls the current payment notification type and subscription from their observers, and the three
 * HandleAsync methods apply later SubscriptionChecked, PaymentNotificationReceived and
 * PaymentNotificationDisabled messages. Subscription text is formatted with _cultureInfo, which
 * InitializeAsync loads before its own first DisplaySubscriptionStatus call. The banner's command
 * lets the payment settings act on the current notification, then publishes
 * PaymentNotificationDisabled and records analytics for that notification type.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Payment;
using Calvelix.Payment.Messages;
using Calvelix.Payment.PaymentObserver;
using Calvelix.Subscriptions;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Settings.ViewModels
{
    public class MyPlanViewModel : AppScreen, IHandle<SubscriptionChecked>, IHandle<PaymentNotificationReceived>,
        IHandle<PaymentNotificationDisabled>
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly IPaymentNotificationObserver _paymentNotificationObserver;
        private readonly PaymentSettings _paymentSettings;
        private readonly SettingsStorage _settingsStorage;
        private readonly ISubscriptionObserver _subscriptionObserver;
        private CultureInfo _cultureInfo = null!;
        private bool _isAnyPaymentNotifications;
        /// <summary>
        /// Last subscription seen, taken from the observer at initialization or from a
        /// SubscriptionChecked message.
        /// </summary>
        private Option<Subscription> _subscription;
        private string? _subscriptionNotificationDescription;
        private string? _subscriptionNotificationButtonText;
        /// <summary>
        /// Until the first status arrives, the section shows the "Unknown" header and description
        /// texts with the no-subscription button, and counts as expired.
        /// </summary>
        private bool _isSubscriptionExpired = true;
        private string _subscriptionButtonText = Texts.SettingsScreen_MyPlanSection_SubscriptionButtonText_NoSubscription;
        private string _subscriptionDescription = Texts.SettingsScreen_MyPlanSection_SubscriptionDetailsText_Unknown;
        private string _subscriptionText = Texts.SettingsScreen_MyPlanSection_SubscriptionHeaderText_Unknown;

        public MyPlanViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            ISubscriptionObserver subscriptionObserver,
            IPaymentNotificationObserver paymentNotificationObserver, PaymentSettings paymentSettings, SettingsStorage settingsStorage) : base(eventAggregator,
            analyticsController)
        {
            _subscriptionObserver = subscriptionObserver;
            _paymentNotificationObserver = paymentNotificationObserver;
            _analyticsController = analyticsController;
            _paymentSettings = paymentSettings;
            _settingsStorage = settingsStorage;

            // With FlowExceptionsToTaskScheduler, a failed command's exception is not rethrown on
            // the UI context; it stays on the returned task and flows to the task scheduler as
            // unobserved instead.
            ShowRenewSubscriptionCommand = new AsyncRelayCommand(
                ShowRenewSubscription,
                AsyncRelayCommandOptions.FlowExceptionsToTaskScheduler);

            PaymentNotificationCommand = new AsyncRelayCommand(
                PaymentNotification,
                AsyncRelayCommandOptions.FlowExceptionsToTaskScheduler);
        }

        public IAsyncRelayCommand ShowRenewSubscriptionCommand { get; }

        public IAsyncRelayCommand PaymentNotificationCommand { get; }

        public bool IsSubscriptionExpired
        {
            get => _isSubscriptionExpired;
            set => Set(ref _isSubscriptionExpired, value);
        }

        public string SubscriptionText
        {
            get => _subscriptionText;
            set => Set(ref _subscriptionText, value);
        }

        public string SubscriptionDescription
        {
            get => _subscriptionDescription;
            set => Set(ref _subscriptionDescription, value);
        }

        public string SubscriptionButtonText
        {
            get => _subscriptionButtonText;
            set => Set(ref _subscriptionButtonText, value);
        }

        public string? SubscriptionNotificationDescription
        {
            get => _subscriptionNotificationDescription;
            set => Set(ref _subscriptionNotificationDescription, value);
        }

        public string? SubscriptionNotificationButtonText
        {
            get => _subscriptionNotificationButtonText;
            set => Set(ref _subscriptionNotificationButtonText, value);
        }

        public bool IsAnyPaymentNotifications
        {
            get => _isAnyPaymentNotifications;
            set => Set(ref _isAnyPaymentNotifications, value);
        }

        /// <summary>
        /// Only hides the banner; the notification texts keep their previous values.
        /// </summary>
        public Task HandleAsync(PaymentNotificationDisabled message, CancellationToken cancellationToken)
        {
            IsAnyPaymentNotifications = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The message content is not read; the banner is rebuilt from the observer's current type.
        /// </summary>
        public Task HandleAsync(PaymentNotificationReceived message, CancellationToken cancellationToken)
        {
            RefreshPaymentNotification(_paymentNotificationObserver.CurrentPaymentNotificationType);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the subscription carried by the message, not the observer's.
        /// </summary>
        public Task HandleAsync(SubscriptionChecked message, CancellationToken cancellationToken)
        {
            _subscription = message.Subscription;
            DisplaySubscriptionStatus(message.Subscription);
            return Task.CompletedTask;
        }

        internal override async Task InitializeAsync()
        {
            // The banner texts do not depend on the culture, so they are set before it loads.
            // DisplaySubscriptionStatus does depend on it, so it runs only after _cultureInfo is
            // built.
            RefreshPaymentNotification(_paymentNotificationObserver.CurrentPaymentNotificationType);

            var cultureName = await _settingsStorage.GetCultureName();
            _cultureInfo = new CultureInfo(cultureName);

            _subscription = _subscriptionObserver.Subscription;
            DisplaySubscriptionStatus(_subscription);
        }
        
        /// <summary>
        /// The type is read once before any await, so the settings action and the analytics event
        /// both use the same value even if the observer changes in between.
        /// </summary>
        private async Task PaymentNotification()
        {
            var type = _paymentNotificationObserver.CurrentPaymentNotificationType;

            await _paymentSettings.ManagePaymentSettings(type);
            // This is the same message type that HandleAsync(PaymentNotificationDisabled) answers
            // by hiding the banner.
            await PublishMessageSilently(new PaymentNotificationDisabled());

            SendPaymentNotificationAnalyticsEvent(type);
        }

        private async Task ShowRenewSubscription()
        {
            // Opens nothing itself; it only publishes ShowOrderPageMessage(true).
            await PublishMessageSilently(new ShowOrderPageMessage(true));
        }

        private void DisplaySubscriptionStatus(Option<Subscription> subscription)
        {
            // With no subscription at all, the section is treated as expired and shows the
            // no-subscription texts, and nothing is formatted.
            if (!subscription.HasValue)
            {
                IsSubscriptionExpired = true;
                SubscriptionButtonText = Texts.SettingsScreen_MyPlanSection_SubscriptionButtonText_NoSubscription;
                SubscriptionText = Texts.SettingsScreen_MyPlanSection_SubscriptionHeaderText_NoSubscription;
                SubscriptionDescription = Texts.SettingsScreen_MyPlanSection_SubscriptionDetailsText_NoSubscription;
                return;
            }

            // IsSubscriptionExpired is set first because the button and description choices below
            // read the property back.
            IsSubscriptionExpired = subscription.Value.IsExpired;
            SubscriptionButtonText = IsSubscriptionExpired
                ? Texts.SettingsScreen_MyPlanSection_SubscriptionButtonText_HadSubscription
                : Texts.SettingsScreen_MyPlanSection_SubscriptionButtonText_HasSubscription;
            SubscriptionText = subscription.Value.Name;

            // Expiry wins over renewability. For example, IsExpired false and Renewable true gives
            // the renewable text, while IsExpired true gives the expired text whatever Renewable
            // is.
            var subscriptionDescriptionText = IsSubscriptionExpired
                ? Texts.SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionExpired
                : subscription.Value.Renewable
                    ? Texts.SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionRenewable
                    : Texts.SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionNotRenewable;

            // The chosen text is used as a composite format string with ExpiresAt as its only
            // argument, formatted in the user's culture.
            SubscriptionDescription = string.Format(_cultureInfo, subscriptionDescriptionText,
                subscription.Value.ExpiresAt);
        }

        /// <summary>
        /// None turns the banner off and returns early, leaving the last notification texts in
        /// place. Any other type shows the banner and sets its texts.
        /// </summary>
        private void RefreshPaymentNotification(PaymentNotificationType type)
        {
            IsAnyPaymentNotifications = type != PaymentNotificationType.None;

            if (!IsAnyPaymentNotifications)
            {
                return;
            }

            MapPaymentNotificationText(type);
        }

        /// <summary>
        /// PaymentFailed, UpdatePaymentMethod and PaymentMethodExpired share the update button text
        /// and differ only in description, while TurnOnAutoRenewal gets the turn-on button. A type
        /// with no case leaves both texts unchanged.
        /// </summary>
        private void MapPaymentNotificationText(PaymentNotificationType type)
        {
            switch (type)
            {
                case PaymentNotificationType.PaymentFailed:
                    SubscriptionNotificationDescription =
                        Texts.Payment_PaymentFailed_PaymentMethodOutdatedOrNotValid;
                    SubscriptionNotificationButtonText = Texts.NotificationsHeader_UpdateAvailable_ButtonText;
                    break;
                case PaymentNotificationType.TurnOnAutoRenewal:
                    SubscriptionNotificationDescription =
                        Texts
                            .AutoRenewal_Off_TurningOnWillPreventInterruptions;
                    SubscriptionNotificationButtonText = Texts.TurnOn;
                    break;
                case PaymentNotificationType.UpdatePaymentMethod:
                    SubscriptionNotificationDescription =
                        Texts
                            .AutoRenewal_Off_UpdatePaymentMethod;
                    SubscriptionNotificationButtonText = Texts.NotificationsHeader_UpdateAvailable_ButtonText;
                    break;
                case PaymentNotificationType.PaymentMethodExpired:
                    SubscriptionNotificationDescription =
                        Texts.Payment_MethodExpired_UpdatingWillPreventInterruptions;
                    SubscriptionNotificationButtonText = Texts.NotificationsHeader_UpdateAvailable_ButtonText;
                    break;
            }
        }

        /// <summary>
        /// Every event is fire-and-forget. The three payment-method cases share one event name and
        /// differ in the second argument. TurnOnAutoRenewal sends its own name, and None or any
        /// other type sends nothing.
        /// </summary>
        private void SendPaymentNotificationAnalyticsEvent(PaymentNotificationType type)
        {
            switch (type)
            {
                case PaymentNotificationType.TurnOnAutoRenewal:
                    _analyticsController.TriggerButtonClickEvent("SettingsAutoRenewalTurnOn")
                        .Forget();
                    break;
                case PaymentNotificationType.UpdatePaymentMethod:
                    _analyticsController
                        .TriggerButtonClickEvent("SettingsAutoRenewalUpdatePaymentMethod", "AutoRenewalOff")
                        .Forget();
                    break;
                case PaymentNotificationType.PaymentMethodExpired:
                    _analyticsController
                        .TriggerButtonClickEvent("SettingsAutoRenewalUpdatePaymentMethod", "PaymentMethodExpired")
                        .Forget();
                    break;
                case PaymentNotificationType.PaymentFailed:
                    _analyticsController
                        .TriggerButtonClickEvent("SettingsAutoRenewalUpdatePaymentMethod", "PaymentFailed ")
                        .Forget();
                    break;
            }
        }
    }
}
