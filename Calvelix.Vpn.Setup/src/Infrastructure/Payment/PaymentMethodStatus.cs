/*
 * Polls the user API for payment notifications while a user is signed in. Login starts a timer at
 * the interval set in the app options, and logout stops it. On each tick the notification strings
 * are fetched and mapped to PaymentNotificationType. The event is then raised with the first one.
 * API errors are logged and treated as an empty list, so the event still fires on that tick with
 * the enum's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Payment;

namespace Calvelix.Infrastructure.Payment
{
    public class PaymentMethodStatus : IPaymentMethodStatus, IListenUserLogin, IListenUserLogout
    {
        private readonly TimeSpan _userPaymentNotificationInterval;
        private readonly ITimer _timer;
        private readonly IUserClient _userClient;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        private EventHandler<PaymentNotificationType> _paymentNotificationChecked;

        public PaymentMethodStatus(AppOptions appOptions, IUserClient userClient, ITimer timer)
        {
            // The option is in seconds; for example 300 gives a check every five minutes.
            _userPaymentNotificationInterval = TimeSpan.FromSeconds(appOptions.PaymentMethodStatusCheckIntervalInSeconds);
            _userClient = userClient;
            _timer = timer;
        }

        public void OnUserLoggedIn(User user)
        {
            _timer.Start(_userPaymentNotificationInterval, GetPaymentNotification, true);
        }
        
        public void OnUserLoggedOut()
        {
            _timer.Stop();
        }

        public event EventHandler<PaymentNotificationType> OnPaymentNotificationChecked
        {
            add => _paymentNotificationChecked += value;
            remove => _paymentNotificationChecked -= value;
        }

        private async Task GetPaymentNotification()
        {
            var notifications = await GetUserPaymentNotifications();
            // The event fires on every tick. When the list is empty, FirstOrDefault supplies the
            // enum's default value.
            _paymentNotificationChecked?.Invoke(this, notifications.FirstOrDefault());
        }
        
        private async Task<List<PaymentNotificationType>> GetUserPaymentNotifications()
        {
            try
            {
                // Each fetch gets its own 30-second cancellation window.
                using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                
                var paymentMethodStatus = await _userClient.GetUserPaymentNotifications(cancellationTokenSource.Token);
                return paymentMethodStatus
                    .Select(GetPaymentNotificationType)
                    .ToList();
            }
            catch (Exception e) when(e.IsApiException())
            {
                // Only exceptions that IsApiException accepts are swallowed; others leave the
                // timer callback.
                Logger.Error(e, "Could not get payment method");
                return new List<PaymentNotificationType>();
            }
        }
        
        /// <summary>
        /// Matching is exact and case-sensitive. Any unlisted string, such as "PAYMENT_FAILED",
        /// maps to None.
        /// </summary>
        private static PaymentNotificationType GetPaymentNotificationType(string type) => type switch
        {
            "payment_failed" => PaymentNotificationType.PaymentFailed,
            "update_payment_method" => PaymentNotificationType.UpdatePaymentMethod,
            "turn_on_auto_renewal" => PaymentNotificationType.TurnOnAutoRenewal,
            "payment_method_expired" => PaymentNotificationType.PaymentMethodExpired,
            _ => PaymentNotificationType.None
        };
    }
}
